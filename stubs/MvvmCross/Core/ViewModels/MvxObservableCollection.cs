// Stand-in for MvvmCross's MvxObservableCollection<T>: the observable list view models expose.
using System.Collections.ObjectModel;

namespace MvvmCross.Core.ViewModels
{
	public class MvxObservableCollection<T> : ObservableCollection<T>
	{
		public MvxObservableCollection()
		{
		}
	}
}
