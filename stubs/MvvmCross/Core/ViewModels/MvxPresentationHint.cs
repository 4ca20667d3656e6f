// Stand-in for MvvmCross's MvxPresentationHint and MvxClosePresentationHint: requests to the presenter
// other than showing a view model.
namespace MvvmCross.Core.ViewModels
{
	public abstract class MvxPresentationHint
	{
	}

	public class MvxClosePresentationHint : MvxPresentationHint
	{
		public MvxClosePresentationHint(IMvxViewModel viewModelToClose)
		{
			ViewModelToClose = viewModelToClose;
		}

		public IMvxViewModel ViewModelToClose { get; }
	}
}
