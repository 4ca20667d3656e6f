// Stand-in for MvvmCross's MvxNotifyPropertyChanged: INotifyPropertyChanged raised on the main thread
// (through the registered IMvxMainThreadDispatcher, when there is one).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;

namespace MvvmCross.Core.ViewModels
{
	public abstract class MvxNotifyPropertyChanged : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// This is fixed at true, unlike MvvmCross, where a view model can turn off raising on the
		/// UI thread.
		/// </summary>
		public bool ShouldAlwaysRaiseInpcOnUserInterfaceThread { get; } = true;

		public void RaisePropertyChanged<T>(Expression<Func<T>> property)
		{
			var body = property.Body is UnaryExpression unary ? unary.Operand : property.Body;
			var member = body as MemberExpression
				?? throw new ArgumentException("Expected a property access, got " + property.Body, nameof(property));
			RaisePropertyChanged(member.Member.Name);
		}

		public void RaisePropertyChanged([CallerMemberName] string whichProperty = "")
		{
			RaisePropertyChanged(new PropertyChangedEventArgs(whichProperty));
		}

		public virtual void RaisePropertyChanged(PropertyChangedEventArgs changedArgs)
		{
			IMvxMainThreadDispatcher dispatcher;
			if (ShouldAlwaysRaiseInpcOnUserInterfaceThread && Mvx.TryResolve(out dispatcher))
				dispatcher.RequestMainThreadAction(() => PropertyChanged?.Invoke(this, changedArgs));
			else
				PropertyChanged?.Invoke(this, changedArgs);
		}
	}
}
