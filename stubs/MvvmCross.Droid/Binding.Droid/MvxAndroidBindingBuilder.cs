// Stands in for MvvmCross.Binding.Droid's MvxAndroidBindingBuilder: registers the target binding factories (the
// Android built-ins, then whatever an app's builder adds in FillTargetFactories) and lets layouts name the
// MvvmCross views by their short tags ("Mvx.MvxListView").
using System;
using System.Linq;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Binding.Droid.Target;
using MvvmCross.Platform;
using MvvmCross.Platform.Converters;

namespace MvvmCross.Binding.Droid
{
	public class MvxAndroidBindingBuilder
	{
		static bool viewTypeResolverAdded;

		public virtual void DoRegistration()
		{
			var registry = new MvxTargetBindingFactoryRegistry();
			FillTargetFactories(registry);
			Mvx.RegisterSingleton<IMvxTargetBindingFactoryRegistry>(registry);

			IMvxValueConverterRegistry converters;
			if (Mvx.TryResolve(out converters))
				FillValueConverters(converters);

			AddViewTypeResolver();
		}

		protected virtual void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
		{
			registry.RegisterCustomBindingFactory<TextView>("Text", view => new MvxTextViewTextTargetBinding(view));
			registry.RegisterCustomBindingFactory<CompoundButton>("Checked", view => new MvxCompoundButtonCheckedTargetBinding(view));
			registry.RegisterCustomBindingFactory<View>("Visibility", view => new MvxViewVisibilityTargetBinding(view));
			registry.RegisterCustomBindingFactory<View>("Click", view => new MvxViewClickBinding(view));
		}

		protected virtual void FillValueConverters(IMvxValueConverterRegistry registry)
		{
		}

		/// <summary>Layout tags "Mvx.X" name the MvvmCross view class X.</summary>
		static void AddViewTypeResolver()
		{
			lock (typeof(MvxAndroidBindingBuilder))
			{
				if (viewTypeResolverAdded)
					return;
				viewTypeResolverAdded = true;
			}

			var views = typeof(MvxAndroidBindingBuilder).Assembly.GetTypes()
				.Where(t => t.IsPublic && !t.IsAbstract && typeof(View).IsAssignableFrom(t))
				.ToDictionary(t => t.Name, t => t);
			LayoutInflater.TypeResolvers.Add(name =>
			{
				if (!name.StartsWith("Mvx.", StringComparison.Ordinal))
					return null;
				views.TryGetValue(name.Substring(4), out var type);
				return type;
			});
		}
	}
}
