// Stands in for MvvmCross.Binding.Droid's target bindings: MvxAndroidTargetBinding (the base 004's own bindings
// derive from) and the built-in ones for Android views: Text (two-way on editable text), Checked, Visibility and
// the Click command.
using System;
using System.Windows.Input;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Plugins.Visibility;

namespace MvvmCross.Binding.Droid.Target
{
	public abstract class MvxAndroidTargetBinding : MvxConvertingTargetBinding
	{
		protected MvxAndroidTargetBinding(object target) : base(target)
		{
		}
	}

	public class MvxTextViewTextTargetBinding : MvxAndroidTargetBinding
	{
		bool subscribed;

		public MvxTextViewTextTargetBinding(TextView view) : base(view)
		{
		}

		protected TextView TextView => (TextView)Target;

		public override Type TargetType => typeof(string);

		public override MvxBindingMode DefaultMode => Target is EditText ? MvxBindingMode.TwoWay : MvxBindingMode.OneWay;

		protected override void SetValueImpl(object target, object value)
		{
			var text = value == null ? string.Empty : Convert.ToString(value, System.Globalization.CultureInfo.CurrentCulture);
			var view = (TextView)target;
			if (view.Text != text)
				view.Text = text;
		}

		public override void SubscribeToEvents()
		{
			if (subscribed || TextView == null)
				return;
			TextView.AfterTextChanged += OnAfterTextChanged;
			subscribed = true;
		}

		void OnAfterTextChanged(object sender, Android.Text.AfterTextChangedEventArgs e)
		{
			FireValueChanged(TextView?.Text);
		}

		protected override void Dispose(bool isDisposing)
		{
			if (isDisposing && subscribed && TextView != null)
				TextView.AfterTextChanged -= OnAfterTextChanged;
			subscribed = false;
			base.Dispose(isDisposing);
		}
	}

	public class MvxCompoundButtonCheckedTargetBinding : MvxAndroidTargetBinding
	{
		bool subscribed;

		public MvxCompoundButtonCheckedTargetBinding(CompoundButton view) : base(view)
		{
		}

		protected CompoundButton Button => (CompoundButton)Target;

		public override Type TargetType => typeof(bool);

		public override MvxBindingMode DefaultMode => MvxBindingMode.TwoWay;

		protected override void SetValueImpl(object target, object value)
		{
			var isChecked = value is bool b && b;
			if (((CompoundButton)target).Checked != isChecked)
				((CompoundButton)target).Checked = isChecked;
		}

		public override void SubscribeToEvents()
		{
			if (subscribed || Button == null)
				return;
			Button.CheckedChange += OnCheckedChange;
			subscribed = true;
		}

		void OnCheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
		{
			FireValueChanged(e.IsChecked);
		}

		protected override void Dispose(bool isDisposing)
		{
			if (isDisposing && subscribed && Button != null)
				Button.CheckedChange -= OnCheckedChange;
			subscribed = false;
			base.Dispose(isDisposing);
		}
	}

	/// <summary>Visibility from MvxVisibility, ViewStates or bool (true shows; any other non-null value shows).</summary>
	public class MvxViewVisibilityTargetBinding : MvxAndroidTargetBinding
	{
		public MvxViewVisibilityTargetBinding(View view) : base(view)
		{
		}

		public override Type TargetType => typeof(MvxVisibility);

		protected override void SetValueImpl(object target, object value)
		{
			bool visible;
			switch (value)
			{
				case ViewStates states:
					((View)target).Visibility = states;
					return;
				case MvxVisibility mvxVisibility:
					visible = mvxVisibility == MvxVisibility.Visible;
					break;
				case bool flag:
					visible = flag;
					break;
				default:
					visible = value != null;
					break;
			}

			((View)target).Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
		}
	}

	/// <summary>Runs the bound command on Click; the view is enabled only while the command can execute.</summary>
	public class MvxViewClickBinding : MvxAndroidTargetBinding
	{
		ICommand command;

		public MvxViewClickBinding(View view) : base(view)
		{
			view.Click += OnClick;
		}

		public override Type TargetType => typeof(ICommand);

		void OnClick(object sender, EventArgs e)
		{
			if (command != null && command.CanExecute(null))
				command.Execute(null);
		}

		protected override void SetValueImpl(object target, object value)
		{
			if (command != null)
				command.CanExecuteChanged -= OnCanExecuteChanged;
			command = value as ICommand;
			if (command != null)
				command.CanExecuteChanged += OnCanExecuteChanged;
			OnCanExecuteChanged(null, EventArgs.Empty);
		}

		void OnCanExecuteChanged(object sender, EventArgs e)
		{
			if (Target is View view)
				view.Enabled = command != null && command.CanExecute(null);
		}

		protected override void Dispose(bool isDisposing)
		{
			if (isDisposing)
			{
				if (Target is View view)
					view.Click -= OnClick;
				if (command != null)
					command.CanExecuteChanged -= OnCanExecuteChanged;
				command = null;
			}

			base.Dispose(isDisposing);
		}
	}
}
