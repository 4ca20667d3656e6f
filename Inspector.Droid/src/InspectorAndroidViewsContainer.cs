/*
 * Alters the launch intent only for MainMenuViewModel requests, adding ClearTop so activities
 * stacked above an existing main menu activity in the task are closed when it is shown.
 */
using Android.App;
using Android.Content;
using Inspector.Core.ViewModels;
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.Views;
using MvvmCross.Platform.Droid.Views;

namespace Inspector.Droid
{
    public sealed class InspectorAndroidViewsContainer : MvxAndroidViewsContainer
    {
        public InspectorAndroidViewsContainer(Context applicationContext) : base(applicationContext)
        {
        }

        protected override void AdjustIntentForPresentation(Intent intent, MvxViewModelRequest request)
        {
            if (request.ViewModelType == typeof(MainMenuViewModel))
                intent.AddFlags(ActivityFlags.ClearTop);
        }
    }
}
