/*
 * Holds one photo entry of a task for a preview list: image info, raw photo bytes, employee name,
 * preformatted date string and task type, plus a command that opens the full preview.
 */
namespace Inspector.Core.ViewModels
{
    using Entities;
    using MvvmCross.Core.ViewModels;

    public sealed class ExecutionTaskPhotoPreviewItemModel : BaseViewModel
    {
        public ExecutionTaskPhotoPreviewItemModel(ImageInfo imageInfo, byte[] photoData, string employeeName, string date, GlobalTaskType taskType)
        {
            PhotoData = photoData;
            EmployeeName = employeeName;
            Date = date;
            ImageInfo = imageInfo;
            TaskType = taskType;
        }

        public byte[] PhotoData { get; set; }

        public ImageInfo ImageInfo { get; }

        public string EmployeeName { get; }

        public string Date { get; }

        public GlobalTaskType TaskType { get; }

        /// <summary>
        /// Each read builds a new command; running it navigates to PhotoPreviewViewModel with only
        /// ImageInfo.Id and TaskType, so the bytes are not passed along.
        /// </summary>
        public MvxCommand ShowPhotoPreview
        {
            get
            {
                return new MvxCommand
                       (
                           () => { ShowViewModel<PhotoPreviewViewModel>(new { imageInfoId = ImageInfo.Id, taskType = TaskType }); }
                       );
            }
        }
    }
}
