// Stands in for MvvmCross.Platform.Droid's MvxJavaContainer: a managed object handed through Android APIs that
// take a Java object (an adapter's GetItem).
namespace MvvmCross.Platform.Droid
{
	public class MvxJavaContainer : Java.Lang.Object
	{
		public MvxJavaContainer(object @object)
		{
			Object = @object;
		}

		public object Object { get; }

		public override string ToString() => Object?.ToString() ?? string.Empty;
	}
}
