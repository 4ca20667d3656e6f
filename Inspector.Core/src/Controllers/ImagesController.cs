using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

using Common.Interfaces;

using Inspector.Core.Entities;
using Inspector.Core.Interfaces;

using JetBrains.Annotations;

using MvvmCross.Platform;
using MvvmCross.Plugins.PictureChooser;

using Plugin.Permissions.Abstractions;

namespace Inspector.Core.Controllers
{
    /// <summary>
    /// Реализует работу с изображениями.
    /// </summary>
    internal sealed class ImagesController : IImagesController
    {
        #region Fields

        /// <summary>
        /// Реализует методы работы с всплывающими окнами.
        /// </summary>
        private readonly IPopUpController _popUpController;

        /// <summary>
        /// Сервис для работы с сущностями.
        /// </summary>
        private readonly IEntityService _entityService;

        /// <summary>
        /// Сервис для работы с изображениями.
        /// </summary>
        private readonly IImageService _imageService;

        /// <summary>
        /// Реализует логику работы с камерой.
        /// </summary>
        private readonly IMvxPictureChooserTask _pictureChooserTask;

        /// <summary>
        /// Реализует логику работы с разрешениями.
        /// </summary>
        private readonly IPermissions _permissionsService;

        /// <summary>
        /// Флаг, указывающий на выполнение процесса получения изображения.
        /// </summary>
        private bool _takePictureInProcess;

        /// <summary>
        /// Сервис, предоставляющий функциональность текущей сессии приложения.
        /// </summary>
        private readonly IAppSessionService _appSessionService;

        #endregion

        #region Constructors

