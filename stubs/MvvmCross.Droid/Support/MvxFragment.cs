// Stands in for MvvmCross.Droid.Support.V4's MvxFragment (and <TViewModel>): a support fragment with
// a binding context whose data context is its view model, loaded on create from the request its host put into its
// arguments; BindingInflate in OnCreateView binds the layout; the bindings go with the view.
using System;
using Android.OS;
using Android.Runtime;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Droid.Views;
using MvvmCross.Platform;

namespace MvvmCross.Droid.Support.V4
{
	public class MvxFragment : Android.Support.V4.App.Fragment, IMvxBindingContextOwner, IMvxView, IMvxLayoutInflaterHolder
	{
		public MvxFragment()
		{
			BindingContext = new MvxAndroidBindingContext(null, this);
		}

		protected MvxFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			BindingContext = new MvxAndroidBindingContext(null, this);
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

		LayoutInflater IMvxLayoutInflaterHolder.LayoutInflater => Activity?.LayoutInflater;

		protected virtual void OnViewModelSet()
		{
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			if (ViewModel != null)
				return;
			var request = MvxViewModelRequestSerializer.From(Arguments);
			if (request == null)
			{
				var viewModelType = MvxViewLookup.ViewModelTypeOf(GetType());
				if (viewModelType == null)
					return;
				request = new MvxViewModelRequest(viewModelType, null, null, MvxRequestedBy.Unknown);
			}

			// The savedInstanceState argument is ignored, so a recreated fragment gets a new view
			// model with no ReloadState. MvvmCross instead passes the saved bundle on as the view
			// model's saved state.
			ViewModel = Mvx.Resolve<IMvxViewModelLoader>().LoadViewModel(request, null);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			return base.OnCreateView(inflater, container, savedInstanceState);
		}

		public override void OnDestroyView()
		{
			base.OnDestroyView();
			BindingContext?.ClearAllBindings();
		}
	}

	public class MvxFragment<TViewModel> : MvxFragment, IMvxView<TViewModel> where TViewModel : class, IMvxViewModel
	{
		public MvxFragment()
		{
		}

		protected MvxFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public new TViewModel ViewModel
		{
			get => (TViewModel)base.ViewModel;
			set => base.ViewModel = value;
		}
	}
}
