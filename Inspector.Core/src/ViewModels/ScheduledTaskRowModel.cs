/*
 * Row model for one scheduled task in a list, turning the task and a current time into display
 * text, dates, flags, status and color. The constructor keeps the entity service and makes the row
 * command pass the row itself to the given click action. It then calls Update, which can be called
 * again later with a newer task, time and assignee list. Update writes everything through setters
 * that skip equal values, so only properties that really change raise PropertyChanged. It stores
 * the task only at its end, because the assignee lookup compares against the previously stored
 * task.
 */
namespace Inspector.Core.ViewModels
{
    using System;
    using System.Collections.Generic;
    using Common;
    using Common.Collections;
    using Common.Extentions;
    using Common.Interfaces;
    using Entities;
    using Interfaces;
    using MvvmCross.Core.ViewModels;

    public sealed class ScheduledTaskRowModel : MvxViewModel, IExecutionScheduledTaskRowModel
    {
        /// <summary>
        /// Used only to load the assigned Employee when the assignee id is new or has changed.
        /// </summary>
        private readonly IEntityService _entityService;

        private string _name;
        private ScheduledTaskStatus _scheduledTaskStatus;
        private DateTime _startDate;
        private DateTime _dueDate;
        private bool _isOverdue;
        private string _assigneeName;
        private string _assignees;
        /// <summary>
        /// Null until the first Update completes. Between calls it holds the last task passed in,
        /// which ScheduledTask and Task both return.
        /// </summary>
        private ScheduledTask _scheduledTask;
        private string _scheduledTaskStatusInStringView;
        private string _statusColor;
        private string _topDateInStringView;
        private string _bottomDateInStringView;
        private bool _bottomDateVisible;
        private bool _assigneeNotEmpty;
        private bool _assigneesNotEmpty;
        private bool _availableNow;

        public ScheduledTaskRowModel(IEntityService entityService,
                                     ScheduledTask scheduledTask,
                                     DateTime now,
                                     Action<ScheduledTaskRowModel> clickAction,
                                     List<string> employeesNames)
        {
            _entityService = entityService;
            // The lambda captures this row, so the action always receives the row that raised the
            // command; a null clickAction fails only when the command runs.
            ShowExecutionTaskEditCommand = new MvxCommand(() => { clickAction(this); });
            Update(scheduledTask, now, employeesNames);
        }

        
        /// <summary>
        /// Unlike the other display properties this setter is public, so outside code can replace
        /// the text until the next Update sets it again.
        /// </summary>
        public string TaskStatusInStringView
        {
            get { return _scheduledTaskStatusInStringView; }
            set
            {
                if (_scheduledTaskStatusInStringView == value)
                {
                    return;
                }

                _scheduledTaskStatusInStringView = value;
                RaisePropertyChanged(() => TaskStatusInStringView);
            }
        }

