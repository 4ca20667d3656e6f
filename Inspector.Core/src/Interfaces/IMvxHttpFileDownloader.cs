/*
 * Downloads a URL to a local path and reports success or failure through callbacks.
 */
using System;

namespace Inspector.Core.Interfaces
{
    public interface IMvxHttpFileDownloader
    {
        void RequestDownload(string url, string downloadPath, Action success, Action<Exception> error);
    }
}
