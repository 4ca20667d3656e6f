/*
 * Registration data for a new organization: name, email, password and phone, the organization type
 * as both a string and an int id, a culture for PDF reports, and nested referral details.
 */
namespace Inspector.Core.WebDto
{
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
}
