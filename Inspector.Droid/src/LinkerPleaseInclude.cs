/*
 * Holds static references to Android widget and .NET members that MvvmCross bindings reach only by
 * name through reflection, so the Xamarin linker sees them used and keeps them. Each method
 * touches, in an event handler or a plain assignment, the events, property accessors or
 * constructors one kind of binding needs. The handler bodies only have to reference those members.
 */
using Android.App;
using Android.Text;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Platform.IoC;
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Input;
using Switch = Android.Widget.Switch;
using Activity = Android.App.Activity;

namespace Inspector.Droid
{
    public class LinkerPleaseInclude
    {
        public void Include(Button button)
        {
            // Keeps Click and both Text accessors that button bindings use.
            button.Click += delegate { button.Text = button.Text ?? ""; };
        }

        public void Include(CheckBox checkBox)
        {
            // Keeps CheckedChange and both Checked accessors used by two-way check box binding.
            checkBox.CheckedChange += delegate (object sender, CompoundButton.CheckedChangeEventArgs args) { checkBox.Checked = !checkBox.Checked; };
        }

        public void Include(Switch @switch)
        {
            @switch.CheckedChange += delegate (object sender, CompoundButton.CheckedChangeEventArgs args) { @switch.Checked = !@switch.Checked; };
        }

        public void Include(View view)
        {
            // Plain views keep Click and both ContentDescription accessors.
            view.Click += delegate { view.ContentDescription = view.ContentDescription ?? ""; };
        }

        public void Include(TextView text)
        {
            // Text bindings reach TextChanged, Text and Hint; Hint is read and written outside the
            // handler, so both of its accessors stay.
            text.TextChanged += delegate (object sender, TextChangedEventArgs args) { text.Text = text.Text ?? ""; };
            text.Hint = text.Hint ?? "";
        }

        public void Include(CheckedTextView text)
        {
            text.TextChanged += delegate (object sender, TextChangedEventArgs args) { text.Text = text.Text ?? ""; };
            text.Hint = text.Hint ?? "";
        }

        public void Include(EditText text)
        {
            text.TextChanged += delegate (object sender, TextChangedEventArgs args) { text.Text = text.Text ?? ""; };
            // EditText additionally keeps AfterTextChanged, beyond what the TextView members give.
            text.AfterTextChanged += delegate (object sender, AfterTextChangedEventArgs args) { text.Text = text.Text ?? ""; };
            text.Hint = text.Hint ?? "";
        }

        public void Include(CompoundButton cb)
        {
            cb.CheckedChange += delegate (object sender, CompoundButton.CheckedChangeEventArgs args) { cb.Checked = !cb.Checked; };
        }

        public void Include(SeekBar sb)
        {
            // Keeps ProgressChanged and both Progress accessors for seek bar bindings.
            sb.ProgressChanged += delegate (object sender, SeekBar.ProgressChangedEventArgs args) { sb.Progress = sb.Progress + 1; };
        }

        public void Include(Activity act)
        {
            // Activity title bindings rely on the Title accessors.
            act.Title = act.Title ?? "";
        }

        public void Include(INotifyCollectionChanged changed)
        {
            changed.CollectionChanged += delegate (object s, NotifyCollectionChangedEventArgs e)
            {
                // The formatted string is discarded; building it reads every property of the
                // collection change arguments so none of their getters is stripped.
                string.Format("{0}{1}{2}{3}{4}", e.Action, e.NewItems, e.NewStartingIndex, e.OldItems, e.OldStartingIndex);
            };
        }

        public void Include(ICommand command)
        {
            // References CanExecuteChanged, CanExecute and Execute, the command members that
            // command bindings call.
            command.CanExecuteChanged += delegate (object s, EventArgs e)
            {
                if (command.CanExecute(null))
                    command.Execute(null);
            };
        }

        public void Include(MvxPropertyInjector injector)
        {
            // Assigning to the parameter serves only to reference the parameterless constructor.
            injector = new MvxPropertyInjector();
        }

        public void Include(INotifyPropertyChanged changed)
        {
            changed.PropertyChanged += delegate (object sender, PropertyChangedEventArgs e)
            {
                // Reading PropertyName keeps its getter; the local itself is never used.
                var test = e.PropertyName;
            };
        }

        public void Include(MvxTaskBasedBindingContext context)
        {
            // Keeps Dispose and the parameterless constructor of the task-based binding context.
            context.Dispose();
            new MvxTaskBasedBindingContext().Dispose();
        }

    }
}
