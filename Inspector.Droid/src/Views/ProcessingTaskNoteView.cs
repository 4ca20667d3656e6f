/*
 * Lays out the note editor with a toolbar titled by the task name and an Up arrow; pressing Up
 * finishes the activity, and the note field comes from the bound layout.
 */
using Android.App;
using Android.Content.PM;
using Android.Views;
using Inspector.Core.ViewModels;
using Inspector.Core.ViewModels.AuditProcessing;
using Inspector.Droid.Views.MvvmCrossBackwardCompatibility;

namespace Inspector.Droid.Views
{
	/// <summary>
	/// Free-text note of a processed task; it is saved when the screen pauses.
	/// </summary>
	[Activity(Label = "ProcessingTaskNoteView", LaunchMode = LaunchMode.SingleTop, WindowSoftInputMode = SoftInput.StateHidden)]
	public sealed class ProcessingTaskNoteView
		: InspectorMvxAppCompactActivity<ProcessingTaskNoteViewModel>
	{
		protected override void OnViewModelSet()
		{
			base.OnViewModelSet();
			SetContentView(Resource.Layout.ProcessingTaskNoteView);

			// The toolbar exists only once SetContentView has inflated the layout, so it is looked
			// up afterwards.
			var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
			SetSupportActionBar(toolbar);

			SupportActionBar.SetDisplayHomeAsUpEnabled(true);
			SupportActionBar.SetDisplayShowHomeEnabled(true);
			// Read once from the view model, so the title keeps this name for the life of the
			// screen.
			SupportActionBar.Title = ViewModel.Name;
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			if(item.ItemId == global::Android.Resource.Id.Home)
			{
				Finish();
				return true;
			}

			return base.OnOptionsItemSelected(item);
		}
	}
}
