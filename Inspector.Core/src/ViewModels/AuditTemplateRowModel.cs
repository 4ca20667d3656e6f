/*
 * Wraps one AuditTemplate as a bindable list row. It copies the template's Name and Description
 * into properties that raise change notifications. Its three commands hand the row itself to
 * callbacks supplied by the owner, which decides how to start, delete or edit the audit.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using NotNullAttribute = JetBrains.Annotations.NotNullAttribute;

using JetBrains.Annotations;

using MvvmCross.Core.ViewModels;

using Inspector.Core.Entities;

namespace Inspector.Core.ViewModels
{
	public sealed class AuditTemplateRowModel : MvxViewModel
	{
		private string _name;
		private string _description;
		private AuditTemplate _auditTemplate;

		public AuditTemplateRowModel([NotNull]AuditTemplate auditTemplate,
		                            Action<AuditTemplateRowModel> startAudit,
		                            Action<AuditTemplateRowModel> deleteAudit,
		                            Action<AuditTemplateRowModel> editAudit)
		{
			// Must be set before the Update call below, because Update's Id check compares against
			// this field; here the template is compared with itself.
			_auditTemplate = auditTemplate;
			StartAuditCommand = new MvxCommand(() => startAudit(this));
			DeleteAuditCommand = new MvxCommand(() => deleteAudit(this));
			EditAuditCommand = new MvxCommand(() => editAudit(this));
			Update(auditTemplate);
		}

		public AuditTemplate AuditTemplate { get { return _auditTemplate; } }

		public string Name
		{
			get { return _name; }
			private set
			{
				_name = value;
				RaisePropertyChanged(() => Name);
			}
		}

		public string Description
		{
			get { return _description; }
			private set
			{
				_description = value;
				RaisePropertyChanged(() => Description);
			}
		}

		public MvxCommand StartAuditCommand { get; private set; }
		public MvxCommand DeleteAuditCommand { get; private set; }
		public MvxCommand EditAuditCommand { get; private set; }

		/// <summary>
		/// Rejects a template with a different Id, so a row keeps tracking one template, then
		/// raises change notifications for Name and Description.
		/// </summary>
		public void Update([NotNull]AuditTemplate template)
		{
			if (_auditTemplate.Id != template.Id)
				throw new InvalidOperationException("Can update audit template by same audit.");
			_auditTemplate = template;
			Name = template.Name;
			Description = template.Description;
		}
	}
}
