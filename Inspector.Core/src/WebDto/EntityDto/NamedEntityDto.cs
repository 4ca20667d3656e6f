/*
 * Adds a Name string to the EntityDto base fields for the named entities.
 */
namespace Inspector.Core.WebDto.EntityDto
{
    public abstract class NamedEntityDto : EntityDto
    {
        public string Name { get; set; }
    }
}
