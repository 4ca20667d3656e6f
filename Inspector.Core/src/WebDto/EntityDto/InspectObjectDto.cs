/*
 * Inspect object with only the inherited Id, Revision, Deleted and Name.
 */
namespace Inspector.Core.WebDto.EntityDto
{
    public class InspectObjectDto : NamedEntityDto
    {
    }
}
