/*
 * Audit template made of the inherited Id, Revision, Deleted and Name plus a free-text
 * description.
 */
namespace Inspector.Core.WebDto.EntityDto
{
    public class AuditTemplateDto : NamedEntityDto
    {
        public string Description { get; set; }
    }
}
