/*
 * Referral origin as five free strings for source, campaign, content, keyword and region, nested
 * inside OrganizationRegistrationInfoDto.
 */
namespace Inspector.Core.WebDto
{
    public sealed class ReferralInfoDto
    {
        public string Source { get; set; }

        public string Campaign { get; set; }

        public string Content { get; set; }

        public string Keyword { get; set; }

        public string Region { get; set; }
    }
}
