// Stands in for MvvmCross.Droid.Shared.Attributes' MvxFragmentAttribute: a fragment view is shown inside the
// activity of the host view model, in the container with the given id.
using System;

namespace MvvmCross.Droid.Shared.Attributes
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class MvxFragmentAttribute : Attribute
	{
		public MvxFragmentAttribute(Type parentActivityViewModelType, int fragmentContentId, bool addToBackStack = false)
		{
			ParentActivityViewModelType = parentActivityViewModelType;
			FragmentContentId = fragmentContentId;
			AddToBackStack = addToBackStack;
		}

		public Type ParentActivityViewModelType { get; }

		public int FragmentContentId { get; }

		public bool AddToBackStack { get; }
	}
}
