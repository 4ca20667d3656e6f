/*
 * Shows an audit one checklist at a time, with each checklist as a fragment inside this activity.
 * Whenever the view model's CurrentCheckList changes, SetCurrentCheckListFragment saves the
 * outgoing and incoming checklist view models and asks the MvvmCross dispatcher to show a
 * ProrcessingCheckListViewModel keyed by the checklist id. The fragment base class then calls
 * GetFragmentTag and ReplaceFragment. ReplaceFragment compares the two saved view models'
 * positions to pick a slide direction. The toolbar title follows the view model's header name, and
 * a menu action runs FastMoveCommand.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V7.Widget;
using Android.Views;
using Inspector.Core;
using Inspector.Core.ViewModels;
using Inspector.Core.ViewModels.AuditProcessing;
using Inspector.Droid.Adapters.InputFilters;
using Inspector.Droid.Converters;
using Inspector.Droid.Views.Controls;
using Inspector.Droid.Views.MvvmCrossBackwardCompatibility;
using MvvmCross;
using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Binding.ExtensionMethods;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Droid.Shared.Caching;
using MvvmCross.Droid.Shared.Presenter;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Droid.Support.V7.AppCompat;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using MvvmCross.Platform.Droid;
using MvvmCross.Platform.Exceptions;
using Plugin.Permissions;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Inspector.Droid.Views
{
	[Activity(
		Label = "ProrcessingAuditView",
		LaunchMode = LaunchMode.SingleTop,
		ParentActivity = typeof(StartAuditView),
		WindowSoftInputMode = SoftInput.AdjustPan)]
	public sealed class ProrcessingAuditView
		: NonCachingFragmentCompatActivity<ProrcessingAuditViewModel>
	{
		/// <summary>
		/// Checklist shown before the latest switch. It is null until the second call to
		/// SetCurrentCheckListFragment, which suppresses the slide animation for the first
		/// fragment.
		/// </summary>
		private ProrcessingCheckListViewModel previousCheckListViewModel;
		private ProrcessingCheckListViewModel currentCheckListViewModel;

		protected override void OnViewModelSet()
		{
			base.OnViewModelSet();

			SetContentView(Resource.Layout.ProrcessingAuditView);

			Toolbar toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
			SetSupportActionBar(toolbar);

			SetCurrentCheckListFragment();
			ViewModel.PropertyChanged += ViewModelOnPropertyChanged;
		}

		private void ViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
		{
			// The property name is taken from an expression, so only CurrentCheckList changes
			// trigger a fragment switch.
			if(propertyChangedEventArgs.PropertyName == 
				ViewModel.GetPropertyNameFromExpression<ProrcessingCheckListViewModel>(() => ViewModel.CurrentCheckList))
			{
				SetCurrentCheckListFragment();
			}
		}

		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			MenuInflater.Inflate(Resource.Menu.menu_actions, menu);
			return base.OnCreateOptionsMenu(menu);
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			// The detail_action_vertical_mirror action runs FastMoveCommand; every other item goes
			// to the base class.
			if (item.ItemId == Resource.Id.detail_action_vertical_mirror)
			{
				ViewModel.FastMoveCommand.Execute();
				return true;
			}

			return base.OnOptionsItemSelected(item);
		}

		/// <summary>
		/// Ignores the fragment argument and returns the current checklist's id, so it matches
		/// GetFragmentTag and each checklist gets its own tag.
		/// </summary>
		protected override string GetTagFromFragment(global::Android.Support.V4.App.Fragment fragment)
		{
			return ViewModel.CurrentCheckList.ProcessedCheckList.Id.ToString();
		}

		protected override string GetFragmentTag(MvxViewModelRequest request, Bundle bundle, Type fragmentType)
		{
			return ViewModel.CurrentCheckList.ProcessedCheckList.Id.ToString();
		}

		private void SetCurrentCheckListFragment()
		{
			previousCheckListViewModel = currentCheckListViewModel;
			currentCheckListViewModel = ViewModel.CurrentCheckList;

			// The bundle carries the checklist id under CurrentProrcessingCheckListViewModelId, so
			// the new fragment's view model can find its checklist.
			var bundle = new Dictionary<string, string>()
			{
				{ProrcessingCheckListViewModel.CurrentProrcessingCheckListViewModelId,ViewModel.CurrentCheckList.ProcessedCheckList.Id.ToString()}
			};

			var request = new MvxViewModelRequest(typeof(ProrcessingCheckListViewModel), new MvxBundle(bundle), null, MvxRequestedBy.UserAction);
			Mvx.Resolve<IMvxViewDispatcher>().ShowViewModel(request);

			// Set after dispatch, so the title follows each checklist switch.
			SupportActionBar.Title = ViewModel.CurrentHeaderName;
		}

		protected override void ReplaceFragment(global::Android.Support.V4.App.FragmentTransaction ft, IMvxCachedFragmentInfo fragInfo)
		{
			if (previousCheckListViewModel != null)
			{
				// Compares list positions: moving from index 1 to index 3 slides the new page in
				// from the right. A lower index, or the same checklist again at an equal index,
				// slides it in from the left.
				if (ViewModel.ProrcessingCheckListViewModels.IndexOf(currentCheckListViewModel)
						> ViewModel.ProrcessingCheckListViewModels.IndexOf(previousCheckListViewModel))
				{
					ft.SetCustomAnimations(Resource.Animation.slide_in_right, Resource.Animation.slide_out_left);
				}
				else
				{
					ft.SetCustomAnimations(Resource.Animation.slide_in_left, Resource.Animation.slide_out_right);
				}
			}
			base.ReplaceFragment(ft, fragInfo);
		}

		public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
		{
			// Passes permission results to Plugin.Permissions so its pending permission requests
			// complete.
			PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
		}
	}
}
