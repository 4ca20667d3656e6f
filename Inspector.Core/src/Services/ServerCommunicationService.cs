using System;
using System.IO;
using System.Linq;
using System.Net;
using Inspector.Core.Interfaces;
using Inspector.Core.WebDto;
using Inspector.Core.WebDto.EntityDto;
using JetBrains.Annotations;
using MvvmCross.Platform.Platform;
using Newtonsoft.Json;
using Plugin.Connectivity;

namespace Inspector.Core.Services
{
    /// <inheritdoc />
    [UsedImplicitly]
    public sealed class ServerCommunicationService : IServerCommunicationService
    {
        private readonly IApplicationSettings _applicationSettings;

        private readonly IRestService _restService;

        private readonly ILocaleService _localeService;

        private readonly IAnalyticService _analyticService;

        /// <inheritdoc />
        public ServerCommunicationService([NotNull] IApplicationSettings applicationSettings, IRestService restService, ILocaleService localeService, IAnalyticService analyticService)
        {
            _applicationSettings = applicationSettings;
            _restService = restService;
            _localeService = localeService;
            _analyticService = analyticService;
        }

        private bool isEnternetConnected;

        #region Metods to contact with server

        /// <inheritdoc />
        public LoginResponce Login(LoginRequest request, bool setUserId = false)
        {
            if (setUserId)
            {
                // The analytics user id is set before the login call, so it is recorded even when
                // login fails.
                _analyticService.SetUserId(request.Login);
            }
            return SendPostRequestToServerSync<LoginResponce, LoginRequest>("Login", request);
        }

        /// <inheritdoc />
        public SyncResponce Sync(SyncRequest request)
        {
            // Sync responses are requested with gzip because they can be large.
            return SendPostRequestToServerSync<SyncResponce, SyncRequest>("Sync", request, true);
        }

        /// <inheritdoc />
        public UploadImageResponse UploadImageSync([NotNull] UploadImageRequest request)
        {
            // Blocks on the async call with .Result; any failure, including the offline check,
            // surfaces as an AggregateException.
            return _restService.SendPostRequest<UploadImageResponse, UploadImageRequest>(_applicationSettings.ServerUrl,
                $"{imagesController}/{"upload_image"}",
                request).Result;
        }

        /// <inheritdoc />
        public DeleteImageResponse DeleteImage([NotNull] DeleteImageRequest request)
        {
            return _restService.SendPostRequest<DeleteImageResponse, DeleteImageRequest>(_applicationSettings.ServerUrl,
                $"{imagesController}/{"delete_image"}",
                request).Result;
        }

        /// <inheritdoc />
        public AllSharedAuditTemplatesResponce GetAllSharedAuditTemplates()
        {
            var url = _applicationSettings.ServerUrl + "/InspectorAPI/GetAllSharedAuditTemplates";
            // Passed as getParam, so the final URL is
            // ".../GetAllSharedAuditTemplates/?cultureType=..." with a slash before the query.
            var getParam = $"?cultureType={_localeService.DeviceCultureType}";
            return _restService.SendGetRequest<AllSharedAuditTemplatesResponce>(url, getParam).Result;
        }

        /// <inheritdoc />
        public ServerResponse AuditTemplateSelected(Guid auditId, Guid chainId)
        {
            var request = new AuditTemplateSelectedRequest()
            {
                AuditId = auditId,
                ChainId = chainId
            };
            return SendPostRequestToServerSync<ServerResponse, AuditTemplateSelectedRequest>("AuditTemplateSelected", request);
        }

        /// <inheritdoc />
        public string GetReportUrl(string reportName, Guid reportId)
        {
            // Only builds the link; no request is sent and no connectivity check is made.
            return $"{_applicationSettings.ServerUrl}/{pdfReportsController}/{reportName}/{reportId}";
        }

        /// <inheritdoc />
        public void SendReportOnEmail(string email, Guid reportId)
        {
            var url = $"{_applicationSettings.ServerUrl}/{pdfReportsController}/{"SendAuditReport"}";
            // The email is URL encoded, so characters such as '+' or '&' in it stay part of it.
            var getParam = $"?auditId={reportId}&email={Uri.EscapeDataString(email)}";
            _restService.SendGetRequestWithoutAnswer(url, getParam);
        }

        /// <inheritdoc />
        public void SubscribeDeviceToPush(string deviceId, Guid employeeId)
        {
            var url = _applicationSettings.ServerUrl + "/" + inspectorController + "/SubscribeDeviceToPush";
            // deviceId goes into the query unencoded; the call blocks until the server answers.
            var getParam = $"?deviceId={deviceId}&employeeId={employeeId}&cultureType={_localeService.DeviceCultureType}";
            _restService.SendGetRequestWithoutAnswer(url, getParam);
        }

