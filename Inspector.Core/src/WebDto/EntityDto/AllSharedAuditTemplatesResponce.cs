/*
 * Returns shared audit templates, each tagged with an organization type string, together with
 * organization type entries that carry a key, display name and image data.
 */
namespace Inspector.Core.WebDto.EntityDto
{
    public class AllSharedAuditTemplatesResponce : ServerResponse
    {
        public SharedAuditTemplateDto[] SharedAudits { get; set; }

        public OrganizationTypeTemplateDto[] OrganizationTypeTemplates { get; set; }
    }
}
