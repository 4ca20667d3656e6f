/*
 * Contract for checking whether to show the Android download-new-app window.
 */
namespace Inspector.Core.Interfaces
{
    public interface IShowModalWindowWithDownloadNewAppForAndroidController
    {
        void CheckNeedShowModalWindowWithDownloadNewAppForAndroid ();
    }
}
