/*
 * Base for editable audit rows: a Name that raises change notifications on every set, and a
 * DeleteCommand that each subclass supplies.
 */
using MvvmCross.Core.ViewModels;
using System.Linq.Expressions;

namespace Inspector.Core.ViewModels
{
	public abstract class BaseAuditEditRowModel : BaseViewModel
	{
		private string name;

		public abstract MvxCommand DeleteCommand { get; }

		public string Name
		{
			get { return name; }
			set
			{
				name = value;
				RaisePropertyChanged(() => Name);
			}
		}
	}
}
