/*
 * Backs one processed-task row in an audit: it mirrors a ProcessedTask into bindable answer,
 * result, mark and photo state, and writes the user's choices back through IEntityService. Update
 * copies the entity into the row and is the only path that changes the Yes/No/Skip flags. It runs
 * once in the constructor and again whenever the entity service reports the same task as changed.
 * Separate subscriptions refresh photo previews when images of the task change and pick up an
 * execution task created from this task. Photos load asynchronously and join PhotoPreviewModels on
 * the calling synchronization context.
 */
namespace Inspector.Core.ViewModels.AuditProcessing
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using JetBrains.Annotations;
    using Common.EntitiesInfrastructure;
    using Common.EntitiesInfrastructure.Entities;
    using Common.Extentions;
    using Common.Interfaces;
    using MvvmCross.Core.ViewModels;
    using Entities;
    using Interfaces;

    public class ProcessedTaskRowModel : BaseViewModel
    {
        /// <summary>
        /// Shared with subclasses; the Mark setter and every command use it to persist
        /// ProcessedTask.
        /// </summary>
        protected readonly IEntityService EntityService;

        private readonly IPopUpController _popUpController;
        private readonly IImagesController _imagesController;
        /// <summary>
        /// Holds only photos whose bytes have finished loading, so images still loading are not
        /// counted by the photo limit or the RequirePhoto check.
        /// </summary>
        private readonly MvxObservableCollection<PhotoPreviewItemModel> _photoPreviewModels =
            new MvxObservableCollection<PhotoPreviewItemModel>();

        private string _answer;
        private CheckResultType _taskCheckResultType;
        private bool _yesSelected;
        private bool _noSelected;
        private bool _skipSelected;
        private ProcessedTask _processedTask;
        private bool _containsDescription;
        private bool _containsNote;
        private bool _containsPhoto;
        private bool _containsBindedExecutionTask;
        private ExecutionTask _bindedExecutionTask;
        private int _mark;

        public ProcessedTaskRowModel(
            ProcessedTask processedTask,
            IEntityService entityService,
            IPopUpController popUpController,
            IImagesController imagesController,
            ExecutionTask bindedExecutionTask)
        {
            EntityService = entityService;
            _popUpController = popUpController;
            _imagesController = imagesController;
            // Update runs before any subscription exists, so this first copy cannot re-enter
            // through them, including any Save made by the Mark setter. ProcessedTask must be set
            // here because every subscription reads its Id.
            Update(processedTask);

            _bindedExecutionTask = bindedExecutionTask;
            ContainsBindedExecutionTask = bindedExecutionTask != null;

            AddDisposable(
                entityService.GetEntitiesObservable<ProcessedTask>()
                    .Subscribe(
                        args =>
                            {
                                // SingleOrDefault throws if one change batch holds two entities
                                // with this Id; a batch without it is ignored.
                                ProcessedTask updatedTask =
                                    args.ChangedEntities.SingleOrDefault(t => t.Id == ProcessedTask.Id);
                                if (updatedTask != null)
                                {
                                    Update(updatedTask);
                                }
                            }));

            AddDisposable(
                entityService.GetEntitiesObservable<ImageInfo>()
                    .Subscribe(
                        args =>
                        {
                            // Any changed image belonging to this task triggers a full requery and
                            // reconciliation of the previews rather than applying the single
                            // change.
                            if (args.ChangedEntities.FirstOrDefault(t => t.TaskId == ProcessedTask.Id) != null)
                            {
                                UpdatePhotoPreviewIfNeeded();
                            }
                        }));

            AddDisposable(entityService.GetEntitiesObservable<ExecutionTask>().Subscribe(
                args =>
                {
                    ExecutionTask bindedExecTask =
                        args.ChangedEntities.FirstOrDefault(t => t.SourceProcessedTaskId == ProcessedTask.Id);
                    // Batches with no execution task made from this row are ignored, so this
                    // subscription only sets or replaces the link and never clears it.
                    if (bindedExecTask == null)
                    {
                        return;
                    }
                    _bindedExecutionTask = bindedExecTask;
                    ContainsBindedExecutionTask = true;
                }));
        }

        public ProcessedTask ProcessedTask
        {
            get
            {
                return _processedTask;
            }

            private set
            {
                _processedTask = value;
                RaisePropertyChanged(() => ProcessedTask);
            }
        }

        /// <summary>
        /// These computed properties raise no notification of their own; they change only when
        /// ProcessedTask is replaced.
        /// </summary>
        public bool IsQuestionTaskType => ProcessedTask.TaskType == TaskType.Question;

        public bool IsTextSingleLineTaskType => ProcessedTask.TaskType == TaskType.TextSingleLine;

        public bool IsTextMultipleLineTaskType => ProcessedTask.TaskType == TaskType.TextMultipleLine;

        public bool IsMarkTaskType => ProcessedTask.TaskType == TaskType.Mark;

        public bool IsWeightTaskType => IsQuestionTaskType || IsMarkTaskType;

        public string Answer
        {
            get
            {
                return _answer;
            }

            set
            {
                if (Answer == value)
                {
                    return;
                }
                _answer = value;
                RaisePropertyChanged(() => Answer);
            }
        }

        public CheckResultType TaskCheckResultType
        {
            get
            {
                return _taskCheckResultType;
            }

            private set
            {
                // Has no equality guard, so it always raises. All three flags are cleared first so
                // that at most one is true; a value other than Yes, No or Skip leaves all three
                // false.
                _taskCheckResultType = value;

                YesSelected = NoSelected = SkipSelected = false;

                switch (value)
                {
                    case(CheckResultType.Yes):
                        YesSelected = true;
                        break;
                    case(CheckResultType.No):
                        NoSelected = true;
                        break;
                    case(CheckResultType.Skip):
                        SkipSelected = true;
                        break;
                }

                RaisePropertyChanged(() => TaskCheckResultType);
            }
        }

        /// <summary>
        /// Setting these flags directly changes neither TaskCheckResultType nor the entity; only
        /// the commands persist a choice.
        /// </summary>
        public bool YesSelected
        {
            get
            {
                return _yesSelected;
            }

            set
            {
                if (_yesSelected == value)
                {
                    return;
                }
                _yesSelected = value;
                RaisePropertyChanged(() => YesSelected);
            }
        }

        public bool NoSelected
        {
            get
            {
                return _noSelected;
            }

            set
            {
                if (_noSelected == value)
                {
                    return;
                }
                _noSelected = value;
                RaisePropertyChanged(() => NoSelected);
            }
        }

        public bool SkipSelected
        {
            get
            {
                return _skipSelected;
            }

            set
            {
                if (_skipSelected == value)
                {
                    return;
                }
                _skipSelected = value;
                RaisePropertyChanged(() => SkipSelected);
            }
        }

        public bool ContainsDescription
        {
            get
            {
                return _containsDescription;
            }

            private set
            {
                if (_containsDescription == value)
                {
                    return;
                }
                _containsDescription = value;
                RaisePropertyChanged(() => ContainsDescription);
            }
        }

        public bool ContainsNote
        {
            get
            {
                return _containsNote;
            }

            private set
            {
                if (_containsNote == value)
                {
                    return;
                }
                _containsNote = value;
                RaisePropertyChanged(() => ContainsNote);
            }
        }

        public bool ContainsPhoto
        {
            get
            {
                return _containsPhoto;
            }

            set
            {
                if (_containsPhoto == value)
                {
                    return;
                }
                _containsPhoto = value;
                RaisePropertyChanged(() => ContainsPhoto);
            }
        }

        public bool ContainsBindedExecutionTask
        {
            get
            {
                return _containsBindedExecutionTask;
            }

            set
            {
                if (_containsBindedExecutionTask == value)
                {
                    return;
                }
                _containsBindedExecutionTask = value;
                RaisePropertyChanged(() => ContainsBindedExecutionTask);
            }
        }

        /// <summary>
        /// The question dialog appears only when the task requires one and has non-blank question
        /// text.
        /// </summary>
        public bool ShowQuestionInfo => ProcessedTask.RequiredQuestion && !string.IsNullOrWhiteSpace(ProcessedTask.Question);

        public int Mark
        {
            get
            {
                return _mark;
            }

            set
            {
                if (_mark == value)
                {
                    return;
                }

                // After the guard, the mark is stored on the entity as a fraction of MaxValue and
                // saved at once: Mark 3 with MaxValue 5 gives Multiplier 0.6. The division is in
                // double, so MaxValue 0 yields infinity or NaN rather than throwing.
                _mark = value;
                RaisePropertyChanged(() => Mark);
                ProcessedTask.Multiplier = (double)Mark / ProcessedTask.MaxValue;
                EntityService.Save(ProcessedTask);
            }
        }

        public int AllowedMaxValue => ProcessedTask.MaxValue;

        public MvxObservableCollection<PhotoPreviewItemModel> PhotoPreviewModels => _photoPreviewModels;

        /// <summary>
        /// Each read of these properties builds a new command. Yes records full credit with
        /// Multiplier 1, while No and Skip record zero. None of them sets the view flags, which
        /// follow only when Update receives the changed entity.
        /// </summary>
        public MvxCommand YesCommand => new MvxCommand(() =>
        {
            // The prompt runs before the result is saved; the dialog's own callback saves any
            // typed answer separately.
            ShowQuestionBoxOrTakePhotoIfNeeded();
            ProcessedTask.CheckResult = CheckResultType.Yes;
            ProcessedTask.Multiplier = 1;
            EntityService.Save(ProcessedTask);
        });

        public MvxCommand NoCommand => new MvxCommand(() =>
        {
            ShowQuestionBoxOrTakePhotoIfNeeded();
            ProcessedTask.CheckResult = CheckResultType.No;
            ProcessedTask.Multiplier = 0;
            EntityService.Save(ProcessedTask);
        });

        public MvxCommand SkipCommand => new MvxCommand(
            () =>
            {
                // Skip neither prompts for an answer nor asks for a photo.
                ProcessedTask.CheckResult = CheckResultType.Skip;
                ProcessedTask.Multiplier = 0;
                EntityService.Save(ProcessedTask);
            });

        public MvxCommand SaveAnswerCommand
        {
            get
            {
                // Only text tasks get a command; every other type binds null.
                switch (ProcessedTask.TaskType)
                {
                    case TaskType.TextSingleLine:
                    case TaskType.TextMultipleLine:
                        return new MvxCommand(() =>
                        {
                            // Skips the save when the bound Answer already matches the entity,
                            // avoiding a redundant write.
                            if (ProcessedTask.Answer == Answer)
                            {
                                return;
                            }
                            ProcessedTask.Answer = Answer;
                            EntityService.Save(ProcessedTask);
                        });
                    default:
                        return null;
                }
            }
        }

        public MvxCommand TakePhotoCommand => new MvxCommand(() =>
        {
            // The limit counts loaded previews only, so taps made while photos are still loading
            // can pass it.
            if (PhotoPreviewModels.Count >= CommonConstants.MaxPhotosLength)
            {
                _popUpController.ShowOkAlert(string.Format(Resources.LimitOfPhotosFormat, CommonConstants.MaxPhotosLength));
                return;
            }

            // Nothing is returned here, so a new preview can only arrive through the ImageInfo
            // subscription.
            _imagesController.TakeImageForTask(ProcessedTask.Id);
        });

        public MvxCommand ShowDescriptionCommand => new MvxCommand(() =>
        {
            ShowViewModel<ProcessedTaskDescriptionViewModel>(new { taskId = ProcessedTask.Id });
        });

        public MvxCommand ShowNoteCommand => new MvxCommand(() =>
        {
            // The note screen receives only the task Id and reloads the entity in Init, so its
            // edits reach this row only through the ProcessedTask subscription.
            ShowViewModel<ProcessingTaskNoteViewModel>(new { taskId = ProcessedTask.Id });
        });

        public MvxCommand CreateNewExecutionTaskCommand
            => new MvxCommand(
                () =>
                {
                    // Passes Guid.Empty as taskId when no execution task is linked.
                    ShowViewModel<ExecutionTaskEditViewModel>(
                        new
                            {
                                taskId = _bindedExecutionTask?.Id ?? Guid.Empty,
                                processedTaskId = ProcessedTask.Id,
                                taskType = GlobalTaskType.Processed
                            });
                });

        private void Update([NotNull] ProcessedTask newProcessedTask)
        {
            // ProcessedTask is assigned first because the Mark and photo steps read the property
            // rather than the parameter.
            ProcessedTask = newProcessedTask;
            Answer = newProcessedTask.Answer;
            TaskCheckResultType = newProcessedTask.CheckResult;
            ContainsDescription = !newProcessedTask.Description.IsNullOrWhiteSpace();
            ContainsNote = !newProcessedTask.Note.IsNullOrWhiteSpace();
            // Mark is rebuilt from the stored fraction, with midpoint rounding away from zero:
            // Multiplier 0.5 and MaxValue 5 give 2.5, which becomes 3. If that differs from the
            // current mark, the Mark setter saves Multiplier 0.6 back, so Update can itself write
            // the entity.
            Mark = (int)Math.Round(ProcessedTask.Multiplier * ProcessedTask.MaxValue, MidpointRounding.AwayFromZero);

            UpdatePhotoPreviewIfNeeded();
        }

        protected virtual void UpdatePhotoPreviewIfNeeded()
        {
            // Requeries all non-deleted images of the task and reconciles the preview list against
            // them instead of trusting the change batch.
            List<ImageInfo> images =
                EntityService.GetAll<ImageInfo>(i => i.TaskId == ProcessedTask.Id && i.Deleted == false);

            ContainsPhoto = images.Any();

            // ToList snapshots the stale entries first, because removing items while enumerating
            // the collection would throw. Single throws if two previews hold the same ImageInfo.
            foreach (ImageInfo forDelete in PhotoPreviewModels.Select(m => m.ImageInfo).Except(images).ToList())
            {
                _photoPreviewModels.Remove(_photoPreviewModels.Single(m => Equals(m.ImageInfo, forDelete)));
            }

            // Each image without a preview starts an async load; overlapping calls can start the
            // same load twice, and OnPhotoLoaded absorbs the duplicate.
            foreach (ImageInfo image in images.Except(_photoPreviewModels.Select(p => p.ImageInfo)).ToList())
            {
                // The continuation runs only if the load completed successfully, and it runs on
                // the synchronization context current at this call.
                // FromCurrentSynchronizationContext throws if no context is set. The result's
                // Value is the ImageInfo and its Key the image bytes.
                _imagesController.GetPhotoForTaskSafe(image)
                    .ContinueWith(task => OnPhotoLoaded(task.Result.Value, task.Result.Key),
                                  CancellationToken.None,
                                  TaskContinuationOptions.OnlyOnRanToCompletion,
                                  TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        protected virtual void OnPhotoLoaded(ImageInfo imageInfo, byte[] data)
        {
            // Drops a load whose image already has a preview or that returned no bytes; a null
            // result is not retried here.
            if (PhotoPreviewModels.Select(p => p.ImageInfo).Contains(imageInfo) || data == null)
            {
                return;
            }

            _photoPreviewModels.Add(new PhotoPreviewItemModel(imageInfo, data));
        }

        private void ShowQuestionBoxOrTakePhotoIfNeeded()
        {
            // A required question takes priority, so when it shows, the photo prompt is not
            // offered in the same call.
            if (ShowQuestionInfo)
            {
                // A null or whitespace-only answer prefills the dialog as empty.
                string text = Answer.IsNullOrWhiteSpace() ? string.Empty : Answer;
                _popUpController.ShowAlertViewWithInput(
                    ProcessedTask.Question,
                    text,
                    "Ok",
                    Resources.Cancel,
                    pair =>
                    {
                        // A false Key leaves the stored answer untouched; otherwise the typed text
                        // is saved, and the row's Answer picks it up only when Update next runs.
                        if (!pair.Key)
                        {
                            return;
                        }
                        ProcessedTask.Answer = pair.Value;
                        EntityService.Save(ProcessedTask);
                    }, InputDialogType.Text);
            }
            else if (ProcessedTask.RequirePhoto && PhotoPreviewModels.Count == 0)
            {
                // Asks for a photo only when one is required and no preview has loaded yet.
                TakePhotoCommand.Execute();
            }
        }
    }
}
