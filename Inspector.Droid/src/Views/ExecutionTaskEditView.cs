/*
 * Builds the task editor once its view model is attached, with a fixed title from the string
 * resources and an Up arrow that closes the screen; the editing fields come from the inflated
 * layout and its bindings.
 */
using Android.App;
using Android.Content.PM;
using Android.Views;
using Inspector.Core.ViewModels;
using Inspector.Droid.Views.MvvmCrossBackwardCompatibility;

namespace Inspector.Droid.Views
{
	/// <summary>
	/// Edits an execution or scheduled task: description, assignee, inspected object, status, comment and photos.
	/// </summary>
	[Activity(Label = "ExecutionTaskEditView", LaunchMode = LaunchMode.SingleTop, WindowSoftInputMode = SoftInput.StateHidden)]
	public sealed class ExecutionTaskEditView
		: InspectorMvxAppCompactActivity<ExecutionTaskEditViewModel>
	{
		protected override void OnViewModelSet()
		{
			base.OnViewModelSet();
			// The layout goes in first because the toolbar lookup below searches the content it
			// adds.
			SetContentView(Resource.Layout.ExecutionTaskEditView);

			var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
			SetSupportActionBar(toolbar);

			SupportActionBar.SetDisplayHomeAsUpEnabled(true);
			SupportActionBar.SetDisplayShowHomeEnabled(true);
			SupportActionBar.Title = GetString(Resource.String.title_task);
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			if(item.ItemId == global::Android.Resource.Id.Home)
			{
				Finish();
				return true;
			}

			// Items other than Up go to the base class unchanged.
			return base.OnOptionsItemSelected(item);
		}
	}
}
