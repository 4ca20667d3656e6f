using System;
using SQLite;

namespace Common.EntitiesInfrastructure.Entities
{
	/// <summary>
	/// Base of every stored entity: a new one gets its own Id, so callers never set it. Two
	/// entities of one type with the same Id are equal, however often they were loaded.
	/// </summary>
	public abstract class Entity
	{
		[PrimaryKey]
		public Guid Id { get; set; } = Guid.NewGuid();

		public int Revision { get; set; }

		public bool Deleted { get; set; }

		public override bool Equals(object obj) => obj is Entity other && other.GetType() == GetType() && other.Id == Id;

		public override int GetHashCode() => Id.GetHashCode();
	}
}
