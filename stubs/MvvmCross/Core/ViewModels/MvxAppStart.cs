// Stand-in for MvvmCross's IMvxAppStart/MvxAppStart<T>: shows the first view model when the platform starts.
using MvvmCross.Platform;

namespace MvvmCross.Core.ViewModels
{
	public interface IMvxAppStart
	{
		void Start(object hint = null);
	}

	public class MvxAppStart<TViewModel> : MvxNavigatingObject, IMvxAppStart where TViewModel : IMvxViewModel
	{
		public virtual void Start(object hint = null)
		{
			if (hint != null)
				Mvx.Trace("Start hint ignored: {0}", hint);
			ShowViewModel<TViewModel>(null, null, MvxRequestedBy.Bootstrap);
		}
	}
}
