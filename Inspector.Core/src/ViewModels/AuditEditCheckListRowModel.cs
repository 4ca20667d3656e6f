/*
 * Wraps a checklist template as a deletable row in an audit edit list. The row takes its name from
 * the template and has a delete command that passes the row to the owner's callback. Update
 * accepts a refreshed template only when its Id matches, so the row stays bound to one template.
 */
using System;
using Inspector.Core.Entities;
using JetBrains.Annotations;
using MvvmCross.Core.ViewModels;

namespace Inspector.Core.ViewModels
{
    public class AuditEditCheckListRowModel : BaseAuditEditRowModel
    {
        private CheckListTemplate template;

        public AuditEditCheckListRowModel([NotNull] CheckListTemplate template, [NotNull] Action<AuditEditCheckListRowModel> deleteAction)
        {
            if (template == null)
            {
                throw new ArgumentNullException("template");
            }

            this.template = template;
            this.DeleteCommand = new MvxCommand(() =>
            {
                deleteAction.Invoke(this);
            });

            // Reuses Update to copy the name; the Id check passes because the template is compared
            // with itself.
            this.Update(template);
        }

        public override MvxCommand DeleteCommand { get; }

        public CheckListTemplate Template
        {
            get { return template; }
        }

        public void Update([NotNull] CheckListTemplate newTemplate)
        {
            // Any other Id throws before either field changes, so a rejected update leaves the row
            // as it was.
            if (newTemplate.Id != template.Id)
            {
                throw new InvalidOperationException("Can update only by same CheckListTemplate");
            }

            this.template = newTemplate;
            this.Name = newTemplate.Name;
        }
    }
}
