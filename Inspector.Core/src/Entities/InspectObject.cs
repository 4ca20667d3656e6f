/*
 * Named object that audits inspect; adds nothing to NamedEntity.
 */
namespace Inspector.Core.Entities
{
    public class InspectObject : NamedEntity
    {
    }
}
