// Stand-in for MvvmCross's MvxNavigatingObject: ShowViewModel/Close/ChangePresentation build a request
// or hint and hand it to the registered IMvxViewDispatcher.
using MvvmCross.Core.Views;
using MvvmCross.Platform;

namespace MvvmCross.Core.ViewModels
{
	public abstract class MvxNavigatingObject : MvxNotifyPropertyChanged
	{
		protected IMvxViewDispatcher ViewDispatcher { get { return Mvx.Resolve<IMvxViewDispatcher>(); } }

		/// <summary>
		/// The parameter object's public properties become the request's parameters, which fill the new
		/// view model's Init parameters of the same names.
		/// </summary>
		protected bool ShowViewModel<TViewModel>(object parameterValuesObject = null, IMvxBundle presentationBundle = null,
			MvxRequestedBy requestedBy = null) where TViewModel : IMvxViewModel
		{
			var request = new MvxViewModelRequest(typeof(TViewModel), MvxBundleMethods.ToBundle(parameterValuesObject), presentationBundle,
				requestedBy ?? MvxRequestedBy.UserAction);
			return ViewDispatcher.ShowViewModel(request);
		}

		protected bool ChangePresentation(MvxPresentationHint hint)
		{
			return ViewDispatcher.ChangePresentation(hint);
		}

		protected bool Close(IMvxViewModel viewModel)
		{
			return ChangePresentation(new MvxClosePresentationHint(viewModel));
		}
	}
}
