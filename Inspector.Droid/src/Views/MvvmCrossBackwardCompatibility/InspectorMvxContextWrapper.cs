using Android.App;
using Android.Content;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.Views;

namespace Inspector.Droid.Views.MvvmCrossBackwardCompatibility
{
	/// <summary>
	/// Context wrapper whose layout inflater creates the bindings of the activity's binding context.
	/// </summary>
	public sealed class InspectorMvxContextWrapper : MvxContextWrapper
	{
		private InspectorMvxContextWrapper(Context @base, IMvxBindingContextOwner bindingContextOwner)
			: base(@base, bindingContextOwner)
		{
		}

		/// <summary>
		/// Gives the activity the wrapped context as its base context. The activity must own a
		/// binding context.
		/// </summary>
		public static void AttachBaseContext(Context @base, Activity activity)
		{
			activity.BindBaseContext(new InspectorMvxContextWrapper(@base, (IMvxBindingContextOwner)activity));
		}
	}
}
