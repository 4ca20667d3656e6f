// Stands in for MvvmCross.Binding's target bindings (IMvxTargetBinding, MvxTargetBinding, MvxConvertingTargetBinding):
// the view side of one binding, setting a view member and reporting the user's edits back.
using System;

namespace MvvmCross.Binding.Bindings.Target
{
	public class MvxTargetChangedEventArgs : EventArgs
	{
		public MvxTargetChangedEventArgs(object value)
		{
			Value = value;
		}

		public object Value { get; }
	}

	public interface IMvxTargetBinding : IDisposable
	{
		Type TargetType { get; }
		MvxBindingMode DefaultMode { get; }
		void SetValue(object value);
		void SubscribeToEvents();
		event EventHandler<MvxTargetChangedEventArgs> ValueChanged;
	}

	public abstract class MvxTargetBinding : IMvxTargetBinding
	{
		protected MvxTargetBinding(object target)
		{
			Target = target;
		}

		protected object Target { get; private set; }

		public abstract Type TargetType { get; }

		public virtual MvxBindingMode DefaultMode => MvxBindingMode.OneWay;

		public abstract void SetValue(object value);

		public virtual void SubscribeToEvents()
		{
		}

		public event EventHandler<MvxTargetChangedEventArgs> ValueChanged;

		protected virtual void FireValueChanged(object newValue)
		{
			ValueChanged?.Invoke(this, new MvxTargetChangedEventArgs(newValue));
		}

		public void Dispose()
		{
			Dispose(true);
			Target = null;
		}

		protected virtual void Dispose(bool isDisposing)
		{
		}
	}

	/// <summary>A target binding that sets the value through SetValueImpl, ignoring its own echo while it does.</summary>
	public abstract class MvxConvertingTargetBinding : MvxTargetBinding
	{
		bool isUpdatingTarget;

		protected MvxConvertingTargetBinding(object target) : base(target)
		{
		}

		public override void SetValue(object value)
		{
			var target = Target;
			if (target == null)
				return;

			isUpdatingTarget = true;
			try
			{
				SetValueImpl(target, value);
			}
			finally
			{
				isUpdatingTarget = false;
			}
		}

		protected abstract void SetValueImpl(object target, object value);

		protected override void FireValueChanged(object newValue)
		{
			if (!isUpdatingTarget)
				base.FireValueChanged(newValue);
		}
	}
}
