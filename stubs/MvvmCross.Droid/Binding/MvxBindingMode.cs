// Stands in for MvvmCross.Binding's MvxBindingMode: which way a binding carries values.
namespace MvvmCross.Binding
{
	public enum MvxBindingMode
	{
		TwoWay,
		OneWay
	}
}
