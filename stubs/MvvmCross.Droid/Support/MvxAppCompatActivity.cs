// Stands in for MvvmCross.Droid.Support.V7.AppCompat's MvxAppCompatActivity: an AppCompat activity
// with a binding context whose data context is its view model; on create it loads the view model of the request
// in its intent; SetContentView(layout) inflates the layout bound to it.
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.App;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.Views;

namespace MvvmCross.Droid.Support.V7.AppCompat
{
	public class MvxAppCompatActivity : AppCompatActivity, IMvxAndroidView
	{
		protected MvxAppCompatActivity()
		{
			BindingContext = new MvxAndroidBindingContext(this, this);
		}

		protected MvxAppCompatActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			BindingContext = new MvxAndroidBindingContext(this, this);
		}

		public IMvxBindingContext BindingContext { get; set; }

		public object DataContext
		{
			get => BindingContext.DataContext;
			set => BindingContext.DataContext = value;
		}

		public IMvxViewModel ViewModel
		{
			get => DataContext as IMvxViewModel;
			set
			{
				DataContext = value;
				OnViewModelSet();
			}
		}

		protected virtual void OnViewModelSet()
		{
		}

		public void MvxInternalStartActivityForResult(Intent intent, int requestCode) => StartActivityForResult(intent, requestCode);

		protected override void AttachBaseContext(Context @base)
		{
			base.AttachBaseContext(MvxContextWrapper.Wrap(@base, this));
		}

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			if (this is IMvxAndroidSplashScreenActivity || ViewModel != null)
				return;
			var viewModel = MvxActivityViewModelLoading.LoadViewModel(this, bundle);
			if (viewModel != null)
				ViewModel = viewModel;
		}

		/// <summary>Inflates the layout into the content frame, its MvxBind attributes bound to the view model.</summary>
		public override void SetContentView(int layoutResID)
		{
			if (!(BindingContext is IMvxAndroidBindingContext context))
			{
				base.SetContentView(layoutResID);
				return;
			}

			ContentFrame.RemoveAllViews();
			context.BindingInflate(layoutResID, ContentFrame, true);
			OnContentChanged();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			BindingContext?.ClearAllBindings();
		}
	}

	/// <summary>The launcher activity: shows its layout, runs the app's Setup once, then the app start.</summary>
	public abstract class MvxSplashScreenAppCompatActivity : MvxAppCompatActivity, IMvxAndroidSplashScreenActivity
	{
		protected const int NoContent = 0;
		readonly int resourceId;

		protected MvxSplashScreenAppCompatActivity(int resourceId = NoContent)
		{
			this.resourceId = resourceId;
		}

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			if (resourceId != NoContent)
				SetContentView(resourceId);
			MvvmCross.Droid.Platform.MvxAndroidSetupSingleton.EnsureSingletonAvailable(ApplicationContext, GetType().Assembly).EnsureInitialized(this);
			TriggerFirstNavigate();
		}

		protected virtual void TriggerFirstNavigate()
		{
			MvvmCross.Platform.Mvx.Resolve<IMvxAppStart>().Start();
		}
	}
}
