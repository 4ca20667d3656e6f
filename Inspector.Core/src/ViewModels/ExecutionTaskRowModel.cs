/*
 * Builds one bindable list row for an execution task. The constructor keeps the entity service,
 * wraps the edit callback in a command and calls Update. Update copies the task's fields into
 * change-notifying properties, looks up the assignee's name and derives the overdue flag. It also
 * gets the status label and colour from ExecutionTaskStatusConverter. Update can be called again
 * with a newer task and the current time, and only the values that changed raise notifications.
 */
using System;
using Common.Collections;
using Common.Extentions;
using Common.Interfaces;
using Inspector.Core.Entities;
using Inspector.Core.Interfaces;
using MvvmCross.Core.ViewModels;

namespace Inspector.Core.ViewModels
{
    public sealed class ExecutionTaskRowModel : MvxViewModel, IExecutionScheduledTaskRowModel
    {
        /// <summary>
        /// Used only by Update, to load the Employee whose name fills AssigneeName.
        /// </summary>
        private readonly IEntityService _entityService;
        private string _description;
        private ExecutionTaskStatus _executionTaskStatus;
        private DateTime _dueDate;
        private bool _isOverdue;
        private string _assigneeName;
        /// <summary>
        /// Holds the task from the previous Update call and is null during the first one, so the
        /// first call looks up the assignee whenever the task has an AssigneeId.
        /// </summary>
        private ExecutionTask _executionTask;
        private string _executionTaskStatusInStringView;
        private string _statusColor;
        private string _topDateInStringView;

        public ExecutionTaskRowModel(IEntityService entityService, ExecutionTask executionTask, DateTime now, Action<ExecutionTaskRowModel> editAction)
        {
            _entityService = entityService;
            // The lambda passes this row to the callback, so the caller knows which row asked to
            // be edited.
            ShowExecutionTaskEditCommand = new MvxCommand(() => editAction(this));
            // Must run after _entityService is assigned, because Update may call it.
            Update(executionTask, now);
        }

        public ExecutionTask ExecutionTask => _executionTask;
        /// <summary>
        /// These interface members return fixed values for this row type, and Update never changes
        /// them.
        /// </summary>
        public bool BottomDateVisible => false;
        public bool AssigneeNotEmpty => true;
        public bool AssigneesNotEmpty => false;
        public bool AvailableNow => true;

        public ITaskWithDeadline Task => _executionTask;

        public MvxCommand ShowExecutionTaskEditCommand { get; }

        public string Description
        {
            get { return _description; }
            private set
            {
                // Equal values are ignored so that calling Update again with an unchanged task
                // raises no PropertyChanged events for the fields that stayed the same.
                if (_description == value)
                {
                    return;
                }

                _description = value;
                RaisePropertyChanged(() => Description);
            }
        }

        public string TopDateInStringView
        {
            get { return _topDateInStringView; }
            private set
            {
                if (_topDateInStringView == value)
                {
                    return;
                }

                _topDateInStringView = value;
                RaisePropertyChanged(() => TopDateInStringView);
            }
        }

        public string BottomDateInStringView => null;

        public ExecutionTaskStatus ExecutionTaskStatus
        {
            get
            {
                return _executionTaskStatus;
            }
            private set
            {
                if (_executionTaskStatus == value)
                {
                    return;
                }

                _executionTaskStatus = value;
                RaisePropertyChanged(() => ExecutionTaskStatus);
            }
        }

        public string TaskStatusInStringView
        {
            get
            {
                return _executionTaskStatusInStringView;
            }
            // Unlike the other setters this one is public, but Update overwrites it from
            // ExecutionTaskStatus on every call.
            set
            {
                if (_executionTaskStatusInStringView == value)
                {
                    return;
                }

                _executionTaskStatusInStringView = value;
                RaisePropertyChanged(() => TaskStatusInStringView);
            }
        }

