/*
 * Edits an execution task, new or existing, or an existing scheduled task; the task type passed to
 * Init picks which one. Init loads or creates the entity, copies its fields into bindable
 * properties, builds the employee and inspect-object picker lists, and selects the current values.
 * SaveAndClose writes the properties back, stamps a close date when the task moves from an open to
 * a closed status, saves, starts a sync and closes. Photo previews follow the task's ImageInfo
 * entities through a subscription made in the constructor. _isExecutionTask decides whether
 * _executionTask or _scheduledTask is used, and most members dereference that task, so Init must
 * run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Common;
using Common.Collections;
using Common.EntitiesInfrastructure;
using Common.Extentions;
using Common.Interfaces;
using Inspector.Core.Entities;
using Inspector.Core.Interfaces;
using Inspector.Core.ViewModels.AuditProcessing;
using JetBrains.Annotations;
using MvvmCross.Core.ViewModels;

namespace Inspector.Core.ViewModels
{
    [UsedImplicitly]
    public class ExecutionTaskEditViewModel : BaseViewModel
    {
        /// <summary>
        /// Protected so that derived classes, which can override UpdatePhotoPreviewIfNeeded, can
        /// query entities too.
        /// </summary>
        protected readonly IEntityService EntityService;
        private readonly IAppSessionService _appSessionService;
        private readonly IPopUpController _popUpController;
        private readonly IBusinessLogicService _businessLogicService;
        private readonly ISyncController _syncController;
        private readonly IImagesController _imagesController;

        private string _description;
        /// <summary>
        /// Filled once by Init, with an Empty entry first so that "no assignee" can be picked; the
        /// list itself is exposed to the view.
        /// </summary>
        private readonly List<EmployeeItemSelectorModel> _availableEmployes = new List<EmployeeItemSelectorModel>();
        private readonly List<InspectObjectItemSelectorModel> _availableInspectObjects = new List<InspectObjectItemSelectorModel>();

        /// <summary>
        /// Shared by every instance and holds no Missed entry, so Init builds a separate model for
        /// a Missed scheduled task, because Single would throw there.
        /// </summary>
        private static readonly IReadOnlyCollection<ExecutionTaskStatusSelectorModel> AllStatusModels =
            new List<ExecutionTaskStatusSelectorModel>
            {
                new ExecutionTaskStatusSelectorModel(ScheduledTaskStatus.WaitForExecution),
                new ExecutionTaskStatusSelectorModel(ScheduledTaskStatus.InProgress),
                new ExecutionTaskStatusSelectorModel(ScheduledTaskStatus.Done),
                new ExecutionTaskStatusSelectorModel(ScheduledTaskStatus.NonExecutable)
            };

        private DateTime _dueDate;
        /// <summary>
        /// Only set for scheduled tasks; it stays null for execution tasks.
        /// </summary>
        private DateTime? _startDate;

        /// <summary>
        /// Kept ordered by image DateTime by OnPhotoLoaded; Dispose clears the photo bytes of its
        /// items.
        /// </summary>
        private readonly MvxObservableCollection<ExecutionTaskPhotoPreviewItemModel> _photoPreviewModels =
            new MvxObservableCollection<ExecutionTaskPhotoPreviewItemModel>();

        private bool _isOverdue;
        private ExecutionTask _executionTask;
        private ScheduledTask _scheduledTask;
        private string _statusColor;
        private EmployeeItemSelectorModel _assigneeEmployee;
        private InspectObjectItemSelectorModel _selectedInspectObject;
        private ExecutionTaskStatusSelectorModel _selectedStatus;
        private string _comment;
        private bool _isExecutionTask;

        public ExecutionTaskEditViewModel(IEntityService entityService, IAppSessionService appSessionService,
            IPopUpController popUpController, IBusinessLogicService businessLogicService, ISyncController syncController,
            IImagesController imagesController)
        {
            EntityService = entityService;
            _appSessionService = appSessionService;
            _popUpController = popUpController;
            _businessLogicService = businessLogicService;
            _syncController = syncController;
            _imagesController = imagesController;

            SaveAndCloseCommand = new MvxCommand(SaveAndClose);

            // The handler sees every ImageInfo change and reacts only to changes for the current
            // task, so the preview list is rebuilt when a photo of this task is added or removed.
            AddDisposable(entityService.GetEntitiesObservable<ImageInfo>().Subscribe(args =>
            {
                // Null until Init has assigned a task, which makes changes that arrive before Init
                // harmless.
                var taskId = _isExecutionTask ? _executionTask?.Id : _scheduledTask?.Id;
                if (taskId == null)
                {
                    return;
                }

                if (args.ChangedEntities.FirstOrDefault(t => t.TaskId == taskId) != null)
                {
                    UpdatePhotoPreviewIfNeeded();
                }
            }));
        }

        public MvxCommand SaveAndCloseCommand { get; }

        public bool CanEditAudit { get; private set; }
        /// <summary>
        /// An existing execution task is always editable; a new execution task or a scheduled task
        /// is editable only while it is not overdue.
        /// </summary>
        public bool CanEditStatus => (IsExecutionTask && !IsNew) || !IsOverdue;
        public bool CanSeeCreator => IsExecutionTask && !IsNew;

        public string Description
        {
            get { return _description; }
            set
            {
                if (_description == value)
                {
                    return;
                }
                _description = value;
                RaisePropertyChanged(() => Description);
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

        public DateTime? StartDate
        {
            get { return _startDate; }
            set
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
            set
            {
                if (_dueDate == value)
                {
                    return;
                }
                _dueDate = value;
                // Recomputes IsOverdue before the change is raised; this reads the chosen task's
                // status, so it needs the task loaded, which Init does before assigning DueDate.
                UpdateIsOverdue();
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

        public bool IsExecutionTask
        {
            get { return _isExecutionTask; }
            private set
            {
                if (_isExecutionTask == value)
                    return;

                _isExecutionTask = value;
                RaisePropertyChanged(() => IsExecutionTask);
            }
        }

        /// <summary>
        /// Returns whichever entity this instance edits, typed as the shared ITask interface.
        /// </summary>
        public ITask Task => _isExecutionTask ? (ITask) _executionTask : _scheduledTask;

        public EmployeeItemSelectorModel AssigneeEmployee
        {
            get { return _assigneeEmployee; }
            // Unlike the properties above, this and the next three setters raise a change even
            // when the value is the same.
            set
            {
                _assigneeEmployee = value;
                RaisePropertyChanged(() => AssigneeEmployee);
            }
        }

        public InspectObjectItemSelectorModel SelectedInspectObject
        {
            get { return _selectedInspectObject; }
            set
            {
                _selectedInspectObject = value;
                RaisePropertyChanged(() => SelectedInspectObject);
            }
        }

        public ExecutionTaskStatusSelectorModel SelectedStatus
        {
            get { return _selectedStatus; }
            set
            {
                _selectedStatus = value;
                RaisePropertyChanged(() => SelectedStatus);
            }
        }

        public string Comment
        {
            get { return _comment; }
            set
            {
                _comment = value;
                RaisePropertyChanged(() => Comment);
            }
        }

        public Employee Creator { get; private set; }

        public MvxObservableCollection<ExecutionTaskPhotoPreviewItemModel> PhotoPreviewModels =>
            _photoPreviewModels;

        /// <summary>
        /// A new command is created on each read. Once the preview count reaches the limit an alert
        /// is shown instead of starting the camera.
        /// </summary>
        public MvxCommand TakePhotoCommand => new MvxCommand(() =>
        {
            if (PhotoPreviewModels.Count >= CommonConstants.MaxPhotosLength)
            {
                _popUpController.ShowOkAlert(string.Format(Resources.LimitOfPhotosFormat, CommonConstants.MaxPhotosLength));
                return;
            }

            _imagesController.TakeImageForTask(_isExecutionTask ? _executionTask.Id : _scheduledTask.Id);
        });

        public bool ShowSourceAuditInfo { get; private set; }
        public string SourceAuditName { get; private set; }

        public bool SelectInspectObjectEnabled { get; private set; }

        public bool IsNew { get; private set; }

        public List<EmployeeItemSelectorModel> AvailableEmployes => _availableEmployes;

        public List<InspectObjectItemSelectorModel> AvailableInspectObjects => _availableInspectObjects;

        public IReadOnlyCollection<ExecutionTaskStatusSelectorModel> StatusModels => AllStatusModels;

        /// <summary>
        /// Execution and Processed types both edit an ExecutionTask; any other type loads a
        /// ScheduledTask. An empty taskId marks a new task, and a new record is built only on the
        /// execution path; the scheduled path always loads by id.
        /// </summary>
        public void Init(Guid taskId, Guid processedTaskId, GlobalTaskType taskType)
        {
            IsExecutionTask = taskType == GlobalTaskType.Execution || taskType == GlobalTaskType.Processed;
            IsNew = taskId == Guid.Empty;

            if (IsExecutionTask)
            {
                // A new task is linked to the processed task only when processedTaskId is not
                // empty, and the current user becomes its creator.
                _executionTask = IsNew
                    ? new ExecutionTask
                    {
                        SourceProcessedTaskId = processedTaskId == Guid.Empty ? (Guid?) null : processedTaskId,
                        CreatorId = _appSessionService.User.Id
                    }
                    : EntityService.Get<ExecutionTask>(taskId);
            }
            else
            {
                _scheduledTask = EntityService.Get<ScheduledTask>(taskId);
                // Scheduled task dates are shown in local time, while an execution task's DueDate
                // is used as stored.
                StartDate = _scheduledTask.StartDate.ToLocalTime();
            }

            if (!IsNew)
            {
                DueDate = IsExecutionTask ? _executionTask.DueDate : _scheduledTask.DueDate.ToLocalTime();
                Comment = IsExecutionTask ? _executionTask.Comment : _scheduledTask.Comment;
                if (IsExecutionTask)
                {
                    Description = _executionTask.Description;
                    Creator = EntityService.Get<Employee>(_executionTask.CreatorId);
                }
                else
                {
                    Description = _scheduledTask.Name;
                }
            }
            else
            {
                // A new task defaults to one hour from now, so it does not start out overdue.
                DueDate = DateTime.Now.AddHours(1);
                Creator = _appSessionService.User;
            }

            // True only for execution tasks created by the current user, which includes every new
            // one because Init sets CreatorId to that user.
            CanEditAudit = IsExecutionTask && _appSessionService.User.Id == _executionTask.CreatorId;

            // The object can be chosen on an editable execution task not derived from a processed
            // task, or on a scheduled task that has no object yet.
            SelectInspectObjectEnabled = (CanEditAudit && _executionTask.SourceProcessedTaskId == null) ||
                                         (!IsExecutionTask && _scheduledTask.SelectedInspectObjectId == null);

            StatusColor = IsExecutionTask
                ? ExecutionTaskStatusConverter.ConvertToColor(_executionTask.Status)
                : ScheduledTaskStatusConverter.ConvertToColor(_scheduledTask.Status);

            // An execution status is mapped to a scheduled status, and Single throws unless
            // exactly one of the four shared models matches it.
            SelectedStatus = IsExecutionTask
                ? StatusModels.Single(m => m.Status == ScheduledTaskStatusConverter.ConvertToScheduledTaskStatus(_executionTask.Status))
                : _scheduledTask.Status == ScheduledTaskStatus.Missed
                    ? new ExecutionTaskStatusSelectorModel(ScheduledTaskStatus.Missed)
                    : StatusModels.Single(m => m.Status == _scheduledTask.Status);

            List<Employee> employes;
            SourceTaskInfoForExecutionTask sourceTask = null;
            // If this lookup returns null, the code falls back to the full employee list as if no
            // source task existed.
            if (IsExecutionTask && _executionTask.SourceProcessedTaskId != null)
            {
                sourceTask = _businessLogicService.GetSourceTaskInfoForExecutionTask(_executionTask.SourceProcessedTaskId.Value);
            }

            List<InspectObject> activeObjects;
            if (sourceTask != null)
            {
                // A task derived from an audit offers only employees who worked at the source
                // object and takes that object as its own; the source audit name is shown only for
                // existing tasks.
                employes = _businessLogicService.GetEmplyeesWorkedAtObject(sourceTask.SelectedInspectObjectId);
                ShowSourceAuditInfo = !IsNew;
                _executionTask.SelectedInspectObjectId = sourceTask.SelectedInspectObjectId;
                SourceAuditName = $"{sourceTask.SourceAuditName}: {sourceTask.SourceTaskName}";
            }
            else
            {
                employes = EntityService.GetAll<Employee>(e => !e.Deleted);
            }

            _availableEmployes.Add(EmployeeItemSelectorModel.Empty);
            _availableEmployes.AddRange(employes.Select(e => new EmployeeItemSelectorModel(e)));
            if (IsExecutionTask && _executionTask.AssigneeId != null)
            {
                var assigneeEmployee = EntityService.Get<Employee>(_executionTask.AssigneeId.Value);
                // An assignee missing from the offered list, for example a deleted employee, is
                // appended so the current value stays selectable; the test relies on Employee
                // equality.
                if (!employes.Contains(assigneeEmployee))
                {
                    AssigneeEmployee = new EmployeeItemSelectorModel(assigneeEmployee);
                    _availableEmployes.Add(AssigneeEmployee);
                }
                else
                {
                    AssigneeEmployee = _availableEmployes.Single(c => c.Employee != null && Equals(c.Employee, assigneeEmployee));
                }
            }
            else
            {
                // A scheduled task, or an execution task with no assignee, falls through here, so
                // a scheduled task always shows the current user as assignee, and saving writes
                // that user unless another is picked.
                AssigneeEmployee = IsExecutionTask
                    ? EmployeeItemSelectorModel.Empty
                    : new EmployeeItemSelectorModel(_appSessionService.User);
            }

            // Runs after every entry, including an appended assignee, has been added, and replaces
            // the list contents with the result of BindablePickerRow.SetIndexForDuplicates.
            CollectionHelper.Set(_availableEmployes, BindablePickerRow.SetIndexForDuplicates(_availableEmployes).ToList());

            activeObjects = EntityService.GetAll<InspectObject>(o => !o.Deleted);

            _availableInspectObjects.Add(InspectObjectItemSelectorModel.Empty);
            // Objects are sorted by their display text with Empty kept first; a selected object
            // that is no longer active is appended after them below.
            _availableInspectObjects.AddRange(activeObjects.Select(o => new InspectObjectItemSelectorModel(o)).OrderBy(i => i.StringView));
            if (IsExecutionTask && _executionTask.SelectedInspectObjectId != null
                || !IsExecutionTask && _scheduledTask.SelectedInspectObjectId != null)
            {
                var selectedInspectObject = IsExecutionTask
                    ? EntityService.Get<InspectObject>(_executionTask.SelectedInspectObjectId.Value)
                    : EntityService.Get<InspectObject>(_scheduledTask.SelectedInspectObjectId.Value);
                if (!activeObjects.Contains(selectedInspectObject))
                {
                    SelectedInspectObject = new InspectObjectItemSelectorModel(selectedInspectObject);
                    _availableInspectObjects.Add(SelectedInspectObject);
                }
                else
                {
                    SelectedInspectObject = _availableInspectObjects.Single(
                        m => m.InspectObject != null && m.InspectObject.Equals(selectedInspectObject));
                }
            }
            else
            {
                // With exactly one active object, that object is preselected; otherwise the Empty
                // entry is selected.
                SelectedInspectObject = activeObjects.Count == 1 ? _availableInspectObjects.First(o => !o.IsEmpty) : InspectObjectItemSelectorModel.Empty;
            }

            CollectionHelper.Set(_availableInspectObjects, BindablePickerRow.SetIndexForDuplicates(_availableInspectObjects).ToList());

            // A new task has no stored images, so the preview load is skipped for it.
            if (!IsNew)
            {
                UpdatePhotoPreviewIfNeeded();
            }
        }

        /// <summary>
        /// Syncs the preview collection with the task's non-deleted ImageInfo entities by set
        /// difference, based on ImageInfo equality: removed images drop out at once and new ones
        /// load asynchronously. The continuation runs on the current synchronization context, so
        /// this must be called where SynchronizationContext.Current is set, otherwise
        /// TaskScheduler.FromCurrentSynchronizationContext throws.
        /// </summary>
        protected virtual void UpdatePhotoPreviewIfNeeded()
        {
            var taskId = _isExecutionTask ? _executionTask.Id : _scheduledTask.Id;
            var imagesInfo =
                EntityService.GetAll<ImageInfo>(i => i.TaskId == taskId && i.Deleted == false);

            // The ToList snapshot is needed because the loop removes items from the collection it
            // was computed from.
            foreach (var forDelete in PhotoPreviewModels.Select(m => m.ImageInfo).Except(imagesInfo).ToList())
            {
                PhotoPreviewModels.Remove(PhotoPreviewModels.Single(m => Equals(m.ImageInfo, forDelete)));
            }

            foreach (var imageInfo in imagesInfo.Except(PhotoPreviewModels.Select(p => p.ImageInfo)).ToList())
            {
                // The result pair carries the photo bytes as Key and the ImageInfo as Value;
                // failed or cancelled loads are ignored because of OnlyOnRanToCompletion.
                _imagesController.GetPhotoForTaskSafe(imageInfo)
                    .ContinueWith(task => OnPhotoLoaded(task.Result.Value, task.Result.Key), CancellationToken.None,
                        TaskContinuationOptions.OnlyOnRanToCompletion,
                        TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        /// <summary>
        /// Two loads of the same image can finish when updates overlap, so an image already shown
        /// is ignored, as is a load that returned no data.
        /// </summary>
        private void OnPhotoLoaded(ImageInfo imageInfo, byte[] data)
        {
            if (PhotoPreviewModels.Select(p => p.ImageInfo).Contains(imageInfo) || data == null)
            {
                return;
            }

            // The author name comes from the session for the current user, from the employee
            // entity for anyone else, and is null when the image has no employee.
            var name = imageInfo.EmployeeId != null && imageInfo.EmployeeId == _appSessionService.User.Id
                ? _appSessionService.User.Name
                : imageInfo.EmployeeId == null ? null : EntityService.Get<Employee>(imageInfo.EmployeeId.Value).Name;

            // Inserts before the first preview taken later, which keeps the collection in
            // ascending time order; for previews at 10:00 and 12:00, an 11:00 image lands at index
            // 1, and an image later than all of them is appended.
            var insertPosition = PhotoPreviewModels.Count;
            var near = PhotoPreviewModels.FirstOrDefault(p => p.ImageInfo.DateTime > imageInfo.DateTime);
            if (near != null)
            {
                insertPosition = PhotoPreviewModels.IndexOf(near);
            }

            PhotoPreviewModels.Insert(insertPosition,
                new ExecutionTaskPhotoPreviewItemModel(imageInfo, data, name,
                    imageInfo.DateTime.Value.ToDateWithoutYear(Resources.Culture),
                    IsExecutionTask ? GlobalTaskType.Execution : GlobalTaskType.Scheduled));
        }

        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, a task is overdue when its due date has passed
        /// and its status is still InProgress or WaitForExecution, and a Missed scheduled task is
        /// overdue whatever its date.
        /// </summary>
        private void UpdateIsOverdue()
        {
            IsOverdue = DueDate < DateTime.Now &&
                        ((IsExecutionTask &&
                          CollectionHelper.In(_executionTask.Status, ExecutionTaskStatus.InProgress,
                              ExecutionTaskStatus.WaitForExecution)) || (!IsExecutionTask &&
                                                                         CollectionHelper.In(_scheduledTask.Status,
                                                                             ScheduledTaskStatus.InProgress,
                                                                             ScheduledTaskStatus.WaitForExecution))) ||
                        !IsExecutionTask &&
                        _scheduledTask.Status ==
                        ScheduledTaskStatus.Missed;
        }

        /// <summary>
        /// Rejects a blank description with an alert before anything is changed.
        /// </summary>
        private void SaveAndClose()
        {
            if (Description.IsNullOrWhiteSpace())
            {
                _popUpController.ShowOkAlert(Resources.PleaseSetTaskNameFirst);
                return;
            }

            // A close date is stamped in UTC only when the chosen status is Done or NonExecutable
            // and the stored status is still open; for execution tasks that stored status is
            // ExecutionTaskStatus, which must have a value.
            if (CollectionHelper.In(SelectedStatus.Status, ScheduledTaskStatus.Done, ScheduledTaskStatus.NonExecutable) 
                && (IsExecutionTask && _executionTask.ExecutionTaskStatus.HasValue && CollectionHelper.In(_executionTask.ExecutionTaskStatus, ExecutionTaskStatus.InProgress, ExecutionTaskStatus.WaitForExecution) 
                || (!IsExecutionTask && CollectionHelper.In(_scheduledTask.Status, ScheduledTaskStatus.InProgress, ScheduledTaskStatus.WaitForExecution))))
            {
                var closeDate = DateTime.UtcNow;
                if (IsExecutionTask)
                {
                    _executionTask.CloseDate = closeDate;
                }
                else
                {
                    _scheduledTask.CloseDate = closeDate;
                }
            }

            // An execution task gets every edited field back; a scheduled task gets only status,
            // assignee, comment and object, so its name and due date are not written.
            if (IsExecutionTask)
            {
                _executionTask.Description = Description;
                _executionTask.Status = ScheduledTaskStatusConverter.ConvertToExecutionTaskStatus(SelectedStatus.Status);
                _executionTask.DueDate = DueDate;
                _executionTask.AssigneeId = AssigneeEmployee?.Employee?.Id;
                _executionTask.Comment = Comment;
                _executionTask.SelectedInspectObjectId = SelectedInspectObject?.InspectObject?.Id;

                EntityService.Save(_executionTask);
            }
            else
            {
                _scheduledTask.Status = SelectedStatus.Status;
                _scheduledTask.AssigneeId = AssigneeEmployee?.Employee?.Id;
                _scheduledTask.Comment = Comment;
                _scheduledTask.SelectedInspectObjectId = SelectedInspectObject.InspectObject?.Id;

                EntityService.Save(_scheduledTask);
            }

            // The sync is started without waiting for it, and the view closes straight away.
            _syncController.TrySyncAsync();

            Close(this);
        }

        /// <summary>
        /// After base disposal the photo bytes of every preview are dropped.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            foreach (var model in PhotoPreviewModels)
            {
                model.PhotoData = null;
            }
        }
    }
}
