/*
 * Named role; adds nothing to NamedEntity.
 */
namespace Inspector.Core.Entities
{
    public class Role : NamedEntity
    {
    }
}
