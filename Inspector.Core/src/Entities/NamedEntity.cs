/*
 * Base for entities with a Name; ToString appends the name to the base text.
 */
using Common.EntitiesInfrastructure.Entities;

namespace Inspector.Core.Entities
{
    public abstract class NamedEntity : Entity
    {
        public string Name { get; set; }

        public override string ToString()
        {
            return base.ToString() + "Name = " + Name;
        }
    }
}
