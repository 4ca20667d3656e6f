// Stands in for MvvmCross.Droid.Support.V7.AppCompat's MvxCachingFragmentCompatActivity (and <TViewModel>): an
// activity hosting [MvxFragment] views in their container; one fragment per tag is kept and shown again (with its
// view model) when its view model is requested again; a fragment request that came with the starting intent is
// shown once the activity has its view model.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Runtime;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Droid.Shared.Attributes;
using MvvmCross.Droid.Shared.Caching;
using MvvmCross.Droid.Shared.Presenter;
using MvvmCross.Droid.Views;
using MvvmCross.Platform;
using Fragment = Android.Support.V4.App.Fragment;
using FragmentTransaction = Android.Support.V4.App.FragmentTransaction;

namespace MvvmCross.Droid.Support.V7.AppCompat
{
	public class MvxCachingFragmentCompatActivity : MvxAppCompatActivity, IMvxFragmentHost
	{
		/// <summary>
		/// The cache lives only in memory and is lost when the activity is recreated, unlike
		/// MvvmCross, which saves the cached fragments' tags and view models in the saved instance
		/// state and restores them.
		/// </summary>
		readonly Dictionary<string, IMvxCachedFragmentInfo> fragmentCache = new Dictionary<string, IMvxCachedFragmentInfo>();

		protected MvxCachingFragmentCompatActivity()
		{
		}

		protected MvxCachingFragmentCompatActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		/// <summary>False: every request builds a new fragment (and view model) instead of showing the kept one.</summary>
		protected virtual bool CacheFragments => true;

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			ShowFragmentRequestOf(Intent);
		}

		protected override void OnNewIntent(Intent intent)
		{
			base.OnNewIntent(intent);
			ShowFragmentRequestOf(intent);
		}

		void ShowFragmentRequestOf(Intent intent)
		{
			var text = intent?.GetStringExtra(MvxViewModelRequestSerializer.FragmentRequestKey);
			if (text == null)
				return;
			intent.RemoveExtra(MvxViewModelRequestSerializer.FragmentRequestKey);
			Mvx.Resolve<IMvxViewPresenter>().Show(MvxViewModelRequestSerializer.Deserialize(text));
		}

		public virtual bool Show(MvxViewModelRequest request, Type fragmentType, MvxFragmentAttribute attribute)
		{
			var bundle = new Bundle();
			bundle.PutString(MvxViewModelRequestSerializer.ExtrasKey, MvxViewModelRequestSerializer.Serialize(request));
			var tag = GetFragmentTag(request, bundle, fragmentType);
			if (!CacheFragments || !fragmentCache.TryGetValue(tag, out var info))
			{
				info = new MvxCachedFragmentInfo(tag, attribute.FragmentContentId, attribute.AddToBackStack);
				fragmentCache[tag] = info;
			}

			var shown = SupportFragmentManager.FindFragmentById(info.ContentId);
			if (info.CachedFragment != null && ReferenceEquals(shown, info.CachedFragment) && shown.IsAdded)
				return true;

			if (info.CachedFragment == null)
			{
				var fragment = (Fragment)Activator.CreateInstance(fragmentType);
				fragment.Arguments = bundle;
				info.CachedFragment = (IMvxView)fragment;
			}

			var ft = SupportFragmentManager.BeginTransaction();
			ReplaceFragment(ft, info);
			if (info.AddToBackStack)
				ft.AddToBackStack(info.Tag);
			ft.Commit();
			SupportFragmentManager.ExecutePendingTransactions();
			return true;
		}

		protected virtual void ReplaceFragment(FragmentTransaction ft, IMvxCachedFragmentInfo fragInfo)
		{
			ft.Replace(fragInfo.ContentId, (Fragment)fragInfo.CachedFragment, fragInfo.Tag);
		}

		protected virtual string GetFragmentTag(MvxViewModelRequest request, Bundle bundle, Type fragmentType) => fragmentType.FullName;

		protected virtual string GetTagFromFragment(Fragment fragment) => fragment.GetType().FullName;

		/// <summary>Removes the fragment showing the view model (popping the back stack when it was added to it).</summary>
		public virtual bool Close(IMvxViewModel viewModel)
		{
			var fragment = SupportFragmentManager.Fragments.FirstOrDefault(f => f is IMvxView view && view.ViewModel == viewModel);
			if (fragment == null)
				return false;

			var tag = GetTagFromFragment(fragment);
			fragmentCache.TryGetValue(tag, out var info);
			fragmentCache.Remove(tag);
			if (info != null && info.AddToBackStack && SupportFragmentManager.BackStackEntryCount > 0)
			{
				SupportFragmentManager.PopBackStackImmediate();
			}
			else
			{
				SupportFragmentManager.BeginTransaction().Remove(fragment).Commit();
				SupportFragmentManager.ExecutePendingTransactions();
			}

			return true;
		}
	}

	public class MvxCachingFragmentCompatActivity<TViewModel> : MvxCachingFragmentCompatActivity, IMvxAndroidView<TViewModel>
		where TViewModel : class, IMvxViewModel
	{
		protected MvxCachingFragmentCompatActivity()
		{
		}

		protected MvxCachingFragmentCompatActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public new TViewModel ViewModel
		{
			get => (TViewModel)base.ViewModel;
			set => base.ViewModel = value;
		}
	}
}
