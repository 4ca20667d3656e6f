/*
 * Organization type entry with a key, a display name and image data held as a string; it has no Id
 * or Revision.
 */
namespace Inspector.Core.WebDto.EntityDto
{
    public class OrganizationTypeTemplateDto
    {
        public string OrganizationType { get; set; }

        public string OrganizationTypeName { get; set; }

        public string ImageData { get; set; }
    }
}