        public string StatusColor
        {
            get
            {
                return _statusColor;
            }
            private set
            {
                if (_statusColor == value)
                {
                    return;
                }

                _statusColor = value;
                RaisePropertyChanged(() => StatusColor);
            }
        }

        public DateTime DueDate
        {
            get
            {
                return _dueDate;
            }
            private set
            {
                if (_dueDate == value)
                {
                    return;
                }

                _dueDate = value;
                RaisePropertyChanged(() => DueDate);
            }
        }

        public bool IsOverdue
        {
            get
            {
                return _isOverdue;
            }
            private set
            {
                if (_isOverdue == value)
                {
                    return;
                }

                _isOverdue = value;
                RaisePropertyChanged(() => IsOverdue);
            }
        }

        public string AssigneeName
        {
            get
            {
                return _assigneeName;
            }
            private set
            {
                if (_assigneeName == value)
                {
                    return;
                }

                _assigneeName = value;
                RaisePropertyChanged(() => AssigneeName);
            }
        }

        public void Update(ExecutionTask updatedExecutionTask, DateTime now)
        {
            Description = updatedExecutionTask.Description;
            ExecutionTaskStatus = updatedExecutionTask.Status;
            DueDate = updatedExecutionTask.DueDate;
            // The due date is shown without its year, formatted with Resources.Culture and placed
            // into the AvailableDateToStringView pattern.
            TopDateInStringView = string.Format(Resources.AvailableDateToStringView, updatedExecutionTask.DueDate.ToDateWithoutYear(Resources.Culture));
            // The employee is fetched only when the new id is set and differs from the previous
            // task's id. For example, a first call with id 5 compares null to 5 and loads the
            // name, while a second call with id 5 skips the lookup. If the id becomes null, the
            // old name stays.
            if (updatedExecutionTask.AssigneeId != null && _executionTask?.AssigneeId != updatedExecutionTask.AssigneeId)
            {
                AssigneeName = _entityService.Get<Employee>(updatedExecutionTask.AssigneeId.Value).Name;
            }

            // A task is overdue only if its due date is strictly before now and it is still
            // waiting or in progress. A Done task due yesterday gives false.
            IsOverdue = DueDate < now && updatedExecutionTask.Status.In(
                    ExecutionTaskStatus.WaitForExecution, ExecutionTaskStatus.InProgress);
            // Both values come from the status set just above. Any status outside the converter's
            // four cases throws here, after the earlier properties have already changed.
            TaskStatusInStringView = ExecutionTaskStatusConverter.ConvertToString(ExecutionTaskStatus);
            StatusColor = ExecutionTaskStatusConverter.ConvertToColor(ExecutionTaskStatus);

            // This is assigned last so the assignee comparison above still sees the previous task.
            _executionTask = updatedExecutionTask;
        }
    }

    /// <summary>
    /// Maps each of the four ExecutionTaskStatus values to a localized label and a hex colour
    /// string. Any other value throws ArgumentOutOfRangeException.
    /// </summary>
    static class ExecutionTaskStatusConverter
    {
        public static string ConvertToString(ExecutionTaskStatus status)
        {
            switch (status)
            {
                case ExecutionTaskStatus.WaitForExecution:
                    return Resources.WaitForExecution;
                case ExecutionTaskStatus.InProgress:
                    return Resources.InProgress;
                case ExecutionTaskStatus.Done:
                    return Resources.Done;
                case ExecutionTaskStatus.NonExecutable:
                    return Resources.NonExecutable;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public static string ConvertToColor(ExecutionTaskStatus status)
        {
            switch (status)
            {
                case ExecutionTaskStatus.WaitForExecution:
                    return "#698CC8";
                case ExecutionTaskStatus.InProgress:
                    return "#5fb6e6";
                case ExecutionTaskStatus.Done:
                    return "#009900";
                case ExecutionTaskStatus.NonExecutable:
                    return "#474a4f";
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
