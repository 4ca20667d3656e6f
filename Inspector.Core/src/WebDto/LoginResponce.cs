/*
 * Login result with an authorization flag, the organization email and nullable employee and chain
 * Guids, plus the inherited Success and Error.
 */
using System;

namespace Inspector.Core.WebDto
{
    public class LoginResponce : ServerResponse
    {
        public string OrganizationEmail { get; set; }

        public bool IsAuthorized { get; set; }

        public Guid? EmployeeId { get; set; }

        public Guid? ChainId { get; set; }
    }
}
