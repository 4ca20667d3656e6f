/*
 * Edits a task: a toolbar titled from the Check resource, and two numeric fields limited by
 * InputFilterMinMax. StateHidden keeps the soft keyboard closed when the screen opens.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using Inspector.Core;
using Inspector.Core.ViewModels;
using Inspector.Droid.Adapters.InputFilters;
using Inspector.Droid.Converters;
using Inspector.Droid.Views.MvvmCrossBackwardCompatibility;
using MvvmCross.Binding.BindingContext;

namespace Inspector.Droid.Views
{
	[Activity(Label = "TaskEditView", LaunchMode = LaunchMode.SingleTop, WindowSoftInputMode = SoftInput.StateHidden)]
	public sealed class TaskEditView
		: InspectorMvxAppCompactActivity<TaskEditViewModel>
	{
		protected override void OnViewModelSet()
		{
			base.OnViewModelSet();
			SetContentView(Resource.Layout.TaskEditView);

			var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
			SetSupportActionBar(toolbar);

			SupportActionBar.SetDisplayHomeAsUpEnabled(true);
			SupportActionBar.SetDisplayShowHomeEnabled(true);
			SupportActionBar.Title = Inspector.Core.Resources.Check;

			// The max field takes bounds 0 to 100 and the min field takes 1 to 100; each
			// SetFilters call replaces any filters already on that field.
			FindViewById<EditText>(Resource.Id.etvRateMax).SetFilters(new [] { new InputFilterMinMax(0, 100) });				
			FindViewById<EditText>(Resource.Id.etvRateMin).SetFilters(new [] { new InputFilterMinMax(1, 100) });
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			// No parent activity is declared, so Finish returns to whatever activity lies below
			// this one.
			if(item.ItemId == global::Android.Resource.Id.Home)
			{
				Finish();
				return true;
			}

			return base.OnOptionsItemSelected(item);
		}
	}
}
