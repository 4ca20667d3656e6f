/*
 * Entity-level counterpart of IDataBaseService, with the same reads, saves, singletons and
 * transactions, but Save takes any IEnumerable instead of a List. It adds MarkAsDeletedAndSave,
 * which matches the Deleted flag every Entity carries, lookup of entities by Revision, and one
 * observable per entity type that publishes EntitiesChangedEventArgs. Clearing the database, the
 * emptiness check and DeleteAll are not part of it.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Common.EntitiesInfrastructure;
using Common.EntitiesInfrastructure.Entities;

namespace Common.Interfaces
{
	public interface IEntityService
	{
		int Revision { get; }
		T Get<T>(Guid id) where T : Entity, new();
		T TryGet<T>(Guid id) where T : Entity, new();
		List<T> GetAll<T>() where T : Entity, new();
		List<T> GetAll<T>(Expression<Func<T, bool>> preicate) where T : Entity, new();
		List<T> ExecuteQuery<T>(string query) where T : new();
		void MarkAsDeletedAndSave<T>(T entity) where T : Entity, new();
		void MarkAsDeletedAndSave<T>(IEnumerable<T> entities) where T : Entity, new();
		List<T> GetAllByRevision<T>(int revision) where T : Entity, new();
		T GetSingleton<T>() where T : JsonEntity, new();
		T TryGetSingleton<T>() where T : JsonEntity, new();
		void Save<T>(T entity, bool setNewRevision = true) where T : Entity, new();
		void Save<T>(IEnumerable<T> entities, bool setNewRevision = true) where T : Entity, new();
		void SaveAsSingleton<T>(T entity) where T : JsonEntity, new();
		void Delete<T>(Guid primaryKey) where T : new();
		void RunInTransaction(Action action);
		IObservable<EntitiesChangedEventArgs<TEntity>> GetEntitiesObservable<TEntity>() where TEntity : Entity;
	}
}
