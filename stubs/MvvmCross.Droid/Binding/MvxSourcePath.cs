// Stands in for MvvmCross.Binding's source steps: a property path such as "Audit.Items[2].Name" on a data
// context, read and written by reflection and watched through INotifyPropertyChanged / INotifyCollectionChanged
// at every step (weakly, so a dropped view is not kept alive by its view model).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using MvvmCross.Binding.Bindings.Target.Construction;

namespace MvvmCross.Binding.Bindings.Source
{
	public sealed class MvxSourcePath : IDisposable
	{
		sealed class Step
		{
			public string Property;
			public string Index;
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
				else if (c == '[')
				{
					var end = path.IndexOf(']', i);
					if (end < 0)
						throw new FormatException("Missing ] in binding path " + path);
					steps.Add(new Step { Index = path.Substring(i + 1, end - i - 1).Trim().Trim('\'', '"') });
					i = end + 1;
				}
				else
				{
					var start = i;
					while (i < path.Length && path[i] != '.' && path[i] != '[')
						i++;
					steps.Add(new Step { Property = path.Substring(start, i - start).Trim() });
				}
			}
		}

		public object Root
		{
			get => root;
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
					if (string.IsNullOrEmpty(name) || name == step.Property || (step.Index != null && name == "Item[]"))
						self.OnStepChanged();
				};
				inpc.PropertyChanged += handler;
				subscriptions.Add(new Unsubscriber(() => inpc.PropertyChanged -= handler));
			}

			if (step.Index != null && source is INotifyCollectionChanged incc)
			{
				NotifyCollectionChangedEventHandler handler = null;
				handler = (s, e) =>
				{
					if (!weakSelf.TryGetTarget(out var self))
					{
						incc.CollectionChanged -= handler;
						return;
					}

					self.OnStepChanged();
				};
				incc.CollectionChanged += handler;
				subscriptions.Add(new Unsubscriber(() => incc.CollectionChanged -= handler));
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
				if (last.Property != null)
					return MvxPropertyInfoTargetBinding.FindProperty(owner.GetType(), last.Property)?.PropertyType;
				return FindIndexer(owner.GetType())?.PropertyType ?? typeof(object);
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
			if (last.Property != null)
			{
				var property = MvxPropertyInfoTargetBinding.FindProperty(owner.GetType(), last.Property);
				if (property == null || !property.CanWrite || property.GetIndexParameters().Length > 0)
					return false;
				if (!MvvmCross.Binding.Bindings.Target.Construction.MvxValueCoercion.TryCoerce(value, property.PropertyType, out var coerced))
					return false;
				property.SetValue(owner, coerced);
				return true;
			}

			if (owner is IList list && int.TryParse(last.Index, NumberStyles.Integer, CultureInfo.InvariantCulture, out var position) && !list.IsReadOnly)
			{
				list[position] = value;
				return true;
			}

			var indexer = FindIndexer(owner.GetType());
			if (indexer == null || !indexer.CanWrite)
				return false;
			var key = Convert.ChangeType(last.Index, indexer.GetIndexParameters()[0].ParameterType, CultureInfo.InvariantCulture);
			indexer.SetValue(owner, value, new[] { key });
			return true;
		}

		static bool TryStep(object source, Step step, out object value)
		{
			value = null;
			if (step.Property != null)
			{
				var property = MvxPropertyInfoTargetBinding.FindProperty(source.GetType(), step.Property);
				if (property == null || !property.CanRead || property.GetIndexParameters().Length > 0)
					return false;
				value = property.GetValue(source);
				return true;
			}

			if (source is IList list && int.TryParse(step.Index, NumberStyles.Integer, CultureInfo.InvariantCulture, out var position))
			{
				if (position < 0 || position >= list.Count)
					return false;
				value = list[position];
				return true;
			}

			var indexer = FindIndexer(source.GetType());
			if (indexer == null)
			{
				if (source is IEnumerable enumerable && int.TryParse(step.Index, out position))
				{
					var item = enumerable.Cast<object>().Skip(position).Take(1).ToList();
					if (item.Count == 0)
						return false;
					value = item[0];
					return true;
				}

				return false;
			}

			try
			{
				var key = Convert.ChangeType(step.Index, indexer.GetIndexParameters()[0].ParameterType, CultureInfo.InvariantCulture);
				value = indexer.GetValue(source, new[] { key });
				return true;
			}
			catch (TargetInvocationException e) when (e.InnerException is KeyNotFoundException || e.InnerException is ArgumentOutOfRangeException)
			{
				return false;
			}
		}

		static PropertyInfo FindIndexer(Type type)
			=> type.GetProperties(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(p => p.GetIndexParameters().Length == 1);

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
