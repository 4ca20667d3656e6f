/*
 * One selectable role row: it holds a Role and a Selected flag that its own command flips, with a
 * change notification raised on every set.
 */
using MvvmCross.Core.ViewModels;

using Inspector.Core.Entities;

namespace Inspector.Core.ViewModels
{
	public sealed class AuditToRoleBindingRowModel : BaseViewModel
	{
		private readonly Role role;
		private bool selected;

		public AuditToRoleBindingRowModel(Role role, bool selected)
		{
			this.role = role;
			this.selected = selected;
			SelectedCommand = new MvxCommand(() => Selected = !Selected);
		}

		public Role Role { get { return role; } }
		public MvxCommand SelectedCommand { get; private set; }
		public bool Selected
		{
			get { return selected; }
			set
			{
				selected = value;
				RaisePropertyChanged(() => Selected);
			}
		}
	}
}