        public string StatusColor
        {
            get { return _statusColor; }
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

        public DateTime StartDate
        {
            get { return _startDate; }
            private set
            {
                if (_startDate == value)
                {
                    return;
                }

                _startDate = value;
                RaisePropertyChanged(() => StartDate);
            }
        }

        public DateTime DueDate
        {
            get { return _dueDate; }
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
            get { return _isOverdue; }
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
            get { return _assigneeName; }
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

        public string Assignees
        {
            get { return _assignees; }
            private set
            {
                if (_assignees == value)
                {
                    return;
                }

                _assignees = value;
                RaisePropertyChanged(() => Assignees);
            }
        }

        /// <summary>
        /// Description is backed by the task's Name, which Update copies on every call.
        /// </summary>
        public string Description
        {
            get { return _name; }
            private set
            {
                if (_name == value)
                {
                    return;
                }

                _name = value;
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

        public string BottomDateInStringView
        {
            get { return _bottomDateInStringView; }
            private set
            {
                if (_bottomDateInStringView == value)
                {
                    return;
                }

                _bottomDateInStringView = value;
                RaisePropertyChanged(() => BottomDateInStringView);
            }
        }

        public bool BottomDateVisible
        {
            get { return _bottomDateVisible; }
            private set
            {
                if (_bottomDateVisible == value)
                {
                    return;
                }

                _bottomDateVisible = value;
                RaisePropertyChanged(() => BottomDateVisible);
            }
        }

        public bool AssigneeNotEmpty
        {
            get { return _assigneeNotEmpty; }
            private set
            {
                if (_assigneeNotEmpty == value)
                {
                    return;
                }

                _assigneeNotEmpty = value;
                RaisePropertyChanged(() => AssigneeNotEmpty);
            }
        }

        public bool AssigneesNotEmpty
        {
            get { return _assigneesNotEmpty; }
            private set
            {
                if (_assigneesNotEmpty == value)
                {
                    return;
                }

                _assigneesNotEmpty = value;
                RaisePropertyChanged(() => AssigneesNotEmpty);
            }
        }

        public bool AvailableNow
        {
            get { return _availableNow; }
            private set
            {
                if (_availableNow == value)
                {
                    return;
                }

                _availableNow = value;
                RaisePropertyChanged(() => AvailableNow);
            }
        }
        
        /// <summary>
        /// The displayed status, which Update may replace with Missed or Unavailable, so it can
        /// differ from the task's own status.
        /// </summary>
        public ScheduledTaskStatus ScheduledTaskStatus
        {
            get { return _scheduledTaskStatus; }
            private set
            {
                if (_scheduledTaskStatus == value)
                {
                    return;
                }

                _scheduledTaskStatus = value;
                RaisePropertyChanged(() => ScheduledTaskStatus);
            }
        }

        public ScheduledTask ScheduledTask
        {
            get { return _scheduledTask; }
        }

        /// <summary>
        /// Same object as ScheduledTask, exposed through the ITaskWithDeadline interface.
        /// </summary>
        public ITaskWithDeadline Task
        {
            get { return _scheduledTask; }
        }

        public MvxCommand ShowExecutionTaskEditCommand { get; }


        /// <summary>
        /// Order matters. The dates are set first because IsOverdue reads the DueDate property.
        /// AvailableNow reads IsOverdue, the date texts read BottomDateVisible, and the displayed
        /// status reads both flags.
        /// </summary>
        public void Update(ScheduledTask updatedScheduledTask, DateTime now, List<string> employeesNames)
        {
            Description = updatedScheduledTask.Name;
            DueDate = updatedScheduledTask.DueDate;
            StartDate = updatedScheduledTask.StartDate;

            if (updatedScheduledTask.AssigneeId != null)
            {
                // The name is fetched only on first use or when the assignee id differs from the
                // stored task's. Otherwise the earlier AssigneeName is kept, possibly already
                // ending in "; ".
                if ((_scheduledTask == null) || (_scheduledTask.AssigneeId != updatedScheduledTask.AssigneeId))
                {
                    AssigneeName = _entityService.Get<Employee>(updatedScheduledTask.AssigneeId.Value).Name;
                }
            }
            else
            {
                // Without an assignee, both the name and its flag are cleared.
                AssigneeName = null;
                AssigneeNotEmpty = false;
            }

            // A null list leaves Assignees and AssigneesNotEmpty as they were; an empty list sets
            // Assignees to "" and AssigneesNotEmpty to false.
            if (employeesNames != null)
            {
                Assignees = string.Join("; ", employeesNames);
                AssigneesNotEmpty = employeesNames.Count > 0;
            }

            // A non-empty name always sets AssigneeNotEmpty. When an Assignees list is also
            // present, a separator is appended, so "X" becomes "X; ". The EndsWith check stops a
            // kept name from growing to "X; ; " on the next Update.
            if (!AssigneeName.IsNullOrEmpty())
            {
                AssigneeNotEmpty = true;

                if ((!Assignees.IsNullOrEmpty()) && (!AssigneeName.EndsWith("; ")))
                {
                    AssigneeName += "; ";
                }
            }

            // Missed is always overdue; otherwise only WaitForExecution or InProgress past the due
            // time counts. With due 10:00 and now 11:00, InProgress is overdue and Done is not; a
            // due time equal to now is not yet overdue.
            IsOverdue = (updatedScheduledTask.Status == ScheduledTaskStatus.Missed)
                        || ((DueDate < now)
                            && (updatedScheduledTask.Status.In(ScheduledTaskStatus.WaitForExecution, ScheduledTaskStatus.InProgress)));


            // Available means not overdue, started, not yet due, and not Done or NonExecutable.
            // Start 09:00, due 17:00, now 12:00 and WaitForExecution gives true; now exactly 17:00
            // gives false.
            AvailableNow = !IsOverdue
                           && (updatedScheduledTask.StartDate <= now)
                           && (updatedScheduledTask.DueDate > now)
                           && (updatedScheduledTask.Status.NotIn(ScheduledTaskStatus.Done, ScheduledTaskStatus.NonExecutable));

            // The bottom date is hidden only for an available task whose ScheduledTaskStatus is
            // InProgress or WaitForExecution; every other case shows it.
            BottomDateVisible = !AvailableNow || (updatedScheduledTask.ScheduledTaskStatus.NotIn(ScheduledTaskStatus.InProgress, ScheduledTaskStatus.WaitForExecution));

            // With the bottom date shown, the top line is the start date; otherwise it is the
            // available-date format filled with the due date. All dates go through ToLocalTime,
            // which leaves Local values unchanged and treats Unspecified ones as UTC.
            TopDateInStringView = BottomDateVisible
                                      ? StartDate.ToLocalTime().ToDateWithoutYear(Resources.Culture)
                                      : string.Format(Resources.AvailableDateToStringView, DueDate.ToLocalTime().ToDateWithoutYear(Resources.Culture));

            // Computed even while hidden, so the text is ready when BottomDateVisible turns true.
            BottomDateInStringView = DueDate.ToLocalTime().ToDateWithoutYear(Resources.Culture);

            // Status shown: Missed if overdue; the real status if available or finished; otherwise
            // Unavailable, as for tasks whose start is still ahead.
            ScheduledTaskStatus = IsOverdue
                                      ? ScheduledTaskStatus.Missed
                                      : (AvailableNow || updatedScheduledTask.ScheduledTaskStatus.In(ScheduledTaskStatus.Done, ScheduledTaskStatus.NonExecutable))
                                            ? updatedScheduledTask.Status
                                            : ScheduledTaskStatus.Unavailable;

            // Text and color follow the displayed status, so an overdue row shows Missed whatever
            // the task's own status is.
            TaskStatusInStringView = ScheduledTaskStatusConverter.ConvertToString(ScheduledTaskStatus);
            StatusColor = ScheduledTaskStatusConverter.ConvertToColor(ScheduledTaskStatus);

            // Stored last so that the next Update compares its assignee id against this task.
            _scheduledTask = updatedScheduledTask;
        }
    }
}
