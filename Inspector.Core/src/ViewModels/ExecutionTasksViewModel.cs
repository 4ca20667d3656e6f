/*
 * Builds and keeps current a list of the current user's execution tasks and scheduled tasks, and
 * handles its commands. UpdateViewModel merges both task kinds into one sorted list, then updates
 * the bound row collection in place rather than rebuilding it. It runs on Start, whenever either
 * entity type changes, and when the filter changes. Tapping a row opens the right editor or audit
 * screen, or shows an alert explaining why the task cannot be opened.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.CompilerServices;
using Common.Collections;
using Common.EntitiesInfrastructure;
using Common.EntitiesInfrastructure.Entities;
using Common.Extentions;
using Common.Interfaces;
using Inspector.Core.Entities;
using Inspector.Core.Interfaces;
using MvvmCross.Core.ViewModels;

namespace Inspector.Core.ViewModels
{
	public sealed class ExecutionTasksViewModel : BaseSyncableViewModel
	{
		/// <summary>
		/// Rows bound to the view. UpdateViewModel reuses row objects across refreshes, matched by
		/// task Id, so existing rows are updated and moved rather than recreated.
		/// </summary>
		private readonly TrackedCollection<IExecutionScheduledTaskRowModel> _executionTasks = new TrackedCollection<IExecutionScheduledTaskRowModel>();

		private readonly IBusinessLogicService _businessLogicService;

		private readonly IEntityService _entityService;

		/// <summary>
		/// Chosen through ShowFilterSelector. Any value other than OnlyActive takes the closed-task
		/// branch of UpdateViewModel.
		/// </summary>
		private ExecutionTasksViewFilterType _showType;

		public ExecutionTasksViewModel(IEntityService entityService, IPopUpController popUpController, IAppSessionService appSessionService, IBusinessLogicService businessLogicService, ISyncController syncController, ISynchronizationService synchronizationService, IApplicationSettings applicationSettings)
			: base(syncController, appSessionService, popUpController, synchronizationService, applicationSettings)
		{
			this._entityService = entityService;
			this._businessLogicService = businessLogicService;
			this.PresentMasterCommand = new MvxCommand(this.PresentMaster);
			this.ShowFilterSelectorCommand = new MvxCommand(this.ShowFilterSelector);
			this.AddNewExecutionTaskCommand = new MvxCommand(this.AddNewExecutionTask);
			this.ShowExecutionTaskEditCommand = new MvxCommand<IExecutionScheduledTaskRowModel>(this.ShowExecutionTaskEdit);
			// Any change to ExecutionTask or ScheduledTask entities triggers a full refresh. Both
			// subscriptions go through AddDisposable, so their lifetime is managed by the base
			// view model.
			base.AddDisposable<IDisposable>(ObservableExtensions.Subscribe<EntitiesChangedEventArgs<ExecutionTask>>(entityService.GetEntitiesObservable<ExecutionTask>(), delegate(EntitiesChangedEventArgs<ExecutionTask> args)
			{
				this.UpdateViewModel();
			}));
			base.AddDisposable<IDisposable>(ObservableExtensions.Subscribe<EntitiesChangedEventArgs<ScheduledTask>>(entityService.GetEntitiesObservable<ScheduledTask>(), delegate(EntitiesChangedEventArgs<ScheduledTask> args)
			{
				this.UpdateViewModel();
			}));
		}

		public MvxCommand AddNewExecutionTaskCommand
		{
			get;
		}

		public MvxCommand PresentMasterCommand
		{
			get;
		}

		public MvxCommand ShowFilterSelectorCommand
		{
			get;
		}

		public MvxCommand<IExecutionScheduledTaskRowModel> ShowExecutionTaskEditCommand
		{
			get;
		}

		public TrackedCollection<IExecutionScheduledTaskRowModel> ExecutionTasks => this._executionTasks;

		private void PresentMaster()
		{
			base.ChangePresentation(new ShowMasterPresentationHint());
		}

		public override void Start()
		{
			base.Start();
			this.UpdateViewModel();
		}

		protected override void UpdateViewModel()
		{
			List<ITaskWithDeadline> tasks = new List<ITaskWithDeadline>();
			// Execution rows and the seven-day cutoff use local time, while scheduled-task queries
			// and rows receive the UTC value. Both derive from the same instant, so the two kinds
			// agree on "now".
			DateTime now = DateTime.Now;
			DateTime utcNow = now.ToUniversalTime();
			Guid currentUserId = this._appSessionService.User.Id;
			if (this._showType == ExecutionTasksViewFilterType.OnlyActive)
			{
				// Only tasks the user is assigned to or created count, and execution tasks are
				// active when in progress or waiting for execution.
				List<ExecutionTask> activeExecutionTasks = this._entityService.GetAll<ExecutionTask>(t => (t.AssigneeId == currentUserId || t.CreatorId == currentUserId) && (t.Status == ExecutionTaskStatus.InProgress || t.Status == ExecutionTaskStatus.WaitForExecution));
				List<ScheduledTask> activeScheduledTasks = this._businessLogicService.ActiveTasks(utcNow, currentUserId);
				tasks.AddRange(activeExecutionTasks);
				tasks.AddRange(activeScheduledTasks);
			}
			else
			{
				// Closed execution tasks are limited to those due within the last seven days. A
				// task due eight days ago is left out, and one due yesterday is kept.
				DateTime minDate = now.AddDays(-7.0);
				List<ExecutionTask> closedExecutionTasks = this._entityService.GetAll<ExecutionTask>(t => (t.AssigneeId == currentUserId || t.CreatorId == currentUserId) && (t.Status == ExecutionTaskStatus.Done || t.Status == ExecutionTaskStatus.NonExecutable) && t.DueDate >= minDate);
				List<ScheduledTask> completedAndMissedTasks = this._businessLogicService.CompletedAndMissedTasks(utcNow, currentUserId);
				tasks.AddRange(closedExecutionTasks);
				tasks.AddRange(completedAndMissedTasks);
			}
			// The completed-and-missed view shows the comparer's order reversed.
			tasks.Sort(new ExecutionTaskComparer());
			if (this._showType == ExecutionTasksViewFilterType.CompletedAndMissed)
			{
				tasks.Reverse();
			}
			// Reconciles rows against the sorted tasks. After step i, the row for tasks[i] sits at
			// index i, whether it was newly inserted, or updated and moved. SingleOrDefault throws
			// if two rows ever share a task Id.
			int i = 0;
			while (i < tasks.Count)
			{
				ITaskWithDeadline task = tasks[i];
				IExecutionScheduledTaskRowModel row = this._executionTasks.SingleOrDefault((IExecutionScheduledTaskRowModel t) => t.Task.Id == task.Id);
				if (row == null)
				{
					// A task that is not an ExecutionTask is treated as a ScheduledTask. Any other
					// ITaskWithDeadline would make scheduledTask null here.
					ExecutionTask executionTask = task as ExecutionTask;
					if (executionTask != null)
					{
						this._executionTasks.Insert(i, new ExecutionTaskRowModel(this._entityService, executionTask, now, this.ShowExecutionTaskEdit));
					}
					else
					{
						ScheduledTask scheduledTask = task as ScheduledTask;
						// Employees bound to the task's template through non-deleted bindings,
						// resolved to names for the row.
						IEnumerable<Guid> employeeIds = this._entityService.GetAll<ScheduledTaskToEmployeeBinding>(b => b.ScheduledTaskTemplateId == scheduledTask.TemplateId && !b.Deleted).Select(b => b.EmployeeId);
						// The assignee is dropped from the name list. With bindings for employees
						// A, B and C and assignee B, the row gets only the names of A and C.
						if (scheduledTask.AssigneeId != null)
						{
							employeeIds = from id in employeeIds
							where id != scheduledTask.AssigneeId.Value
							select id;
						}
						List<string> employeeNames = (from id in employeeIds
						select this._entityService.Get<Employee>(id).Name).ToList();
						this._executionTasks.Insert(i, new ScheduledTaskRowModel(this._entityService, scheduledTask, utcNow, this.ShowExecutionTaskEdit, employeeNames));
					}
				}
				else
				{
					// An existing row is updated from the fresh entity. The cast to ExecutionTask
					// relies on the row and the task sharing a kind, since they were matched by
					// Id.
					ExecutionTaskRowModel executionTaskRow = row as ExecutionTaskRowModel;
					if (executionTaskRow != null)
					{
						executionTaskRow.Update((ExecutionTask)task, now);
					}
					else
					{
						ScheduledTaskRowModel scheduledTaskRow = row as ScheduledTaskRowModel;
						if (scheduledTaskRow != null)
						{
							ScheduledTask scheduledTask = task as ScheduledTask;
							IEnumerable<Guid> employeeIds = this._entityService.GetAll<ScheduledTaskToEmployeeBinding>(b => b.ScheduledTaskTemplateId == scheduledTask.TemplateId && !b.Deleted).Select(b => b.EmployeeId);
							if (scheduledTask.AssigneeId != null)
							{
								employeeIds = from id in employeeIds
								where id != scheduledTask.AssigneeId.Value
								select id;
							}
							List<string> employeeNames = (from id in employeeIds
							select this._entityService.Get<Employee>(id).Name).ToList();
							scheduledTaskRow.Update(scheduledTask, utcNow, employeeNames);
						}
					}
					// Moving only when the index differs keeps collection notifications to rows
					// that actually shifted.
					if (this._executionTasks.IndexOf(row) != i)
					{
						this._executionTasks.Remove(row);
						this._executionTasks.Insert(i, row);
					}
				}
				i++;
			}
			// Every kept task now sits at indexes 0..tasks.Count-1, so anything beyond that index
			// is a task that dropped out of the filter. With 5 rows and 3 tasks, the last 2 rows
			// are removed.
			if (this._executionTasks.Count > tasks.Count)
			{
				// The rows to drop are copied with ToList before removal, because removing while
				// enumerating the Skip query would invalidate it.
				using (this._executionTasks.WithoutTracking(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset), false))
				{
					foreach (IExecutionScheduledTaskRowModel item in this._executionTasks.Skip(tasks.Count).ToList())
					{
						this._executionTasks.Remove(item);
					}
				}
			}
		}

		private void ShowFilterSelector()
		{
			// Dialog keys are the filter enum's integer values, so the callback casts the chosen
			// key straight back. Choosing the current filter again does not refresh.
			this._popUpController.ShowListDialog(Resources.ShowTasks, new Dictionary<int, string>
			{
				{
					(int)ExecutionTasksViewFilterType.OnlyActive,
					Resources.Active
				},
				{
					(int)ExecutionTasksViewFilterType.CompletedAndMissed,
					Resources.CompletedAndMissed
				}
			}, delegate(int i)
			{
				if (this._showType != (ExecutionTasksViewFilterType)i)
				{
					this._showType = (ExecutionTasksViewFilterType)i;
					this.UpdateViewModel();
				}
			});
		}

		private void AddNewExecutionTask()
		{
			// The add command always opens the editor for a new execution-type task, with no task
			// id.
			base.ShowViewModel<ExecutionTaskEditViewModel>(new
			{
				taskType = GlobalTaskType.Execution
			});
		}

		/// <summary>
		/// Also handed to every row model as its tap callback. Execution rows always open the
		/// editor. Scheduled rows pass a chain of checks first, and the first failing check shows
		/// its alert. Any other row type does nothing.
		/// </summary>
		private void ShowExecutionTaskEdit(IExecutionScheduledTaskRowModel row)
		{
			ExecutionTaskRowModel executionTaskRowModel = row as ExecutionTaskRowModel;
			if (executionTaskRowModel == null)
			{
				ScheduledTaskRowModel scheduledTaskRowModel = row as ScheduledTaskRowModel;
				if (scheduledTaskRowModel == null)
				{
					return;
				}
				DateTime utcNow = DateTime.UtcNow;
				// Overdue tasks, and tasks already done, missed or non-executable, cannot be
				// opened at all.
				if (scheduledTaskRowModel.IsOverdue || scheduledTaskRowModel.ScheduledTaskStatus.In(ScheduledTaskStatus.Done, ScheduledTaskStatus.Missed, ScheduledTaskStatus.NonExecutable))
				{
					this._popUpController.ShowOkAlert(Resources.CannotChangeScheduledTask);
				}
				else if (!(scheduledTaskRowModel.StartDate <= utcNow && scheduledTaskRowModel.DueDate > utcNow))
				{
					object[] dateTexts = new object[2]
					{
						null,
						null
					};
					dateTexts[0] = scheduledTaskRowModel.StartDate.ToLocalTime().ToFullDateWithoutSeconds(Resources.Culture);
					dateTexts[1] = scheduledTaskRowModel.DueDate.ToLocalTime().ToFullDateWithoutSeconds(Resources.Culture);
					this._popUpController.ShowOkAlert(string.Format(Resources.ScheduledTaskNotAvailable, dateTexts));
				}
				else
				{
					Guid? assigneeId = scheduledTaskRowModel.ScheduledTask.AssigneeId;
					// A scheduled task with no assignee can be opened by anyone. One with an
					// assignee can be opened only by that user.
					if (assigneeId.HasValue && assigneeId.GetValueOrDefault() != this._appSessionService.User.Id)
					{
						this._popUpController.ShowOkAlert(Resources.OtherAssigneeForScheduledTask);
					}
					else if (scheduledTaskRowModel.ScheduledTask.AuditTemplateId.HasValue)
					{
						AuditTemplate template = this._entityService.Get<AuditTemplate>(scheduledTaskRowModel.ScheduledTask.AuditTemplateId.Value);
						// An audit template is rejected when none of its checklists contains a
						// task template.
						if (!this._businessLogicService.GetCheckListsWithTasks(template).Values.SelectMany((List<TaskTemplate> c) => c).Any())
						{
							this._popUpController.ShowOkAlert(Resources.ChecklistWithoutChecks);
						}
						else
						{
							// A missing processed audit or selected inspect object is passed as
							// Guid.Empty.
							ShowViewModel<StartAuditViewModel>(new
							{
								auditTemplateId = template.Id,
								existingAuditId = scheduledTaskRowModel.ScheduledTask.ProcessedAuditId ?? Guid.Empty,
								inspectObjectId = scheduledTaskRowModel.ScheduledTask.SelectedInspectObjectId ?? Guid.Empty,
								scheduledId = scheduledTaskRowModel.ScheduledTask.Id
							});
						}
					}
					else
					{
						// A scheduled task without an audit template opens in the same editor,
						// marked with the Scheduled type.
						ShowViewModel<ExecutionTaskEditViewModel>(new
						{
							taskId = scheduledTaskRowModel.ScheduledTask.Id,
							taskType = GlobalTaskType.Scheduled
						});
					}
				}
			}
			else
			{
				ShowViewModel<ExecutionTaskEditViewModel>(new
				{
					taskId = executionTaskRowModel.ExecutionTask.Id,
					taskType = GlobalTaskType.Execution
				});
			}
		}
	}
}
