using Android.OS;
using Android.Views;
using Inspector.Core.ViewModels;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Shared.Attributes;
using MvvmCross.Droid.Support.V4;

namespace Inspector.Droid.Views
{
	/// <summary>
	/// Execution and scheduled tasks with their filter; a tap edits the task. Placed into contentFrame of MainMenuView.
	/// </summary>
	[MvxFragment(typeof(MainMenuViewModel), Resource.Id.contentFrame)]
	public sealed class ExecutionTasksView
		: MvxFragment<ExecutionTasksViewModel>
	{
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);

			return this.BindingInflate(Resource.Layout.ExecutionTasksView, container, false);
		}
	}
}
