/*
 * Named audit template with a description and a shared-template flag.
 */
namespace Inspector.Core.Entities
{
    public class AuditTemplate : NamedEntity
    {
        public string Description { get; set; }
        public bool IsSharedTemplate { get; set; }
    }
}
