// Stands in for MvvmCross.Droid.Views' view contracts (IMvxAndroidView, IMvxAndroidView<T>,
// IMvxAndroidSplashScreenActivity) and the view model loading an activity does on create: the request the presenter
// put into the intent (or, with none, the view's own view model type) goes to IMvxViewModelLoader.
using Android.App;
using Android.OS;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Droid.Platform;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid.Views;

namespace MvvmCross.Droid.Views
{
	public interface IMvxAndroidView : IMvxView, IMvxLayoutInflaterHolder, IMvxStartActivityForResult, IMvxBindingContextOwner
	{
	}

	public interface IMvxAndroidView<TViewModel> : IMvxAndroidView, IMvxView<TViewModel> where TViewModel : class, IMvxViewModel
	{
	}

	/// <summary>An activity that runs the app's setup and start instead of showing a view model.</summary>
	public interface IMvxAndroidSplashScreenActivity
	{
	}

	public static class MvxActivityViewModelLoading
	{
		/// <summary>The view model for an activity being created (runs the setup first if nothing did yet).</summary>
		public static IMvxViewModel LoadViewModel(Activity activity, Bundle savedState)
		{
			MvxAndroidSetupSingleton.EnsureSingletonAvailable(activity.ApplicationContext, activity.GetType().Assembly).EnsureInitialized();
			var request = MvxViewModelRequestSerializer.From(activity.Intent);
			if (request == null)
			{
				var viewModelType = MvxViewLookup.ViewModelTypeOf(activity.GetType());
				if (viewModelType == null)
					return null;
				request = new MvxViewModelRequest(viewModelType, null, null, MvxRequestedBy.Unknown);
			}

			return Mvx.Resolve<IMvxViewModelLoader>().LoadViewModel(request, null);
		}
	}
}
