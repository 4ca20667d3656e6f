/*
 * Extends the MvvmCross fragments presenter in two ways. Activity requests carrying the
 * PreventBackToPreviousPage key start their activity in a cleared task, so the earlier pages leave
 * the back stack. Presentation hints not taken by registered handlers are either treated as close
 * requests or logged and dropped.
 */
using Android.Content;
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.Shared.Presenter;
using MvvmCross.Platform;
using MvvmCross.Platform.Platform;
using System.Collections.Generic;
using System.Reflection;

namespace Inspector.Droid
{
    public sealed class CustomAndroidPresenter : MvxFragmentsPresenter
    {
        private const string PreventBackToPreviosPageKey = "PreventBackToPreviousPage";

        public CustomAndroidPresenter(IEnumerable<Assembly> AndroidViewAssemblies) : base(AndroidViewAssemblies)
        {
        }

        protected override void ShowActivity(MvxViewModelRequest request, MvxViewModelRequest fragmentRequest = null)
        {
            // Only requests without a fragment part qualify. The key's value is never read; its
            // presence in either the presentation or the parameter values is enough.
            if (fragmentRequest == null && request != null && ((request.PresentationValues != null && request.PresentationValues.ContainsKey(PreventBackToPreviosPageKey))
                || (request.ParameterValues != null && request.ParameterValues.ContainsKey(PreventBackToPreviosPageKey))))
            {
                var intent = this.CreateIntentForRequest(request);
                // NewTask with ClearTask finishes every activity in the existing task before the
                // new one starts, leaving Back no earlier page to return to.
                intent.SetFlags
                (
                    ActivityFlags.NewTask |
                    ActivityFlags.ClearTask
                );
                Show(intent);
            }
            else
            {
                base.ShowActivity(request, fragmentRequest);
            }
        }

        public override void ChangePresentation(MvxPresentationHint hint)
        {
            var activeActivity = ((MainApplication)Activity.Application).ActivitiesInForeground;
            // Handlers registered with the base presenter see the hint first, and when one reports
            // it handled, nothing else runs.
            if (HandlePresentationChange(hint))
                return;

            if(hint is MvxClosePresentationHint closeHint)
            {
                Close(closeHint.ViewModelToClose);
            }
            else
            {
                MvxTrace.Warning("Hint ignored {0}", hint.GetType().Name);
            }
        }

        public void Close(IMvxViewModel viewModel)
        {
            // The fragment host registration kept by the base presenter decides, by view model
            // type, whether a fragment or a whole activity is closed.
            if (_fragmentHostRegistrationSettings.IsTypeRegisteredAsFragment(viewModel.GetType()))
            {
                CloseFragment(viewModel);
            }
            else
            {
                CloseActivity(viewModel);
            }
        }
    }
}
