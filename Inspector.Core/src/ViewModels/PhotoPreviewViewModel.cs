/*
 * Shows one stored photo and lets the user delete or retake it. Init loads the image info by id.
 * Update fetches the photo bytes through the images controller, waiting synchronously, and then
 * resolves the owning task from the task type. The title, delete and retake commands all read the
 * image info and task that Update leaves behind. Deleting closes the screen straight away, while
 * retaking closes it only when the images controller calls back.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Common.Interfaces;
using Inspector.Core.Entities;
using Inspector.Core.Interfaces;
using JetBrains.Annotations;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform.Platform;

namespace Inspector.Core.ViewModels
{
    public sealed class PhotoPreviewViewModel : BaseViewModel
    {
        public PhotoPreviewViewModel(IImagesController imagesController, IEntityService entityService, IPopUpController popUpController,
                                     IMvxTrace mvxTrace, IImageService imageService)
        {
            _imagesController = imagesController;
            _entityService = entityService;
            _popUpController = popUpController;
            _mvxTrace = mvxTrace;
            _imageService = imageService;
        }

        public ICommand DeleteCommand
        {
            get
            {
                return
                    new MvxCommand(() =>
                    {
                        // The image info deleted is whichever one Update last stored: the one
                        // returned with the photo, or the one loaded by id when the photo could
                        // not be read.
                        _imageService.DeleteImage(_currentImageInfo);
                        Close(this);
                    });
            }
        }

        public ICommand GetNewPhotoCommand
        {
            get
            {
                return
                    new MvxCommand(() =>
                    {
                        // The task id comes from the resolved task when there is one. Otherwise it
                        // falls back to the image info's own task id, for example when the photo
                        // failed to load or the task lookup found nothing.
                        _imagesController.TakeImageForTask(Task?.Id ?? _currentImageInfo.TaskId, _currentImageInfo, OnPhotoChanged);
                    });
            }
        }

        [CanBeNull]
        public byte[] ImageData
        {
            get { return _imageData; }
            private set
            {
                _imageData = value;
                RaisePropertyChanged(() => ImageData);
            }
        }

        public string Title
        {
            // Only a processed task supplies its name. For other task types, or no task, the title
            // is the photo's date and time, and an image info without one gives an empty string.
            get { return (Task as ProcessedTask)?.Name ?? _currentImageInfo.DateTime?.ToString() ?? string.Empty; }
        }

        /// <summary>
        /// The new image info is not used here; closing simply returns control to the previous
        /// screen.
        /// </summary>
        private void OnPhotoChanged(ImageInfo imageInfo)
        {
            Close(this);
        }

        [CanBeNull]
        public ITask Task => _task;

        [UsedImplicitly]
        public void Init(Guid imageInfoId, GlobalTaskType taskType)
        {
            // Init receives the id and the task type as navigation parameters and leaves all the
            // loading to Update.
            Update(_entityService.Get<ImageInfo>(imageInfoId), taskType);
        }

        /// <summary>
        /// Blocks on the async photo load; a null key means the photo could not be read, so an
        /// alert shows, no task is resolved and the image info stays the one passed in.
        /// </summary>
        private void Update(ImageInfo imageInfo, GlobalTaskType type)
        {
            // Delete, retake and the title use the stored image info while the photo cannot be read.
            _currentImageInfo = imageInfo;
            var image = _imagesController.GetPhotoForTaskSafe(imageInfo).Result;
            if (image.Key == null)
            {
                _popUpController.ShowErrorAlert(Resources.CanNotShowPhoto);
                return;
            }
            ImageData = image.Key;
            // The image info returned with the bytes replaces the one passed in.
            _currentImageInfo = image.Value;
            // The lookups use the task id of the image info passed in, not of the one just
            // returned. Task types not listed leave _task as it was, which is null on the first
            // Update.
            switch (type)
            {
                case GlobalTaskType.Processed:
                    _task = _entityService.TryGet<ProcessedTask>(imageInfo.TaskId);
                    break;
                case GlobalTaskType.Execution:
                    _task = _entityService.TryGet<ExecutionTask>(imageInfo.TaskId);
                    break;
                case GlobalTaskType.Scheduled:
                    _task = _entityService.TryGet<ScheduledTask>(imageInfo.TaskId);
                    break;
            }
        }

        private readonly IImagesController _imagesController;
        private readonly IImageService _imageService;
        private readonly IEntityService _entityService;
        private readonly IPopUpController _popUpController;
        private readonly IMvxTrace _mvxTrace;
        private ImageInfo _currentImageInfo;
        private ITask _task;
        private byte[] _imageData;
    }
}
