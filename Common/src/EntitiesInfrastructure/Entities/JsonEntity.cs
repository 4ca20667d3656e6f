namespace Common.EntitiesInfrastructure.Entities
{
	/// <summary>
	/// An entity stored as JSON in the shared RowForJsonTable instead of a table of its own.
	/// </summary>
	public abstract class JsonEntity : Entity
	{
	}
}
