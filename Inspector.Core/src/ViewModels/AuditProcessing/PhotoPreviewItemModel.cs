/*
 * Holds one photo's image info and raw bytes for a preview list item. Its command opens the photo
 * preview screen for that image, marked as a processed task.
 */
using Inspector.Core.Entities;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.PictureChooser;

namespace Inspector.Core.ViewModels.AuditProcessing
{
    public sealed class PhotoPreviewItemModel : BaseViewModel
    {
        public PhotoPreviewItemModel(ImageInfo imageInfo, byte[] photoData)
        {
            PhotoData = photoData;
            ImageInfo = imageInfo;
        }

        public byte[] PhotoData { get; }

        public ImageInfo ImageInfo { get; }

        /// <summary>
        /// A new command is built on every read of this property, and each one navigates with the
        /// image id taken from ImageInfo.
        /// </summary>
        public MvxCommand ShowPhotoPreview => new MvxCommand(() =>
        {
            ShowViewModel<PhotoPreviewViewModel>(new {
                imageInfoId = ImageInfo.Id, 
                taskType = GlobalTaskType.Processed
            });
        });
    }
}
