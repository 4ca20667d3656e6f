using System;

namespace Common.EntitiesInfrastructure.Entities
{
	/// <summary>
	/// The schema version the stored tables were made for.
	/// </summary>
	public class DBVersion : JsonEntity
	{
		public Guid Version { get; set; }
	}
}