        /// <inheritdoc />
        public ErrorCode? RegisterOrganization(OrganizationRegistrationInfoDto registrationInfo)
        {
            var url = $"{_applicationSettings.ServerUrl}/common/register_organization";
            try
            {
                // The response body is deserialized but discarded; success is signalled by
                // returning null.
                _restService.SendPostRequest<OrganizationRegistrationInfoDto, OrganizationRegistrationInfoDto>(url,
                    registrationInfo).Wait();
            }
            catch (AggregateException ae)
            {
                // Only a WebException carrying a server response is turned into the server's error
                // code, and its body must be an ErrorDto JSON; any other failure is an unknown problem.
                var webException = ae.Flatten().InnerExceptions
                    .OfType<WebException>()
                    .FirstOrDefault();
                if (webException?.Response != null)
                {
                    using (var sr = new StreamReader(webException.Response.GetResponseStream()))
                    {
                        var error = JsonConvert.DeserializeObject<ErrorDto>(sr.ReadToEnd());
                        return error.ErrorCode;
                    }
                }
                return ErrorCode.UnknownProblem;
            }
            // Null means success.
            return null;
        }

        /// <inheritdoc />
        public OrganizationTypeDto[] GetSupportedOrgnaizationTypes()
        {
            // Unlike the other GET methods this builds the full URL itself, so the query follows
            // the path directly with no extra slash.
            var url = string.Format("{0}/{1}/get_supported_organization_types?culture_type={2}",
                         _applicationSettings.ServerUrl,
                         commonController,
                         _localeService.DeviceCultureType);
            return _restService.SendGetRequest<OrganizationTypeDto[]>(url).Result;
        }
        #endregion

        #region private methods

        /// <summary>
        /// Sends the get request to server synchronously.
        /// when we are waiting for async operations end we can get somw exceptions like
        /// "Unhandled Exception: System.ObjectDisposedException: cannot access a disposed object
        /// "that may be becouse RequestService async method is waightig for SteamReader object that is finished using
        /// and we call dispose method on this steamReader. 
        /// </summary>
        /// <typeparam name="TResult">The type of the result.</typeparam>
        /// <param name="action">The action.</param>
        /// <param name="param">The parameter.</param>
        /// <returns></returns>
        private TResult SendGetRequestToServerSync<TResult>([NotNull] string action, [CanBeNull] string param = null)
        {
            // With param set, the path is "InspectorAPI/{action}/{param}"; without it,
            // "InspectorAPI/{action}".
            return _restService.SendGetRequest<TResult>(
                _applicationSettings.ServerUrl,
                param == null ? $"{inspectorController}/{action}" : $"{inspectorController}/{action}/{param}").Result;
        }

        /// <summary>
        /// Sends the post request synchronously.
        /// when we are waiting for async operations end we can get somw exceptions like
        /// "Unhandled Exception: System.ObjectDisposedException: cannot access a disposed object
        /// "that may be becouse RequestService async method is waightig for SteamReader object that is finished using
        /// and we call dispose method on this steamReader. 
        /// </summary>
        /// <typeparam name="TResult">The type of the t result.</typeparam>
        /// <typeparam name="TRequest">The type of the t request.</typeparam>
        /// <param name="action">The action.</param>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        private TResult SendPostRequestToServerSync<TResult, TRequest>([NotNull] string action, [NotNull] TRequest request, bool acceptGzip = false)
        {
            // All InspectorAPI POST actions go through here as
            // "{ServerUrl}/InspectorAPI/{action}", blocking until the result arrives.
            return _restService.SendPostRequest<TResult, TRequest>(
                _applicationSettings.ServerUrl,
                $"{inspectorController}/{action}",
                request,
                acceptGzip).Result;
        }
        #endregion

        private const string inspectorController = "InspectorAPI";

        private const string pdfReportsController = "PdfReports";

        private const string imagesController = "Images";

        private const string commonController = "common";

        /// <inheritdoc />
        public CheckShowModalWindowWithDownloadNewAppForAndroidResponse CheckShowModalWindowWithDownloadNewAppForAndroid()
        {
            var url = _applicationSettings.ServerUrl + "/InspectorAPI/CheckShowModalWindowWithDownloadNewAppForAndroid";
            var getParam = $"?cultureType={_localeService.DeviceCultureType}";
            // Blocks with .Result like the other synchronous wrappers, so errors arrive wrapped in
            // an AggregateException.
            return _restService.SendGetRequest<CheckShowModalWindowWithDownloadNewAppForAndroidResponse>(url, getParam).Result;
        }
    }
}
