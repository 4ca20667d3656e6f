using Android.App;
using Android.Content.PM;
using Android.Views;
using Android.Webkit;
using Inspector.Core.ViewModels;
using Inspector.Droid.Views.MvvmCrossBackwardCompatibility;

namespace Inspector.Droid.Views
{
	/// <summary>
	/// Shows the audit report page in a web view; the menu item exports the report.
	/// </summary>
	[Activity(Label = "WebReportView", LaunchMode = LaunchMode.SingleTop)]
	public sealed class WebReportView
		: InspectorMvxAppCompactActivity<WebReportViewModel>
	{
		protected override void OnViewModelSet()
		{
			base.OnViewModelSet();
			SetContentView(Resource.Layout.WebReportView);

			var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
			SetSupportActionBar(toolbar);

			SupportActionBar.SetDisplayHomeAsUpEnabled(true);
			SupportActionBar.SetDisplayShowHomeEnabled(true);
			SupportActionBar.Title = Inspector.Core.Resources.AuditReportPreview;

			// The address is built when the view model starts, before the view gets it.
			var webView = FindViewById<WebView>(Resource.Id.webView);
			webView.Settings.JavaScriptEnabled = true;
			webView.LoadUrl(ViewModel.ReportUrl);
		}

		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			MenuInflater.Inflate(Resource.Menu.MenuWebReport, menu);
			return base.OnCreateOptionsMenu(menu);
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			if (item.ItemId == Resource.Id.action_export)
			{
				ViewModel.ExportCommand.Execute();
				return true;
			}

			if(item.ItemId == global::Android.Resource.Id.Home)
			{
				Finish();
				return true;
			}

			return base.OnOptionsItemSelected(item);
		}
	}
}
