// Stands in for MvvmCross.Binding's target binding factory registry: named bindings registered per view type
// (searched up the view's base types), else a binding on the view's public property of that name (two-way when
// the view raises a "<Name>Changed" event).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using MvvmCross.Binding.Bindings.Target;

namespace MvvmCross.Binding.Bindings.Target.Construction
{
	public interface IMvxTargetBindingFactoryRegistry
	{
		void RegisterCustomBindingFactory<TTarget>(string targetName, Func<TTarget, IMvxTargetBinding> creator) where TTarget : class;
		bool TryCreateBinding(object target, string targetName, out IMvxTargetBinding binding);
	}

	public class MvxTargetBindingFactoryRegistry : IMvxTargetBindingFactoryRegistry
	{
		readonly Dictionary<string, List<KeyValuePair<Type, Func<object, IMvxTargetBinding>>>> factories =
			new Dictionary<string, List<KeyValuePair<Type, Func<object, IMvxTargetBinding>>>>();

		public void RegisterCustomBindingFactory<TTarget>(string targetName, Func<TTarget, IMvxTargetBinding> creator) where TTarget : class
		{
			if (!factories.TryGetValue(targetName, out var list))
				factories[targetName] = list = new List<KeyValuePair<Type, Func<object, IMvxTargetBinding>>>();
			list.RemoveAll(p => p.Key == typeof(TTarget));
			list.Add(new KeyValuePair<Type, Func<object, IMvxTargetBinding>>(typeof(TTarget), t => creator((TTarget)t)));
		}

		public bool TryCreateBinding(object target, string targetName, out IMvxTargetBinding binding)
		{
			binding = null;
			if (target == null)
				return false;

			if (factories.TryGetValue(targetName, out var list))
			{
				// The registration for the nearest base type of the target wins.
				Func<object, IMvxTargetBinding> best = null;
				var bestDepth = int.MaxValue;
				foreach (var pair in list)
				{
					var depth = Distance(target.GetType(), pair.Key);
					if (depth < bestDepth)
					{
						bestDepth = depth;
						best = pair.Value;
					}
				}

				if (best != null)
				{
					binding = best(target);
					return binding != null;
				}
			}

			var property = MvxPropertyInfoTargetBinding.FindProperty(target.GetType(), targetName);
			if (property != null && property.GetIndexParameters().Length == 0 && property.CanWrite)
			{
				binding = new MvxPropertyInfoTargetBinding(target, property);
				return true;
			}

			return false;
		}

		static int Distance(Type type, Type registered)
		{
			if (!registered.IsAssignableFrom(type))
				return int.MaxValue;
			if (registered.IsInterface)
				return 1000;
			var depth = 0;
			for (var t = type; t != null && t != registered; t = t.BaseType)
				depth++;
			return depth;
		}
	}

	/// <summary>Binds a public property of the target; two-way when the target has a "&lt;Property&gt;Changed" event.</summary>
	public class MvxPropertyInfoTargetBinding : MvxConvertingTargetBinding
	{
		readonly PropertyInfo property;
		readonly EventInfo changedEvent;
		Delegate changedHandler;

		public MvxPropertyInfoTargetBinding(object target, PropertyInfo property) : base(target)
		{
			this.property = property;
			changedEvent = target.GetType().GetEvent(property.Name + "Changed", BindingFlags.Public | BindingFlags.Instance);
		}

		/// <summary>The most derived public instance property of that name (a 'new' property hides its base's).</summary>
		public static PropertyInfo FindProperty(Type type, string name)
		{
			for (var t = type; t != null; t = t.BaseType)
			{
				var found = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
				if (found != null)
					return found;
			}

			return null;
		}

		public override Type TargetType => property.PropertyType;

		public override MvxBindingMode DefaultMode => changedEvent != null && property.CanRead ? MvxBindingMode.TwoWay : MvxBindingMode.OneWay;

		protected override void SetValueImpl(object target, object value)
		{
			if (!MvxValueCoercion.TryCoerce(value, property.PropertyType, out var coerced))
				return;
			if (property.CanRead && Equals(property.GetValue(target), coerced))
				return;
			property.SetValue(target, coerced);
		}

		public override void SubscribeToEvents()
		{
			if (changedEvent == null || !property.CanRead || changedHandler != null)
				return;
			changedHandler = MvxEventHandlers.Create(changedEvent.EventHandlerType, () => FireValueChanged(property.GetValue(Target)));
			if (changedHandler != null)
				changedEvent.AddEventHandler(Target, changedHandler);
		}

		protected override void Dispose(bool isDisposing)
		{
			if (isDisposing && changedHandler != null && Target != null)
				changedEvent.RemoveEventHandler(Target, changedHandler);
			changedHandler = null;
			base.Dispose(isDisposing);
		}
	}

	/// <summary>Builds a handler for an event of any (sender, args) or parameterless delegate type that calls an action.</summary>
	public static class MvxEventHandlers
	{
		public static Delegate Create(Type delegateType, Action action)
		{
			var invoke = delegateType.GetMethod("Invoke");
			if (invoke == null || invoke.ReturnType != typeof(void))
				return null;
			var parameters = invoke.GetParameters().Select(p => System.Linq.Expressions.Expression.Parameter(p.ParameterType, p.Name)).ToArray();
			var body = System.Linq.Expressions.Expression.Invoke(System.Linq.Expressions.Expression.Constant(action));
			return System.Linq.Expressions.Expression.Lambda(delegateType, body, parameters).Compile();
		}
	}

	/// <summary>Turns a bound value into the type a member expects (numbers, text, enums, nullable).</summary>
	public static class MvxValueCoercion
	{
		public static bool TryCoerce(object value, Type type, out object result)
		{
			result = value;
			if (type == typeof(object))
				return true;
			var underlying = Nullable.GetUnderlyingType(type);
			if (value == null)
			{
				result = null;
				return !type.IsValueType || underlying != null;
			}

			if (type.IsInstanceOfType(value))
				return true;
			var wanted = underlying ?? type;
			try
			{
				if (wanted == typeof(string))
				{
					result = Convert.ToString(value, CultureInfo.CurrentCulture);
					return true;
				}

				if (wanted.IsEnum)
				{
					result = value is string text ? Enum.Parse(wanted, text, true) : Enum.ToObject(wanted, value);
					return true;
				}

				if (value is string s && string.IsNullOrWhiteSpace(s) && wanted.IsValueType)
				{
					result = underlying != null ? null : Activator.CreateInstance(wanted);
					return true;
				}

				if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(wanted))
				{
					result = Convert.ChangeType(value, wanted, CultureInfo.CurrentCulture);
					return true;
				}
			}
			catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException || e is ArgumentException)
			{
			}

			result = null;
			return false;
		}
	}
}