        /// <summary>
        /// Инициализирует новый экзмепляр класса <see cref="ImagesController"/>.
        /// </summary>
        /// <param name="popUpController">
        /// Реализует методы работы с всплывающими окнами.
        /// </param>
        /// <param name="entityService">
        /// Сервис для работы с сущностями.
        /// </param>
        /// <param name="imageService">
        /// Сервис для работы с изображениями.
        /// </param>
        /// <param name="pictureChooserTask">
        /// Реализует логику работы с камерой.
        /// </param>
        /// <param name="permissionsService">
        /// Сервис, реализующий логику работы с разрешениями.
        /// </param>
        /// <param name="appSessionService">
        /// Сервис, предоставляющий функциональность текущей сессии приложения.
        /// </param>
        [UsedImplicitly]
        public ImagesController(IPopUpController popUpController,
                                IEntityService entityService,
                                IImageService imageService,
                                IMvxPictureChooserTask pictureChooserTask,
                                IPermissions permissionsService,
                                IAppSessionService appSessionService)
        {
            this._popUpController = popUpController;
            this._entityService = entityService;
            this._imageService = imageService;
            this._pictureChooserTask = pictureChooserTask;
            this._permissionsService = permissionsService;
            this._appSessionService = appSessionService;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Получает изображение для использования в задаче.
        /// </summary>
        /// <param name="taskId">
        /// Идентификатор задачи, к которой относится изображение.
        /// </param>
        /// <param name="forReplace">
        /// Заменяемое изображение.
        /// </param>
        /// <param name="onSuccess">
        /// Действие, выполняемое при добавлении изображения.
        /// </param>
        public void TakeImageForTask(Guid taskId, ImageInfo forReplace = null, Action<ImageInfo> onSuccess = null)
        {
            // An empty id is rejected before any dialog is shown, so no picture is saved against a
            // missing task.
            if (taskId == Guid.Empty) throw new ArgumentNullException(nameof(taskId));

            // Users allowed to use the gallery choose a source from a list; otherwise the camera
            // opens at once.
            if (this._appSessionService.User.DenyAttachPhotoFromGallery == false)
            {
                this._popUpController.ShowListDialog(Resources.AddImage, 
                                                     new Dictionary<int, string> { { 0, Resources.TakePhoto }, { 1, Resources.SelectPickture } },
                    selectedKey =>
                    {
                        // Key 0 is the camera entry of the dialog; every other key goes to the
                        // gallery.
                        if (selectedKey == 0)
                        {
                            this.TakePicture(taskId, forReplace, onSuccess);
                        }
                        else
                        {
                            this.ChoosePictureFromLibrary(taskId, forReplace, onSuccess);
                        }
                    });

                // The early return keeps the camera from opening as well as the dialog.
                return;
            }

            this.TakePicture(taskId, forReplace, onSuccess);
        }

        /// <summary>
        /// Безопасно пытается получить фотографию, привязанную к задаче.
        /// </summary>
        /// <param name="imageInfo">
        /// Информация о местонахождении изображения.
        /// </param>
        /// <returns>
        /// Задача, добавляющая изображения и информацию о нем.
        /// </returns>
        [Pure]
        public Task<KeyValuePair<byte[], ImageInfo>> GetPhotoForTaskSafe(ImageInfo imageInfo)
        {
            // Pairs the loaded bytes with the record they came from; a failed load rethrows
            // through Result as an AggregateException.
            return this._imageService.GetImage(imageInfo).ContinueWith(t => new KeyValuePair<byte[], ImageInfo>(t.Result, imageInfo));
        }

        /// <summary>
        /// Получает изображение, используя камеру устройства, и прикрепляет его к задаче.
        /// </summary>
        /// <param name="taskId">
        /// Идентификатор задачи.
        /// </param>
        /// <param name="forReplace">
        /// Заменяемое изображение.
        /// </param>
        /// <param name="onSuccess">
        /// Действие, выполняемое при добавлении изображения.
        /// </param>
        private async void TakePicture(Guid taskId, ImageInfo forReplace = null, Action<ImageInfo> onSuccess = null)
        {
            // Guards against a second capture while one is running; the flag is checked and set on
            // the calling thread only.
            if (this._takePictureInProcess)
            {
                return;
            }

            this._takePictureInProcess = true;

            try
            {

                // Requests camera and storage permission before the chooser opens; a refusal ends
                // the attempt with the flag cleared.
                var hasRequiredPermissions = await this.CheckAppHasRequiredPermissions(Permission.Camera);

                if (hasRequiredPermissions == false)
                {
                    this._takePictureInProcess = false;
                    return;
                }

                // Pictures are requested at up to 800 pixels and quality 75; both callbacks clear
                // the flag again.
                this._pictureChooserTask.TakePicture(800, 75, stream =>
                    {
                        this.PictureAvailable(taskId, stream, forReplace, onSuccess);
                        this._takePictureInProcess = false;
                    },
                    () =>
                        {
                            this._takePictureInProcess = false;
                        });
            }
            catch
            {
                // The chooser's callbacks clear the flag once it finishes; a failure before that
                // clears it here.
                this._takePictureInProcess = false;
                throw;
            }
        }

        /// <summary>
        /// Получает изображение из галереи и прикрепляет его к задаче.
        /// </summary>
        /// <param name="taskId">
        /// Идентификатор задачи.
        /// </param>
        /// <param name="forReplace">
        /// Заменяемое изображение.
        /// </param>
        /// <param name="onSuccess">
        /// Действие, выполняемое при добавлении изображения.
        /// </param>
        private async void ChoosePictureFromLibrary(Guid taskId, ImageInfo forReplace = null, Action<ImageInfo> onSuccess = null)
        {
            if (this._takePictureInProcess)
            {
                return;
            }

            this._takePictureInProcess = true;

            try
            {
                // The gallery needs photo access instead of camera access; storage is checked in
                // both cases.
                var hasRequiredPermissions = await this.CheckAppHasRequiredPermissions(Permission.Photos);

                if (hasRequiredPermissions == false)
                {
                    this._takePictureInProcess = false;
                    return;
                }

                this._pictureChooserTask.ChoosePictureFromLibrary(800,
                                                                  75,
                    stream =>
                        {
                            this.PictureAvailable(taskId, stream, forReplace, onSuccess);
                            this._takePictureInProcess = false;
                        },
                    () =>
                        {
                            this._takePictureInProcess = false;
                        });
            }
            catch
            {
                this._takePictureInProcess = false;
                throw;
            }
        }
        
        /// <summary>
        /// Обрабатывает получение изображения.
        /// </summary>
        /// <param name="taskId">
        /// Идентификатор задачи.
        /// </param>
        /// <param name="pictureStream">
        /// Поток с изображением.
        /// </param>
        /// <param name="forReplace">
        /// Заменяемое изображение.
        /// </param>
        /// <param name="onSuccess">
        /// Действие, выполняемое при добавлении изображения.
        /// </param>
        private void PictureAvailable(Guid taskId, Stream pictureStream, ImageInfo forReplace, Action<ImageInfo> onSuccess)
        {
            // The whole picture is copied into memory before it is saved, so the stream is read
            // only once.
            byte[] data;
            using (var ms = new MemoryStream())
            {
                pictureStream.CopyTo(ms);
                data = ms.ToArray();
            }

            var imageInfo = new ImageInfo
            {
                TaskId = taskId, 
                DateTime = DateTime.Now,
                EmployeeId = this._appSessionService.User.Id
            };

            // Image bytes are written before the record is saved, outside the transaction.
            this._imageService.SaveImageData(imageInfo, data);

            // Saving the new record and deleting the replaced image happen in one transaction.
            this._entityService.RunInTransaction(() =>
                {
                    this._entityService.Save(imageInfo, true);

                    if (forReplace != null)
                    {
                        this._imageService.DeleteImage(forReplace);
                        this._imageService.SyncImagesIfNeeded();
                    }
                });

            if (onSuccess != null)
            {
                // The callback runs on the UI thread because it usually updates the view.
                this._popUpController.RunInUiThread(() => onSuccess(imageInfo));
            }
        }

        /// <summary>
        /// Проверяет наличие разрешений для камеры.
        /// </summary>
        /// <param name="additionalPermission">
        /// Дополнительное разрешение, необходимое для выполнения различных действий.
        /// </param>
        /// <returns>
        /// Задача, выполняющая проверку и возвращающая результат проверки.
        /// </returns>
        private async Task<bool> CheckAppHasRequiredPermissions(Permission additionalPermission)
        {
            // Checks the given permission together with storage; only the missing ones are
            // requested, and any exception is logged and counts as refused.
            try
            {
                var hasAdditionalPermission = await this._permissionsService.CheckPermissionStatusAsync(additionalPermission) == PermissionStatus.Granted;
                var hasExternalStoragePermission = await this._permissionsService.CheckPermissionStatusAsync(Permission.Storage) == PermissionStatus.Granted;

                if (hasAdditionalPermission && hasExternalStoragePermission)
                {
                    return true;
                }

                var permissionsForCheck = new List<Permission>();

                if (hasAdditionalPermission == false)
                {
                    permissionsForCheck.Add(additionalPermission);
                }

                if (hasExternalStoragePermission == false)
                {
                    permissionsForCheck.Add(Permission.Storage);
                }

                var result = await this._permissionsService.RequestPermissionsAsync(permissionsForCheck.ToArray());

                // Each requested permission must come back granted; an error alert is shown
                // otherwise.
                var hasAllPermissions = permissionsForCheck.All(p => result[p] == PermissionStatus.Granted);

                if (hasAllPermissions == false)
                {
                    this._popUpController.ShowErrorAlert(Resources.NotEnouthAccessRightsForWorkingWithCamera, null);
                }

                return hasAllPermissions;
            }
            catch (Exception e)
            {
                Mvx.Error("Exception while try to check permissions:");
                Mvx.Error(e.ToString());
                return false;
            }
        }

        #endregion
    }
}
