/*
 * Carries the entities of one type that changed, as the list the publisher passed in.
 */
using System.Collections.Generic;
using Common.EntitiesInfrastructure.Entities;

namespace Common.EntitiesInfrastructure
{
	public class EntitiesChangedEventArgs<T> where T : Entity
	{
		public EntitiesChangedEventArgs(List<T> changedEntities)
		{
			ChangedEntities = changedEntities;
		}

		public List<T> ChangedEntities { get; }
	}
}
