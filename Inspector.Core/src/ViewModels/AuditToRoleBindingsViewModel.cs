/*
 * Edits which roles are bound to one audit. Init loads the audit's non-deleted bindings and builds
 * one row per non-deleted role, ordered by name; a row starts selected when a binding exists.
 * ViewPaused compares each row with those bindings and saves only what changed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using JetBrains.Annotations;

using Common.Interfaces;

using MvvmCross.Core.ViewModels;

using Inspector.Core.Entities;

namespace Inspector.Core.ViewModels
{
	public sealed class AuditToRoleBindingsViewModel : BaseViewModel
	{
		private readonly IEntityService _entityService;
		private List<AuditToRoleBinding> _existingBindings;
		private Guid _auditId;
		private readonly List<AuditToRoleBindingRowModel> rows = new List<AuditToRoleBindingRowModel>();

		public AuditToRoleBindingsViewModel(IEntityService entityService)
		{
			_entityService = entityService;

			SelectedCommand = new MvxCommand<AuditToRoleBindingRowModel>(RowSelected);
		}

		public List<AuditToRoleBindingRowModel> Rows { get { return rows; } }
		public MvxCommand<AuditToRoleBindingRowModel> SelectedCommand { get; private set; }

		[UsedImplicitly, SuppressMessage("ReSharper", "AccessToForEachVariableInClosure")]
		public void Init(Guid auditId)
		{
			_auditId = auditId;
			// Kept as a list so ViewPaused can match rows against it and append the bindings it
			// creates.
			_existingBindings = _entityService.GetAll<AuditToRoleBinding>(b => !b.Deleted && b.AuditId == auditId);
			foreach (var role in _entityService.GetAll<Role>(r => !r.Deleted).OrderBy(r => r.Name))
			{
				var binding = _existingBindings.FirstOrDefault(b => b.RoleId == role.Id);
				rows.Add(new AuditToRoleBindingRowModel(role, binding != null));
			}
		}

		private void RowSelected(AuditToRoleBindingRowModel auditToRoleBindingRowModel)
		{
			if (auditToRoleBindingRowModel == null)
				return;

			// Flips the same flag that the row's own SelectedCommand flips.
			auditToRoleBindingRowModel.Selected = !auditToRoleBindingRowModel.Selected;
		}

		public override void ViewPaused()
		{
			base.ViewPaused();

			foreach (var row in rows)
			{
				var binding = _existingBindings.FirstOrDefault(b => b.RoleId == row.Role.Id);
				if (binding == null)
				{
					if (row.Selected)
					{
						var newBinding = new AuditToRoleBinding { AuditId = _auditId, RoleId = row.Role.Id };
						// Added to the list so that a later pause finds this binding and does not
						// create a second one for the same role.
						_existingBindings.Add(newBinding);
						_entityService.Save(newBinding);
					}
				}
				else
				{
					// Equal values mean the row disagrees with the stored binding. A selected row
					// whose binding is deleted restores it, and an unselected row with a live
					// binding is soft-deleted through the Deleted flag.
					if (row.Selected == binding.Deleted)
					{
						binding.Deleted = !binding.Deleted;
						_entityService.Save(binding);
					}
				}
			}
		}
	}
}
