/*
 * Asks the server whether to show a download-new-app prompt and, if so, shows an alert whose
 * button opens the returned download URL. The request runs on the thread pool, and the response is
 * handled on the caller's synchronization context. Once a response has arrived, later calls on the
 * same instance do nothing, while a failed request leaves it free to retry.
 */
using System.Threading;
using System.Threading.Tasks;
using Inspector.Core.Interfaces;
using Inspector.Core.WebDto;

namespace Inspector.Core.Controllers
{
	public class ShowModalWindowWithDownloadNewAppForAndroidController : IShowModalWindowWithDownloadNewAppForAndroidController
    {
	    private readonly IServerCommunicationService _communicationService;
	    private readonly IPopUpController _popUpController;
	    /// <summary>
	    /// Set only when a response arrives, not when the request starts.
	    /// </summary>
	    private bool checkedEarlier = false;

	    public ShowModalWindowWithDownloadNewAppForAndroidController(
		    IServerCommunicationService communicationService,
		    IPopUpController popUpController)
	    {
		    _communicationService = communicationService;
		    _popUpController = popUpController;
	    }

	    public void CheckNeedShowModalWindowWithDownloadNewAppForAndroid()
	    {
		    if (checkedEarlier)
			    return;

			Task.Factory
		        .StartNew(_communicationService.CheckShowModalWindowWithDownloadNewAppForAndroid, CancellationToken.None, TaskCreationOptions.AttachedToParent, TaskScheduler.Default)
		        .ContinueWith(t =>
		        {
			        // Calls made before the first response each start a request, and this second
			        // check lets only the first response handled here show the alert.
			        if (checkedEarlier)
				        return;

					var response = t.Result;
			        checkedEarlier = true;
			        if (!response.ShowModalWindow)
				        return;

			        // No cancel button is passed, and the callback opens the URL whatever bool it
			        // receives.
			        _popUpController.ShowAlertWithAction(
				        response.ModalBodyText, response.ModalButtonText,
				        null,
				        b =>
				        {
					        _popUpController.OpenUrl(response.DownloadAppUrl);
				        }
			        );
				}, CancellationToken.None, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.FromCurrentSynchronizationContext());
		}
	}
}
