// Stands in for MvvmCross.Droid.Shared.Presenter's MvxFragmentsPresenter (with IMvxFragmentHost and
// FragmentHostRegistrationSettings): a view model whose view is an [MvxFragment] is shown in the top activity when
// that activity shows the fragment's host view model, else the host activity is started with the fragment request
// in its intent; any other view model gets its activity started from the top activity (or the application
// context); Close finishes the top activity or removes the fragment.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Droid.Shared.Attributes;
using MvvmCross.Droid.Views;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid.Platform;
using MvvmCross.Platform.Platform;

namespace MvvmCross.Droid.Shared.Presenter
{
	/// <summary>An activity that shows fragment view models.</summary>
	public interface IMvxFragmentHost
	{
		bool Show(MvxViewModelRequest request, Type fragmentType, MvxFragmentAttribute attribute);
		bool Close(IMvxViewModel viewModel);
	}

	public class FragmentHostRegistrationSettings
	{
		readonly IEnumerable<Assembly> assemblies;
		Dictionary<Type, List<KeyValuePair<Type, MvxFragmentAttribute>>> fragments;

		public FragmentHostRegistrationSettings(IEnumerable<Assembly> assemblies)
		{
			this.assemblies = assemblies.ToList();
		}

		Dictionary<Type, List<KeyValuePair<Type, MvxFragmentAttribute>>> Fragments
		{
			get
			{
				if (fragments != null)
					return fragments;
				var found = new Dictionary<Type, List<KeyValuePair<Type, MvxFragmentAttribute>>>();
				foreach (var type in assemblies.SelectMany(a => a.GetTypes()))
				{
					var attributes = type.GetCustomAttributes<MvxFragmentAttribute>(true).ToList();
					if (attributes.Count == 0 || type.IsAbstract)
						continue;
					var viewModelType = MvxViewLookup.ViewModelTypeOf(type);
					if (viewModelType == null)
					{
						MvxTrace.Warning("Fragment {0} has no view model type", type.Name);
						continue;
					}

					if (!found.TryGetValue(viewModelType, out var list))
						found[viewModelType] = list = new List<KeyValuePair<Type, MvxFragmentAttribute>>();
					list.AddRange(attributes.Select(a => new KeyValuePair<Type, MvxFragmentAttribute>(type, a)));
				}

				return fragments = found;
			}
		}

		public bool IsTypeRegisteredAsFragment(Type viewModelType) => viewModelType != null && Fragments.ContainsKey(viewModelType);

		/// <summary>The fragment type and its attribute: the registration hosted by the given host view model, else the first.</summary>
		public KeyValuePair<Type, MvxFragmentAttribute> GetFragmentRegistration(Type viewModelType, IMvxViewModel hostViewModel)
		{
			var list = Fragments[viewModelType];
			foreach (var pair in list)
			{
				if (hostViewModel != null && pair.Value.ParentActivityViewModelType.IsInstanceOfType(hostViewModel))
					return pair;
			}

			return list[0];
		}
	}

	public class MvxFragmentsPresenter : MvxBaseViewPresenter, IMvxAndroidViewPresenter
	{
		protected readonly FragmentHostRegistrationSettings _fragmentHostRegistrationSettings;

		public MvxFragmentsPresenter(IEnumerable<Assembly> AndroidViewAssemblies)
		{
			_fragmentHostRegistrationSettings = new FragmentHostRegistrationSettings(AndroidViewAssemblies);
		}

		/// <summary>The activity now on top.</summary>
		public virtual Activity Activity => Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity;

		public override void Show(MvxViewModelRequest request)
		{
			if (_fragmentHostRegistrationSettings.IsTypeRegisteredAsFragment(request.ViewModelType))
				ShowFragment(request);
			else
				ShowActivity(request);
		}

		protected virtual void ShowActivity(MvxViewModelRequest request, MvxViewModelRequest fragmentRequest = null)
		{
			var intent = CreateIntentForRequest(request);
			if (fragmentRequest != null)
				intent.PutExtra(MvxViewModelRequestSerializer.FragmentRequestKey, MvxViewModelRequestSerializer.Serialize(fragmentRequest));
			Show(intent);
		}

		protected virtual Intent CreateIntentForRequest(MvxViewModelRequest request)
			=> Mvx.Resolve<IMvxAndroidViewModelRequestTranslator>().GetIntentFor(request);

		protected virtual void Show(Intent intent)
		{
			var activity = Activity;
			if (activity == null)
			{
				MvxTrace.Warning("No activity on top; starting {0} from the application context", intent.ComponentType?.Name);
				// When no activity is on top, the library's Android presenter logs a warning and
				// starts nothing; this stub starts the intent from the application context
				// instead.
				Application.Context.StartActivity(intent);
				return;
			}

			activity.StartActivity(intent);
		}

		protected virtual void ShowFragment(MvxViewModelRequest request)
		{
			var activity = Activity;
			var hostViewModel = (activity as IMvxView)?.ViewModel;
			var registration = _fragmentHostRegistrationSettings.GetFragmentRegistration(request.ViewModelType, hostViewModel);
			if (activity is IMvxFragmentHost host && !activity.IsFinishing
				&& registration.Value.ParentActivityViewModelType.IsInstanceOfType(hostViewModel)
				&& host.Show(request, registration.Key, registration.Value))
				return;

			var hostRequest = new MvxViewModelRequest(registration.Value.ParentActivityViewModelType, null, null, request.RequestedBy);
			ShowActivity(hostRequest, request);
		}

		public override void Close(IMvxViewModel viewModel)
		{
			if (_fragmentHostRegistrationSettings.IsTypeRegisteredAsFragment(viewModel.GetType()))
				CloseFragment(viewModel);
			else
				CloseActivity(viewModel);
		}

		protected virtual void CloseFragment(IMvxViewModel viewModel)
		{
			if (Activity is IMvxFragmentHost host && host.Close(viewModel))
				return;
			MvxTrace.Warning("Close ignored: the top activity shows no fragment for {0}", viewModel.GetType().Name);
		}

		protected virtual void CloseActivity(IMvxViewModel viewModel)
		{
			var activity = Activity;
			if (!(activity is IMvxView view) || view.ViewModel != viewModel)
			{
				MvxTrace.Warning("Close ignored: the top activity ({0}) does not show {1}", activity?.GetType().Name, viewModel.GetType().Name);
				return;
			}

			activity.Finish();
		}
	}
}
