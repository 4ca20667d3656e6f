using System;
using SQLite;

namespace Common.EntitiesInfrastructure.Entities
{
	/// <summary>
	/// Base of every stored entity: a new one gets its own Id, so callers never set it.
	/// </summary>
	public abstract class Entity
	{
		[PrimaryKey]
		public Guid Id { get; set; } = Guid.NewGuid();

		public int Revision { get; set; }

		public bool Deleted { get; set; }
	}
}
