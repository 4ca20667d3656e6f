// Stand-in for MvvmCross's IMvxDataConsumer: something with a bindable data context (a view).
namespace MvvmCross.Platform.Core
{
	public interface IMvxDataConsumer
	{
		object DataContext { get; set; }
	}
}
