/*
 * Contract for the app's server calls: login, sync, image upload and delete, shared audit
 * templates, report links and e-mail, push subscription, the Android update check and organization
 * registration. Unlike IRestService, these methods return DTOs directly instead of Tasks, so
 * callers block until each call finishes.
 */
using JetBrains.Annotations;
using Inspector.Core.WebDto;
using System;
using Inspector.Core.WebDto.EntityDto;

namespace Inspector.Core.Interfaces
{
    public interface IServerCommunicationService
    {
        /// <summary>
        /// setUserId is false unless the caller passes true.
        /// </summary>
        LoginResponce Login(LoginRequest request, bool setUserId = false);

        SyncResponce Sync(SyncRequest request);

        /// <summary>
        /// The request is annotated NotNull, and the same holds for DeleteImage.
        /// </summary>
        UploadImageResponse UploadImageSync([NotNull] UploadImageRequest request);

        DeleteImageResponse DeleteImage([NotNull] DeleteImageRequest request);

        AllSharedAuditTemplatesResponce GetAllSharedAuditTemplates();

        ServerResponse AuditTemplateSelected (Guid auditId, Guid chainId);

        string GetReportUrl(string reportName, Guid reportId);

        void SendReportOnEmail(string email, Guid reportId);

        void SubscribeDeviceToPush(string deviceId, Guid employeeId);

        CheckShowModalWindowWithDownloadNewAppForAndroidResponse CheckShowModalWindowWithDownloadNewAppForAndroid();

        /// <summary>
        /// Returns a nullable ErrorCode instead of a response DTO.
        /// </summary>
        ErrorCode? RegisterOrganization(OrganizationRegistrationInfoDto registrationInfo);

        OrganizationTypeDto[] GetSupportedOrgnaizationTypes();
    }
}
