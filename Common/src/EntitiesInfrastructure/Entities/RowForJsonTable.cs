namespace Common.EntitiesInfrastructure.Entities
{
	/// <summary>
	/// One JSON entity: its type name and its serialized body.
	/// </summary>
	public class RowForJsonTable : Entity
	{
		public string Name { get; set; }

		public string JsonBody { get; set; }
	}
}
