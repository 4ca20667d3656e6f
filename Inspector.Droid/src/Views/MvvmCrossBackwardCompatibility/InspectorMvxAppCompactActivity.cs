/*
 * Gives AppCompat activities a shared base that routes base-context attachment through
 * InspectorMvxContextWrapper. Splash-screen activities are the one exception and attach the plain
 * context. The generic subclass adds a typed ViewModel and the MvvmCross view interfaces that
 * typed activities need.
 */
using Android.Content;
using MvvmCross;
using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Droid.Shared.Presenter;
using MvvmCross.Droid.Support.V7.AppCompat;
using MvvmCross.Droid.Views;
using MvvmCross.Platform.Core;
using MvvmCross.Platform.Droid.Views;
using System;

namespace Inspector.Droid.Views.MvvmCrossBackwardCompatibility
{
	public abstract class InspectorMvxAppCompactActivity
		: MvxAppCompatActivity
	{
		protected InspectorMvxAppCompactActivity() { }
		/// <summary>
		/// Constructor the Xamarin runtime uses to wrap an existing Java object.
		/// </summary>
		protected InspectorMvxAppCompactActivity(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
			: base(javaReference, transfer) { }

		protected override void AttachBaseContext(Context @base)
		{
			// Splash-screen activities take the standard attachment path; every other activity
			// goes through the wrapper.
			if(this is IMvxAndroidSplashScreenActivity)
			{
				base.AttachBaseContext(@base);
				return;
			}

			InspectorMvxContextWrapper.AttachBaseContext(@base, this);
		}
	}

	public abstract class InspectorMvxAppCompactActivity<TViewModel>
		: InspectorMvxAppCompactActivity,
			IMvxAndroidView<TViewModel>,
			IMvxAndroidView,
			IMvxView,
			IMvxDataConsumer,
			IMvxLayoutInflaterHolder,
			IMvxStartActivityForResult,
			IMvxBindingContextOwner,
			IMvxView<TViewModel>
		where TViewModel : class, IMvxViewModel
	{
		protected InspectorMvxAppCompactActivity() { }
		protected InspectorMvxAppCompactActivity(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
			: base(javaReference, transfer) { }

		public new TViewModel ViewModel
		{
			// The explicit cast throws InvalidCastException if the bound view model is some other
			// type; a null view model stays null.
			get => (TViewModel)base.ViewModel;
			set => base.ViewModel = value;
		}
	}
}
