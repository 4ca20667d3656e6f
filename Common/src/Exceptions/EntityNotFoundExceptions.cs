/*
 * Builds a message such as "DBVersion with Id <guid> not found" from the type and the Id.
 */
using System;

namespace Common.Exceptions
{
	public class EntityNotFoundExceptions : Exception
	{
		public EntityNotFoundExceptions(Guid id, Type entityType)
			: base(entityType.Name + " with Id " + id + " not found")
		{
		}
	}
}
