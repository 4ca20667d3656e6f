// Stand-in for MvvmCross's IMvxCommand/MvxCommand/MvxCommand<T>: ICommand over delegates; Execute runs
// only when CanExecute allows it.
using System;
using System.Windows.Input;

namespace MvvmCross.Core.ViewModels
{
	public interface IMvxCommand : ICommand
	{
	}

	public abstract class MvxCommandBase
	{
		/// <summary>
		/// Nothing here raises this event and there is no RaiseCanExecuteChanged, unlike MvvmCross,
		/// where a command can fire it.
		/// </summary>
		public event EventHandler CanExecuteChanged;
	}

	public class MvxCommand : MvxCommandBase, IMvxCommand
	{
		readonly Action execute;
		readonly Func<bool> canExecute;

		public MvxCommand(Action execute, Func<bool> canExecute = null)
		{
			this.execute = execute;
			this.canExecute = canExecute;
		}

		public bool CanExecute(object parameter)
		{
			return canExecute == null || canExecute();
		}

		public void Execute(object parameter)
		{
			if (CanExecute(parameter))
				execute();
		}

		public void Execute()
		{
			Execute(null);
		}
	}

	public class MvxCommand<T> : MvxCommandBase, IMvxCommand
	{
		readonly Action<T> execute;
		readonly Func<T, bool> canExecute;

		public MvxCommand(Action<T> execute, Func<T, bool> canExecute = null)
		{
			this.execute = execute;
			this.canExecute = canExecute;
		}

		public bool CanExecute(object parameter)
		{
			return canExecute == null || canExecute(Cast(parameter));
		}

		public void Execute(object parameter)
		{
			if (CanExecute(parameter))
				execute(Cast(parameter));
		}

		static T Cast(object parameter)
		{
			return parameter == null ? default(T) : (T)parameter;
		}
	}
}
