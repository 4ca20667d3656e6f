/*
 * Holds a known server revision and the last local revision sent for an entity type, as plain
 * integers.
 */
using Common.EntitiesInfrastructure.Entities;

namespace Inspector.Core.Entities
{
    public class EntityUpdateEvent : Common.EntitiesInfrastructure.Entities.Entity
    {
        public int KnownServerRevision { get; set; }
        public int LastSendLocalRevision { get; set; }
        public string EntityType { get; set; }
    }
}
