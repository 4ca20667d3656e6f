/*
 * Limits parallel file downloads: requests go into a FIFO queue, and at most the configured number
 * run at once. Finishing a request, whether it succeeds or fails, frees its slot and starts the
 * next queued one. All changes to the queue and the running set go through the base class's lock
 * helper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Inspector.Core.Interfaces;
using MvvmCross.Platform.Core;

namespace Inspector.Core.Services
{
    public class MvxHttpFileDownloader : MvxLockableObject, IMvxHttpFileDownloader
    {
        private const int DefaultMaxConcurrentDownloads = 20;

        private readonly int _maxConcurrentDownloads;

        /// <summary>
        /// Used as a set of the running requests; the bool value is always true.
        /// </summary>
        private readonly Dictionary<MvxFileDownloadRequest, bool> _currentRequests =
            new Dictionary<MvxFileDownloadRequest, bool>();

        private readonly Queue<MvxFileDownloadRequest> _queuedRequests =
            new Queue<MvxFileDownloadRequest>();

        /// <summary>
        /// A limit of zero or less never lets a request start.
        /// </summary>
        public MvxHttpFileDownloader(int maxConcurrentDownloads = DefaultMaxConcurrentDownloads)
        {
            _maxConcurrentDownloads = maxConcurrentDownloads;
        }

        public void RequestDownload(string url, string downloadPath, Action success, Action<Exception> error)
        {
            var request = new MvxFileDownloadRequest(url, downloadPath);
            request.DownloadComplete += (sender, args) =>
            {
                // The slot is freed before the caller's callback runs, so a callback that requests
                // another download is counted against the current load.
                OnRequestFinished(request);
                success?.Invoke();
            };

            request.DownloadFailed += (sender, args) =>
            {
                OnRequestFinished(request);
                error?.Invoke(args.Value);
            };

            RunSyncOrAsyncWithLock(() =>
            {
                _queuedRequests.Enqueue(request);
                // When all slots are busy the request stays queued until OnRequestFinished starts
                // it.
                if (_currentRequests.Count < _maxConcurrentDownloads)
                {
                    StartNextQueuedItem();
                }
            });
        }

        #region Internal implementation

        private void OnRequestFinished(MvxFileDownloadRequest request)
        {
            RunSyncOrAsyncWithLock(() =>
            {
                _currentRequests.Remove(request);

                if (_queuedRequests.Any())
                {
                    StartNextQueuedItem();
                }
            });
        }

        private void StartNextQueuedItem()
        {
            // A cheap check before taking the lock. The count is checked again inside the lock
            // because another request may have taken the slot in between.
            if (_currentRequests.Count >= _maxConcurrentDownloads)
                return;

            RunSyncOrAsyncWithLock(() =>
            {
                if (_currentRequests.Count >= _maxConcurrentDownloads)
                    return;
                if (!_queuedRequests.Any())
                    return;

                var currentRequest = _queuedRequests.Dequeue();
                // The request is recorded as running before Start, so a completion event always
                // finds it in the set to remove.
                _currentRequests.Add(currentRequest, true);
                currentRequest.Start();
            });
        }

        #endregion Internal implementation
    }
}
