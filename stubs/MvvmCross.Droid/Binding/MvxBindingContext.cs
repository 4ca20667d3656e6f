// Stands in for MvvmCross.Binding's binding context (IMvxBindingContext, IMvxBindingContextOwner, MvxBindingContext,
// MvxTaskBasedBindingContext): a data context shared by the bindings of one view
// (activity, fragment, list row); setting it rebinds every source.
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Binding.Bindings;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Binding.Parse;
using MvvmCross.Platform;
using MvvmCross.Platform.Platform;

namespace MvvmCross.Binding.BindingContext
{
	public interface IMvxBindingContext
	{
		object DataContext { get; set; }
		void ClearAllBindings();
	}

	public interface IMvxBindingContextOwner
	{
		IMvxBindingContext BindingContext { get; set; }
	}

	public class MvxBindingContext : IMvxBindingContext, IDisposable
	{
		readonly List<KeyValuePair<object, IMvxUpdateableBinding>> bindings = new List<KeyValuePair<object, IMvxUpdateableBinding>>();
		object dataContext;

		public MvxBindingContext()
		{
		}

		public MvxBindingContext(object dataContext)
		{
			this.dataContext = dataContext;
		}

		public object DataContext
		{
			get => dataContext;
			set
			{
				if (ReferenceEquals(dataContext, value))
					return;
				dataContext = value;
				foreach (var binding in bindings.ToList())
					binding.Value.DataContext = value;
			}
		}

		public void RegisterBinding(object target, IMvxUpdateableBinding binding)
		{
			bindings.Add(new KeyValuePair<object, IMvxUpdateableBinding>(target, binding));
		}

		public virtual void ClearAllBindings()
		{
			var all = bindings.ToList();
			bindings.Clear();
			foreach (var binding in all)
				binding.Value.Dispose();
		}

		/// <summary>Parses an MvxBind text and binds each of its parts between the target and this context.</summary>
		public void AddBindings(object target, string bindingText)
		{
			foreach (var description in MvxBindingParser.Parse(bindingText))
			{
				IMvxTargetBinding targetBinding;
				if (!TargetBindingRegistry.TryCreateBinding(target, description.TargetName, out targetBinding))
				{
					MvxTrace.Warning("No target binding {0} on {1}", description.TargetName, target.GetType().Name);
					continue;
				}

				var binding = new MvxFullBinding(description, targetBinding);
				RegisterBinding(target, binding);
				binding.DataContext = dataContext;
			}
		}

		static IMvxTargetBindingFactoryRegistry TargetBindingRegistry
		{
			get
			{
				IMvxTargetBindingFactoryRegistry registry;
				if (!Mvx.TryResolve(out registry))
				{
					new MvvmCross.Binding.Droid.MvxAndroidBindingBuilder().DoRegistration();
					registry = Mvx.Resolve<IMvxTargetBindingFactoryRegistry>();
				}

				return registry;
			}
		}

		public void Dispose()
		{
			Dispose(true);
		}

		protected virtual void Dispose(bool isDisposing)
		{
			if (isDisposing)
				ClearAllBindings();
		}
	}

	/// <summary>A binding context meant for binding off the main thread; here bindings are made where they are asked for.</summary>
	public class MvxTaskBasedBindingContext : MvxBindingContext
	{
		public MvxTaskBasedBindingContext()
		{
		}
	}
}
