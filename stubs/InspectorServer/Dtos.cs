// Stands in for the Inspector backend: the request and answer shapes the app sends and reads, with
// the same JSON names as the app's WebDto classes (copied here so the server builds on its own).
using System;

namespace InspectorServer
{
    public enum ErrorCode
    {
        UnknownProblem = 0,
        IncorrectInputData = 1,
        DtoValidationError = 200,
        EmployeeWithSameEmailExists = 201,
        EmployeeWithSameLoginAlreadyExists = 203,
    }

    public enum SyncResultState { Success, LicenseExpired, AppVersionNotSupproted, SomeException, Unauthorized }

    public sealed class ErrorDto
    {
        public string Message { get; set; }
        public ErrorCode ErrorCode { get; set; }
    }

    public class ServerResponse
    {
        public bool Success { get; set; }
        public string Error { get; set; }
    }

    public class ServerRequest
    {
        public Guid? RestarauntChainId { get; set; }
        public Guid? RestarauntInfoId { get; set; }
    }

    public sealed class LoginRequest
    {
        public string Login { get; set; }
        public string Pass { get; set; }
    }

    public sealed class LoginResponce : ServerResponse
    {
        public string OrganizationEmail { get; set; }
        public bool IsAuthorized { get; set; }
        public Guid? EmployeeId { get; set; }
        public Guid? ChainId { get; set; }
    }

    public sealed class ReferralInfoDto
    {
        public string Source { get; set; }
        public string Campaign { get; set; }
        public string Content { get; set; }
        public string Keyword { get; set; }
        public string Region { get; set; }
    }

    public sealed class OrganizationRegistrationInfoDto
    {
        public string Name { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public string Phone { get; set; }
        public string OrganizationType { get; set; }
        public int OrganizationTypeId { get; set; }
        public CultureType PdfReportCultureType { get; set; }
        public ReferralInfoDto ReferralInfo { get; set; }
    }

    public sealed class OrganizationTypeDto
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    public sealed class AuditTemplateSelectedRequest
    {
        public Guid ChainId { get; set; }
        public Guid AuditId { get; set; }
    }

    public sealed class UploadImageRequest : ServerRequest
    {
        public Guid Id { get; set; }
        public string ImageData { get; set; }
        public Guid? TaskId { get; set; }
        public Guid? EmployeeId { get; set; }
        public DateTime? DateTime { get; set; }
    }

    public sealed class UploadImageResponse : ServerResponse
    {
        public string Url { get; set; }
    }

    public sealed class DeleteImageRequest : ServerRequest
    {
        public Guid ImageId { get; set; }
    }

    public sealed class CheckShowModalWindowWithDownloadNewAppForAndroidResponse
    {
        public bool ShowModalWindow { get; set; }
        public string ModalBodyText { get; set; }
        public string ModalButtonText { get; set; }
        public string DownloadAppUrl { get; set; }
    }

    public sealed class SharedAuditTemplateDto
    {
        public Guid Id { get; set; }
        public int Revision { get; set; }
        public bool Deleted { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string OrganizationType { get; set; }
    }

    public sealed class OrganizationTypeTemplateDto
    {
        public string OrganizationType { get; set; }
        public string OrganizationTypeName { get; set; }
        public string ImageData { get; set; }
    }

    public sealed class AllSharedAuditTemplatesResponce : ServerResponse
    {
        public SharedAuditTemplateDto[] SharedAudits { get; set; }
        public OrganizationTypeTemplateDto[] OrganizationTypeTemplates { get; set; }
    }
}
