/*
 * Row model for a task template in a list. It shows the template's name and a one-based position,
 * exposes flags for the task type, and offers a delete command. The command hands the row to a
 * callback supplied by the owner, who does the actual removal.
 */
using System;
using JetBrains.Annotations;
using MvvmCross.Core.ViewModels;
using Inspector.Core.Entities;

namespace Inspector.Core.ViewModels
{
    public class TaskTemplateRowModel : BaseViewModel
    {
        private TaskTemplate template;
        private int order;
        private string name;

        public TaskTemplateRowModel([NotNull] TaskTemplate template, Action<TaskTemplateRowModel> deleteAction)
        {
            this.template = template;
            // The lambda captures this row, so the callback knows which row to remove.
            DeleteCommand = new MvxCommand(() => deleteAction(this));
            // Update is called with the constructor's own template, so its id check always passes
            // here.
            Update(template);
        }

        public TaskTemplate Template { get { return template; } }

        public MvxCommand DeleteCommand { get; }

        public int Order
        {
            get { return order; }
            protected set
            {
                order = value;
                RaisePropertyChanged(() => Order);
            }
        }
        public string Name
        {
            get { return name; }
            protected set
            {
                name = value;
                RaisePropertyChanged(() => Name);
            }
        }

        public void Update([NotNull] TaskTemplate newTemplate)
        {
            // Only a newer copy of the same template, with an equal Id, may replace it. Any other
            // template throws.
            if (newTemplate.Id != template.Id) {
                throw new InvalidOperationException("Can update only by same TaskTemplate");
            }
            template = newTemplate;
            // Template order is shown one-based: a stored Order of 0 displays as 1.
            Order = newTemplate.Order + 1;
            Name = newTemplate.Name;
        }

        public bool IsQuestionTaskType { get { return template.TaskType == TaskType.Question; } }
        public bool IsTextSingleLineTaskType { get { return template.TaskType == TaskType.TextSingleLine; } }
        public bool IsTextMultipleLineTaskType { get { return template.TaskType == TaskType.TextMultipleLine; } }
        public bool IsMarkTaskType { get { return template.TaskType == TaskType.Mark; } }
        public bool IsWeightTaskType { get { return IsQuestionTaskType || IsMarkTaskType; } }
    }

}
