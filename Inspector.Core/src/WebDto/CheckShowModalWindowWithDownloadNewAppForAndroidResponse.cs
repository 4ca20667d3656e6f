/*
 * Tells the Android client whether to show a modal window, and supplies that window's body text,
 * button text and download link.
 */
namespace Inspector.Core.WebDto
{
    public class CheckShowModalWindowWithDownloadNewAppForAndroidResponse
    {
        public bool ShowModalWindow { get; set; }
        public string ModalBodyText { get; set; }
        public string ModalButtonText { get; set; }
        public string DownloadAppUrl { get; set; }
    }
}
