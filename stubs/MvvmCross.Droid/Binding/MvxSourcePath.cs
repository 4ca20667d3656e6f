// Stands in for MvvmCross.Binding's source steps: a property path such as "ProcessedTask.Name" on a data
// context, read and written by reflection and watched through INotifyPropertyChanged
// at every step (weakly, so a dropped view is not kept alive by its view model).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using MvvmCross.Binding.Bindings.Target.Construction;

namespace MvvmCross.Binding.Bindings.Source
{
	public sealed class MvxSourcePath : IDisposable
	{
		sealed class Step
		{
			public string Property;
		}

		readonly List<Step> steps = new List<Step>();
		readonly List<IDisposable> subscriptions = new List<IDisposable>();
		object root;

		public MvxSourcePath(string path)
		{
			Path = path?.Trim() ?? string.Empty;
			Parse(Path);
		}

		public string Path { get; }

		/// <summary>Raised when any step of the path may have changed.</summary>
		public event EventHandler Changed;

		void Parse(string path)
		{
			var i = 0;
			while (i < path.Length)
			{
				var c = path[i];
				if (c == '.' || char.IsWhiteSpace(c))
				{
					i++;
				}
				else
				{
					var start = i;
					while (i < path.Length && path[i] != '.')
						i++;
					steps.Add(new Step { Property = path.Substring(start, i - start).Trim() });
				}
			}
		}

		public object Root
		{
			set
			{
				root = value;
				Resubscribe();
			}
		}

		void Resubscribe()
		{
			foreach (var subscription in subscriptions)
				subscription.Dispose();
			subscriptions.Clear();

			var current = root;
			foreach (var step in steps)
			{
				if (current == null)
					break;
				Watch(current, step);
				if (!TryStep(current, step, out current))
					break;
			}
		}

		void Watch(object source, Step step)
		{
			var weakSelf = new WeakReference<MvxSourcePath>(this);
			if (source is INotifyPropertyChanged inpc)
			{
				PropertyChangedEventHandler handler = null;
				handler = (s, e) =>
				{
					if (!weakSelf.TryGetTarget(out var self))
					{
						inpc.PropertyChanged -= handler;
						return;
					}

					var name = e.PropertyName;
					if (string.IsNullOrEmpty(name) || name == step.Property)
						self.OnStepChanged();
				};
				inpc.PropertyChanged += handler;
				subscriptions.Add(new Unsubscriber(() => inpc.PropertyChanged -= handler));
			}
		}

		void OnStepChanged()
		{
			Resubscribe();
			Changed?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>The value at the end of the path; false when a step on the way is null or missing.</summary>
		public bool TryGetValue(out object value)
		{
			value = root;
			foreach (var step in steps)
			{
				if (value == null || !TryStep(value, step, out value))
				{
					value = null;
					return false;
				}
			}

			return true;
		}

		/// <summary>The type of the path's last member (null when it can't be reached).</summary>
		public Type ValueType
		{
			get
			{
				if (steps.Count == 0)
					return root?.GetType();
				var owner = root;
				for (var i = 0; i < steps.Count - 1; i++)
				{
					if (owner == null || !TryStep(owner, steps[i], out owner))
						return null;
				}

				if (owner == null)
					return null;
				var last = steps[steps.Count - 1];
				return MvxPropertyInfoTargetBinding.FindProperty(owner.GetType(), last.Property)?.PropertyType;
			}
		}

		/// <summary>Writes the value into the path's last member; false when the path can't be reached or is read-only.</summary>
		public bool TrySetValue(object value)
		{
			if (steps.Count == 0)
				return false;
			var owner = root;
			for (var i = 0; i < steps.Count - 1; i++)
			{
				if (owner == null || !TryStep(owner, steps[i], out owner))
					return false;
			}

			if (owner == null)
				return false;
			var last = steps[steps.Count - 1];
			var property = MvxPropertyInfoTargetBinding.FindProperty(owner.GetType(), last.Property);
			if (property == null || !property.CanWrite || property.GetIndexParameters().Length > 0)
				return false;
			if (!MvvmCross.Binding.Bindings.Target.Construction.MvxValueCoercion.TryCoerce(value, property.PropertyType, out var coerced))
				return false;
			property.SetValue(owner, coerced);
			return true;
		}

		static bool TryStep(object source, Step step, out object value)
		{
			value = null;
			var property = MvxPropertyInfoTargetBinding.FindProperty(source.GetType(), step.Property);
			if (property == null || !property.CanRead || property.GetIndexParameters().Length > 0)
				return false;
			value = property.GetValue(source);
			return true;
		}

		public void Dispose()
		{
			foreach (var subscription in subscriptions)
				subscription.Dispose();
			subscriptions.Clear();
			root = null;
		}

		sealed class Unsubscriber : IDisposable
		{
			Action unsubscribe;

			public Unsubscriber(Action unsubscribe)
			{
				this.unsubscribe = unsubscribe;
			}

			public void Dispose()
			{
				unsubscribe?.Invoke();
				unsubscribe = null;
			}
		}
	}
}
