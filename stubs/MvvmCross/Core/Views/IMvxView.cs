// Stand-in for MvvmCross's IMvxView/IMvxView<T>: a platform view holding its view model.
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform.Core;

namespace MvvmCross.Core.Views
{
	public interface IMvxView : IMvxDataConsumer
	{
		IMvxViewModel ViewModel { get; set; }
	}

	public interface IMvxView<TViewModel> : IMvxView where TViewModel : class, IMvxViewModel
	{
		new TViewModel ViewModel { get; set; }
	}
}
