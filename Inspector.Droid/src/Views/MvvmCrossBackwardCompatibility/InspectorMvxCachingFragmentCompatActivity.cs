/*
 * Adds the same context-attachment rule to MvvmCross's caching fragment activity: splash screens
 * attach the plain context, and every other activity goes through InspectorMvxContextWrapper.
 */
using Android.Content;
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.Shared.Presenter;
using MvvmCross.Droid.Support.V7.AppCompat;
using MvvmCross.Droid.Views;
using System;

namespace Inspector.Droid.Views.MvvmCrossBackwardCompatibility
{
	public class InspectorMvxCachingFragmentCompatActivity<TViewModel>
		: MvxCachingFragmentCompatActivity<TViewModel>
		where TViewModel : class, IMvxViewModel
	{
		protected InspectorMvxCachingFragmentCompatActivity() { }
		protected InspectorMvxCachingFragmentCompatActivity(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
			: base(javaReference, transfer) { }

		/// <summary>
		/// Re-exposes the base class's already typed view model, so no cast is needed here.
		/// </summary>
		public new TViewModel ViewModel
		{
			get => base.ViewModel;
			set => base.ViewModel = value;
		}

		protected override void AttachBaseContext(Context @base)
		{
			if(this is IMvxAndroidSplashScreenActivity)
			{
				base.AttachBaseContext(@base);
				return;
			}

			InspectorMvxContextWrapper.AttachBaseContext(@base, this);
		}
	}
}
