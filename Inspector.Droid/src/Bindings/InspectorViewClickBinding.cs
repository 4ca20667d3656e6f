/*
 * Binds an Android view's click to an ICommand. A click runs the command only when the command can
 * execute and at least 750 ms have passed since the last run. The view's Enabled state follows
 * CanExecute. The click subscription lasts as long as the binding, while the CanExecuteChanged
 * subscription is replaced each time a new command value arrives.
 */
using System;
using System.Windows.Input;
using Android.OS;
using Android.Views;
using MvvmCross.Binding;
using MvvmCross.Binding.Droid.Target;
using MvvmCross.Platform.WeakSubscription;

namespace Inspector.Droid.Bindings
{
    public class InspectorViewClickBinding : MvxAndroidTargetBinding
    {
        private ICommand _command;
        private IDisposable _clickSubscription;
        private IDisposable _canExecuteSubscription;
        private long lastClickTime;
        /// <summary>
        /// Kept in a field so the handler lives as long as the binding, since the weak subscription
        /// would not keep it alive on its own.
        /// </summary>
        private readonly EventHandler<EventArgs> _canExecuteEventHandler;

        protected View View => (View)Target;

        public InspectorViewClickBinding(View view) : base(view)
        {
            _canExecuteEventHandler = OnCanExecuteChanged;

            _clickSubscription = view.WeakSubscribe(nameof(View.Click), ViewOnClick);
        }

        private void ViewOnClick(object sender, EventArgs args)
        {
            if (_command == null || !_command.CanExecute(null))
            {
                return;
            }

            // Example: after a run at 1000 ms, a tap at 1500 is dropped (500 < 750) and a tap at
            // 1800 runs, because dropped taps do not move lastClickTime.
            if (SystemClock.ElapsedRealtime() - this.lastClickTime < 750)
            {
                return;
            }

            this.lastClickTime = SystemClock.ElapsedRealtime();
            _command.Execute(null);
        }

        protected override void SetValueImpl(object target, object value)
        {
            // The old command's subscription is dropped first, so its CanExecuteChanged no longer
            // refreshes this view.
            _canExecuteSubscription?.Dispose();
            _canExecuteSubscription = null;

            // Any value that is not an ICommand, null included, leaves no command and disables the
            // view.
            _command = value as ICommand;

            if (_command != null)
            {
                _canExecuteSubscription = _command.WeakSubscribe(_canExecuteEventHandler);
            }

            RefreshEnabledState();
        }

        private void RefreshEnabledState()
        {
            var view = View;

            if (view == null)
            {
                return;
            }

            var enabled = false;

            if (_command != null)
            {
                enabled = _command.CanExecute(null);
            }

            view.Enabled = enabled;
        }

        private void OnCanExecuteChanged(object sender, EventArgs e)
        {
            RefreshEnabledState();
        }

        public override MvxBindingMode DefaultMode => MvxBindingMode.OneWay;

        public override Type TargetType => typeof(ICommand);

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                _clickSubscription?.Dispose();
                _clickSubscription = null;

                _canExecuteSubscription?.Dispose();
                _canExecuteSubscription = null;
            }

            base.Dispose(isDisposing);
        }
    }
}
