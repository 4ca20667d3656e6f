/*
 * Remembers the push device id from the platform and sends it to the server together with the
 * logged-in employee's id. Sending needs both a stored device id and a login; if either is missing
 * the call returns without doing anything. The server call runs on a background task, and its
 * failures are swallowed, so callers never see them.
 */
using System.Threading;
using System.Threading.Tasks;
using Common.Extentions;
using Inspector.Core.Interfaces;
using JetBrains.Annotations;

namespace Inspector.Core.Services
{
    internal class PushService : IPushService
    {
        private readonly IAppSessionService _appSessionService;
        private readonly IServerCommunicationService _serverCommunicationService;
        private string _deviceId;

        [UsedImplicitly]
        public PushService(IAppSessionService appSessionService, IServerCommunicationService serverCommunicationService)
        {
            _appSessionService = appSessionService;
            _serverCommunicationService = serverCommunicationService;
        }

        /// <summary>
        /// This only stores the id; nothing is sent until SendDeviceIdToServerIfNeededSafe is
        /// called.
        /// </summary>
        public void KeepDeviceId(string deviceId)
        {
            _deviceId = deviceId;
        }

        public void SendDeviceIdToServerIfNeededSafe()
        {
            if (_deviceId.IsNullOrWhiteSpace())
            {
                return;
            }

            // The login is captured now, but _deviceId is read when the task runs, so a
            // KeepDeviceId call made in between changes the id that is sent.
            var loginInfo = _appSessionService.LoginInformation;
            if (loginInfo == null)
            {
                return;
            }

            // HideScheduler makes work started inside the task see the default scheduler as
            // current, not TaskScheduler.Default passed here. The task is started without waiting
            // for it.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    _serverCommunicationService.SubscribeDeviceToPush(_deviceId, loginInfo.AuthorizedEmployeeId);
                }
                catch
                {
                    //ignore errors when bad internt communication
                }
            }, CancellationToken.None, TaskCreationOptions.HideScheduler, TaskScheduler.Default);
        }
    }
}
