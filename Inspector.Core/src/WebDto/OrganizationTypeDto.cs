/*
 * Organization type as an integer id and a name, with no EntityDto base fields.
 */
namespace Inspector.Core.WebDto
{
    public sealed class OrganizationTypeDto
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
