/*
 * Runs a repeating Timer that asks the sync controller to sync, but only while a user is logged
 * in. The sync call is moved onto the main thread through the application settings.
 */
using Common;
using Inspector.Core.Interfaces;
using JetBrains.Annotations;

namespace Inspector.Core.Services
{
    /// <summary>
    /// Service to call device job actions from portable core.
    /// </summary>
    public class JobsService : IJobsService
    {
        /// <summary>
        /// The timer is kept in a field so it stays referenced for the service's lifetime.
        /// </summary>
        private readonly Timer timer;
     
        [UsedImplicitly]
        public JobsService(IAppSessionService appSessionService, ISyncController syncController,
            IApplicationSettings applicationSettings)
        {
            this.timer = new Timer(() =>
            {
                if (appSessionService.LoginInformation == null)
                {
                    return;
                }

                //contain one async operation
                applicationSettings.BeginInvokeOnMainThread(() => syncController.TrySyncAsync());
            }, period: 3000000);
        }
    }
}
