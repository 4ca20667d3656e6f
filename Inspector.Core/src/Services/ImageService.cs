/*
 * Keeps image bytes as files in one folder of the MvvmCross file store, each named by its
 * ImageInfo Id, and mirrors them to the server. Saving or deleting an image triggers a background
 * sync. The sync first uploads stored, non-deleted, unsynced images, then asks the server to
 * delete soft-deleted images that already have a URL. A lock-guarded pair of flags lets only one
 * sync run at a time and queues one follow-up run when a sync is requested while another is
 * running. GetImage serves the local file, or downloads it to that same path when only a URL is
 * known.
 */
using System;
using System.Threading.Tasks;
using Common.Extentions;
using Common.Interfaces;
using Inspector.Core.Entities;
using Inspector.Core.Interfaces;
using Inspector.Core.WebDto;
using JetBrains.Annotations;
using MvvmCross.Platform;
using MvvmCross.Plugins.File;

namespace Inspector.Core.Services
{
    /// <summary>
    /// We assume that user can upload or store image only in task.
    /// And task per user guaranteed unique each day.
    /// </summary>
    internal sealed class ImageService : IImageService
    {
        private readonly IEntityService entityService;
        private readonly IMvxFileStore mvxFileStore;
        private readonly IServerCommunicationService serverCommunicationService;
        private readonly IAppSessionService appSessionService;
        private readonly IMvxHttpFileDownloader fileDownloader;

        private const string ImagesFolder = "InpsectorImages";

        /// <summary>
        /// Guards inUpload and syncAgain, which are read and written both from callers' threads and
        /// from the background sync task.
        /// </summary>
        private readonly object lockForInUploadFlag = new object();
        private bool inUpload;
        private bool syncAgain;

        [UsedImplicitly]
        public ImageService(IEntityService entityService, IMvxFileStore mvxFileStore, 
            IServerCommunicationService serverCommunicationService, IAppSessionService appSessionService,
            IMvxHttpFileDownloader fileDownloader)
        {
          
            this.entityService = entityService;
            this.mvxFileStore = mvxFileStore;
            this.serverCommunicationService = serverCommunicationService;
            this.appSessionService = appSessionService;
            this.fileDownloader = fileDownloader;

            // The folder is created when the service is built, so later writes and reads don't
            // depend on it already existing.
            EnsureImagesFolderExists();
        }

        /// <summary>
        /// Writes only the file, not the ImageInfo row. The sync uploads an image only once an
        /// ImageInfo with the same Id is stored through the entity service and is unsynced and not
        /// deleted.
        /// </summary>
        public void SaveImageData(ImageInfo imageInfo, byte[] imageData)
        {
            if (imageInfo == null)
            {
                throw new ArgumentNullException("imageInfo");
            }

            if (imageData == null)
            {
                throw new ArgumentNullException("imageData");
            }

            try
            {
                mvxFileStore.WriteFile(this.GetImagePath(imageInfo), imageData);
            }
            catch (Exception e)
            {
                // The error is logged and rethrown, so a failed write never reaches the sync call
                // below.
                Mvx.Error("Error while try to store image.");
                Mvx.Error(e.ToString());
                throw;
            }

            SyncImagesIfNeeded();
        }

        /// <summary>
        /// The returned task always completes with a result and never faults: null covers a
        /// missing, unreadable or undownloadable image. The work runs on a thread-pool task, so the
        /// caller is not blocked by file or network access.
        /// </summary>
        public Task<byte[]> GetImage(ImageInfo imageInfo)
        {
            if (imageInfo == null)
            {
                throw new ArgumentNullException("imageInfo");
            }

            Mvx.Trace("Get image requested. Image id = {0}", imageInfo.Id);

            var tcs = new TaskCompletionSource<byte[]>();
            var imagePath = this.GetImagePath(imageInfo);

            Task.Factory.StartNew(() =>
            {
                try
                {
                    if (mvxFileStore.Exists(imagePath))
                    {
                        byte[] imgData;
                        if (!mvxFileStore.TryReadBinaryFile(imagePath, out imgData))
                        {
                            Mvx.Error("Can not read image with id = {0}.", imageInfo.Id);
                            tcs.SetResult(null);
                            return;
                        }

                        tcs.SetResult(imgData);
                    }
                    else
                    {
                        // With no local file and no URL, the image was never uploaded and cannot
                        // be fetched, so null is returned.
                        if (imageInfo.Url.IsNullOrWhiteSpace())
                        {
                            Mvx.Error(
                                "Image with id = {0} not contains in FileSystem and not uploaded on server side",
                                imageInfo.Id);
                            tcs.SetResult(null);
                            return;
                        }

                        Mvx.Trace("Try to download image with url = {0}", imageInfo.Url);
                        // The download targets the same local path, so a successful download
                        // serves later calls from the file store without the network.
                        this.fileDownloader.RequestDownload(imageInfo.Url, imagePath, () =>
                        {
                            byte[] imgData;
                            if (!mvxFileStore.TryReadBinaryFile(imagePath, out imgData))
                            {
                                Mvx.Error("Can not read image with id = {0}", imageInfo.Id);
                                tcs.SetResult(null);
                                return;
                            }

                            tcs.SetResult(imgData);
                        },
                            e =>
                            {
                                Mvx.Error("Some exception occured while try download image with id = {0}", imageInfo.Id);
                                Mvx.Error(e.ToString());
                                tcs.SetResult(null);
                            });
                    }
                }
                catch (Exception e)
                {
                    Mvx.Error("Error while try to get image.");
                    Mvx.Error(e.ToString());
                    tcs.SetResult(null);
                }
            });

            return tcs.Task;
        }

