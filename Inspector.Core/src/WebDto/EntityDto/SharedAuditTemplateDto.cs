/*
 * Audit template with an organization type string added, as listed in
 * AllSharedAuditTemplatesResponce.
 */
namespace Inspector.Core.WebDto.EntityDto
{
    public class SharedAuditTemplateDto : AuditTemplateDto
    {
        public string OrganizationType { get; set; }
    }
}
