// Stands in for MvvmCross.Droid.Views' MvxAndroidViewsContainer and request translation: which view shows which
// view model (the view's typed ViewModel property, or the name: XViewModel -> XView / XActivity / XFragment), and
// the Intent that starts a view for a request (the request travels in the intent's extras as text).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using Android.App;
using Android.Content;
using Android.OS;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Platform.Platform;

namespace MvvmCross.Droid.Views
{
	public interface IMvxAndroidViewModelRequestTranslator
	{
		Intent GetIntentFor(MvxViewModelRequest request);
	}

	/// <summary>The Android presenter (what the setup registers besides IMvxViewPresenter).</summary>
	public interface IMvxAndroidViewPresenter : MvvmCross.Core.Views.IMvxViewPresenter
	{
	}

	public class MvxAndroidViewsContainer : IMvxAndroidViewModelRequestTranslator
	{
		readonly Dictionary<Type, Type> views = new Dictionary<Type, Type>();

		public MvxAndroidViewsContainer(Context applicationContext)
		{
			ApplicationContext = applicationContext;
		}

		protected Context ApplicationContext { get; }

		/// <summary>Adds every activity and fragment view found in the assemblies, keyed by its view model type.</summary>
		public void AddAll(IEnumerable<Assembly> viewAssemblies)
		{
			foreach (var pair in MvxViewLookup.FindViews(viewAssemblies))
			{
				if (views.TryGetValue(pair.Key, out var existing) && existing != pair.Value)
					MvxTrace.Warning("{0} has two views, {1} and {2}; {2} is used", pair.Key.Name, existing.Name, pair.Value.Name);
				views[pair.Key] = pair.Value;
			}
		}

		public Type GetViewType(Type viewModelType)
		{
			for (var type = viewModelType; type != null; type = type.BaseType)
			{
				if (views.TryGetValue(type, out var view))
					return view;
			}

			throw new KeyNotFoundException("No view found for " + viewModelType?.FullName);
		}

		public virtual Intent GetIntentFor(MvxViewModelRequest request)
		{
			var intent = new Intent(ApplicationContext, GetViewType(request.ViewModelType));
			MvxViewModelRequestSerializer.Put(intent, request);
			intent.AddFlags(ActivityFlags.NewTask);
			AdjustIntentForPresentation(intent, request);
			return intent;
		}

		protected virtual void AdjustIntentForPresentation(Intent intent, MvxViewModelRequest request)
		{
		}
	}

	/// <summary>A request as text in an intent's extras or a fragment's arguments (type name and the two value maps).</summary>
	public static class MvxViewModelRequestSerializer
	{
		public const string ExtrasKey = "MvxLaunchData";
		public const string FragmentRequestKey = "MvxFragmentLaunchData";

		sealed class Data
		{
			public string ViewModelType { get; set; }
			public Dictionary<string, string> ParameterValues { get; set; }
			public Dictionary<string, string> PresentationValues { get; set; }
			public int RequestedBy { get; set; }
		}

		/// <summary>
		/// This stub writes the request with System.Text.Json itself, while the library's views
		/// container resolves the registered IMvxNavigationSerializer and uses that serializer
		/// instead.
		/// </summary>
		public static string Serialize(MvxViewModelRequest request)
			=> JsonSerializer.Serialize(new Data
			{
				ViewModelType = request.ViewModelType.AssemblyQualifiedName,
				ParameterValues = request.ParameterValues == null ? null : new Dictionary<string, string>(request.ParameterValues),
				PresentationValues = request.PresentationValues == null ? null : new Dictionary<string, string>(request.PresentationValues),
				RequestedBy = (int)(request.RequestedBy?.Type ?? MvxRequestedByType.Unknown),
			});

		public static MvxViewModelRequest Deserialize(string text)
		{
			if (string.IsNullOrEmpty(text))
				return null;
			var data = JsonSerializer.Deserialize<Data>(text);
			return new MvxViewModelRequest
			{
				ViewModelType = FindType(data.ViewModelType),
				ParameterValues = data.ParameterValues,
				PresentationValues = data.PresentationValues,
				RequestedBy = new MvxRequestedBy((MvxRequestedByType)data.RequestedBy),
			};
		}

		static Type FindType(string assemblyQualifiedName)
		{
			var type = Type.GetType(assemblyQualifiedName, false);
			if (type != null)
				return type;
			var fullName = assemblyQualifiedName.Split(',')[0];
			return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(fullName, false)).FirstOrDefault(t => t != null)
				?? throw new TypeLoadException("View model type not found: " + assemblyQualifiedName);
		}

		public static void Put(Intent intent, MvxViewModelRequest request) => intent.PutExtra(ExtrasKey, Serialize(request));

		public static MvxViewModelRequest From(Intent intent) => Deserialize(intent?.GetStringExtra(ExtrasKey));

		public static MvxViewModelRequest From(Bundle bundle) => Deserialize(bundle?.GetString(ExtrasKey));
	}

	/// <summary>Finds the view model type of a view class.</summary>
	public static class MvxViewLookup
	{
		static readonly string[] viewSuffixes = { "View", "Activity", "Fragment" };

		/// <summary>The most derived public ViewModel property of a specific view model type, else XView -> XViewModel by name.</summary>
		public static Type ViewModelTypeOf(Type viewType)
		{
			for (var type = viewType; type != null; type = type.BaseType)
			{
				var property = type.GetProperty("ViewModel", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
				if (property != null && typeof(IMvxViewModel).IsAssignableFrom(property.PropertyType) && property.PropertyType != typeof(IMvxViewModel)
					&& !property.PropertyType.IsGenericParameter)
					return property.PropertyType;
			}

			var name = viewType.Name;
			foreach (var suffix in viewSuffixes)
			{
				if (name.EndsWith(suffix, StringComparison.Ordinal))
				{
					name = name.Substring(0, name.Length - suffix.Length);
					break;
				}
			}

			var wanted = name + "ViewModel";
			return AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(SafeTypes)
				.FirstOrDefault(t => t.Name == wanted && typeof(IMvxViewModel).IsAssignableFrom(t));
		}

		internal static IEnumerable<KeyValuePair<Type, Type>> FindViews(IEnumerable<Assembly> assemblies)
		{
			foreach (var type in assemblies.SelectMany(SafeTypes))
			{
				if (type.IsAbstract || type.ContainsGenericParameters || typeof(IMvxAndroidSplashScreenActivity).IsAssignableFrom(type))
					continue;
				var isActivity = typeof(Activity).IsAssignableFrom(type) && typeof(IMvxAndroidView).IsAssignableFrom(type);
				var isFragment = typeof(Android.App.FragmentBase).IsAssignableFrom(type) && typeof(MvvmCross.Core.Views.IMvxView).IsAssignableFrom(type);
				if (!isActivity && !isFragment)
					continue;
				var viewModelType = ViewModelTypeOf(type);
				if (viewModelType != null)
					yield return new KeyValuePair<Type, Type>(viewModelType, type);
			}
		}

		static IEnumerable<Type> SafeTypes(Assembly assembly)
		{
			try
			{
				return assembly.GetTypes();
			}
			catch (ReflectionTypeLoadException e)
			{
				return e.Types.Where(t => t != null);
			}
		}
	}
}
