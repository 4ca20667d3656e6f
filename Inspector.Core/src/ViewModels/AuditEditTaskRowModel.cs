/*
 * Wraps a task template as a deletable row in an audit edit list. The row takes its name from the
 * template and has a delete command that passes the row to the owner's callback. Flags test the
 * current template's task type. Update swaps in a template only when its Id matches.
 */
using System;
using Inspector.Core.Entities;
using JetBrains.Annotations;
using MvvmCross.Core.ViewModels;

namespace Inspector.Core.ViewModels
{
    public class AuditEditTaskRowModel : BaseAuditEditRowModel
    {
        private TaskTemplate template;

        public AuditEditTaskRowModel(TaskTemplate template, Action<AuditEditTaskRowModel> deleteAction)
        {
            this.template = template;
            // The command passes the row itself, so the owner's callback can tell which row to
            // remove.
            this.DeleteCommand = new MvxCommand(() =>
            {
                deleteAction.Invoke(this);
            });

            this.Update(template);
        }

        public TaskTemplate Template
        {
            get { return template; }
        }

        public override MvxCommand DeleteCommand { get; }
    
        public void Update([NotNull] TaskTemplate newTemplate)
        {
            // An Id mismatch throws before any field changes, which keeps the row tied to one
            // template.
            if (newTemplate.Id != this.template.Id)
            {
                throw new InvalidOperationException("Can update only by same TaskTemplate");
            }

            this.template = newTemplate;
            this.Name = newTemplate.Name;
        }

        /// <summary>
        /// These flags read the stored template, so after Update they reflect the new template's
        /// task type.
        /// </summary>
        public bool IsQuestionTaskType
        {
            get { return this.template.TaskType == TaskType.Question; }
        }

        public bool IsTextSingleLineTaskType
        {
            get { return this.template.TaskType == TaskType.TextSingleLine; }
        }

        public bool IsTextMultipleLineTaskType
        {
            get { return this.template.TaskType == TaskType.TextMultipleLine; }
        }

        public bool IsMarkTaskType
        {
            get { return this.template.TaskType == TaskType.Mark; }
        }

        /// <summary>
        /// True for Question and Mark tasks and false for both text types; for example, a
        /// TextSingleLine template gives false.
        /// </summary>
        public bool IsWeightTaskType
        {
            get { return this.IsQuestionTaskType || this.IsMarkTaskType; }
        }
    }
}