        /// <summary>
        /// A soft delete: the row is kept and marked unsynced so the sync's second pass can ask the
        /// server to remove it. The local file is not removed here. An image deleted before it ever
        /// got a URL is skipped by that pass and stays unsynced.
        /// </summary>
        public void DeleteImage(ImageInfo image)
        {
            image.Deleted = true;
            image.Synced = false;
            entityService.Save(image, true);
            SyncImagesIfNeeded();
        }

        public void SyncImagesIfNeeded()
        {
            lock (this.lockForInUploadFlag)
            {
                // If a sync is running, the request is recorded instead of starting a second sync,
                // so uploads never overlap.
                if (this.inUpload)
                {
                    // The running sync has already read its list, so it runs once more when done.
                    this.syncAgain = true;
                    return;
                }

                this.inUpload = true;
            }

            Task.Factory.StartNew(() =>
            {
                try
                {
                    // Items fail independently: an unreadable file or a failed server reply skips
                    // that image, which stays unsynced and is retried on a later sync. An
                    // exception thrown from any call ends the whole run.
                    var notSyncedImages = this.entityService.GetAll<ImageInfo>(i => !i.Synced && !i.Deleted);
                    foreach (var notSyncedImage in notSyncedImages)
                    {
                        byte[] data;
                        if (!this.mvxFileStore.TryReadBinaryFile(this.GetImagePath(notSyncedImage), out data))
                        {
                            Mvx.Error("Can not read image with id = {0}.", notSyncedImage.Id);
                            continue;
                        }

                        UploadImageRequest request = new UploadImageRequest
                                                     {
                                                         Id = notSyncedImage.Id,
                                                         TaskId = notSyncedImage.TaskId,
                                                         EmployeeId = notSyncedImage.EmployeeId,
                                                         DateTime = notSyncedImage.DateTime,
                                                         ImageData = Convert.ToBase64String(data),
                                                         RestarauntChainId = this.appSessionService.ChainId
                                                     };

                        Mvx.Trace("Try upload image with id = {0}", notSyncedImage.Id);
                        // The synchronous call is made on the background task, so each image is
                        // uploaded in turn.
                        UploadImageResponse response = this.serverCommunicationService.UploadImageSync(request);

                        if (!response.Success)
                        {
                            Mvx.Error("Some server error occured while try upload image");
                            continue;
                        }

                        Mvx.Trace("Image with id = {0} successful uploaded (url = {1})", notSyncedImage.Id, response.Url);
                        // The row is read again because DeleteImage may have changed it during the
                        // upload.
                        var img = this.entityService.Get<ImageInfo>(notSyncedImage.Id);
                        if (img.Deleted == notSyncedImage.Deleted)//while we upload image - it was not updated locally
                        {
                            // If the image was deleted during the upload, Synced stays false, and
                            // the URL saved below then lets the delete pass send a server delete
                            // for it.
                            img.Synced = true;
                        }
                        img.Url = response.Url;
                        this.entityService.Save(img, true);
                    }

                    //Here we should delete images on server only that uploaded before - have url.

                    var notSyncedDeletedImages = this.entityService.GetAll<ImageInfo>(i => !i.Synced && i.Deleted && i.Url != null);
                    foreach (var notSyncedDeletedImage in notSyncedDeletedImages)
                    {
                        DeleteImageRequest request = new DeleteImageRequest
                                                     {
                                                         ImageId = notSyncedDeletedImage.Id,
                                                         RestarauntChainId = this.appSessionService.ChainId
                                                     };

                        // Only rows with a URL reach this point, so a delete is sent only for
                        // images the server has received.
                        var response = serverCommunicationService.DeleteImage(request);

                        if (!response.Success)
                        {
                            Mvx.Error("Some server error occured while try delete image");
                            continue;
                        }

                        notSyncedDeletedImage.Synced = true;
                        this.entityService.Save(notSyncedDeletedImage, true);
                        Mvx.Trace("Image with id = {0} successful deleted (url = {1})",
                            notSyncedDeletedImage.Id, notSyncedDeletedImage.Url);
                    }
                }
                catch (Exception e)
                {
                    Mvx.Error("Can not sync images.");
                    Mvx.Error(e.ToString());
                }
                finally
                {
                    // The finally block always clears inUpload, even after an exception, so a
                    // failed run cannot block later syncs.
                    bool again;
                    lock (this.lockForInUploadFlag)
                    {
                        this.inUpload = false;
                        again = this.syncAgain;
                        this.syncAgain = false;
                    }

                    if (again)
                    {
                        // The follow-up run starts a new task and re-reads the pending rows,
                        // picking up changes made during the previous run.
                        SyncImagesIfNeeded();
                    }
                }
            });
        }

        public string GetImagePath(ImageInfo imageInfo)
        {
            if (imageInfo == null)
            {
                throw new ArgumentNullException("imageInfo");
            }

            // The "N" format writes the Guid as 32 hex digits without hyphens, giving the file
            // name inside ImagesFolder.
            return mvxFileStore.PathCombine(ImagesFolder, imageInfo.Id.ToString("N"));
        }
      
        private void EnsureImagesFolderExists()
        {
            this.mvxFileStore.EnsureFolderExists(ImagesFolder);
        }
    }
}
