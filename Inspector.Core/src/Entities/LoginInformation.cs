/*
 * Stored login state: authorized employee id, credentials, organization and last report e-mail, a
 * logged-out flag, a chain id and a template-sharing permission.
 */
using System;
using Common.EntitiesInfrastructure.Entities;

namespace Inspector.Core.Entities
{
    public class LoginInformation : JsonEntity
    {
        public Guid AuthorizedEmployeeId { get; set; }
        public string Login { get; set; }
        public string Password { get; set; }
        public string OrganizationEmail { get; set; }
        public string LastUsedReportEmail { get; set; }
        public bool LoggedOut { get; set; }
        public Guid ChainId { get; set; }

        public bool CanShareTemplates { get; set; }
    }
}
