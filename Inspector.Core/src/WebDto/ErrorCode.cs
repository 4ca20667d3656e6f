/*
 * Numeric error codes grouped by range: 0–1 general, 100s access and licensing, 200s validation
 * and account conflicts, 300s field limits, and 1401–1500 third-party HTTP failures. Each value is
 * explicit, so the order of members in the source does not affect the numbers.
 */
namespace Inspector.Core.WebDto
{
    public enum ErrorCode
    {
        UnknownProblem = 0,
        IncorrectInputData = 1,
        WrongAccessToken = 100,
        AccessDenied = 101,
        CanNotGetAccessTokenRegistrationNotConfirmed = 102,
        LicenseIsExpired = 103,
        DtoValidationError = 200,
        EmployeeWithSameEmailExists = 201,
        OldPasswordIsWrong = 202,
        EmployeeWithSameLoginAlreadyExists = 203,
        EmployeeInOrganizationWithSamePinAlreadyExists = 204,
        CanNotRestorePasswordOrganizationWithSpecifyEmailNotFound = 205,
        /// <summary>
        /// 208 is listed before 206 and 207, so a new code in the 200s must skip 201 through 208.
        /// </summary>
        OrganizationWithSamePinExists = 208,
        EmployeeWithSpecifiedPinNotFound = 206,
        OrganizationMustContainsEmployeeCanLoginInAdminPanelRight = 207,

        TaskNameMaxLength = 300,
        TaskDescriptionMaxLength = 301,
        TaskQuestionMaxLength = 302,
        CheckListMaxName = 303,
        WeightNotInRange = 304,
        MaxValueNotInRange = 305,

        /// <summary>
        /// Third-party codes add 1000 to the HTTP status, as the trailing comments show: 401
        /// becomes 1401 and 500 becomes 1500.
        /// </summary>
        ThirdPartyUnauthorized = 1401, //401
        ThirdPartyForbidden = 1403, //403
        ThirdPartyInternalServerError = 1500 //500
    }
}
