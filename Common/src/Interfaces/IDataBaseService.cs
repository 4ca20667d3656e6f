/*
 * Storage contract over Entity types keyed by their Guid Id, plus a Revision number that callers
 * can read. Singleton reads and writes are limited to JsonEntity types, which are stored as rows
 * of RowForJsonTable. Delete, DeleteAll and ExecuteQuery need only a parameterless constructor, so
 * they also accept types outside the Entity hierarchy.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Common.EntitiesInfrastructure.Entities;

namespace Common.Interfaces
{
	public interface IDataBaseService
	{
		int Revision { get; }
		void ClearDBAndCreateInfrastructure(bool isUpgrade = false);
		bool IsDbEmpty();
		T Get<T>(Guid id) where T : Entity, new();
		T TryGet<T>(Guid id) where T : Entity, new();
		List<T> GetAll<T>() where T : Entity, new();
		List<T> GetAll<T>(Expression<Func<T, bool>> preicate) where T : Entity, new();
		List<T> ExecuteQuery<T>(string query) where T : new();
		T GetSingleton<T>() where T : JsonEntity, new();
		T TryGetSingleton<T>() where T : JsonEntity, new();
		void SaveAsSingleton<T>(T entity) where T : JsonEntity, new();
		void Save<T>(T entity, bool setNewRevision = true) where T : Entity, new();
		void Save<T>(List<T> entities, bool setNewRevision = true) where T : Entity, new();
		void Delete<T>(Guid primaryKey) where T : new();
		void DeleteAll<T>() where T : new();
		void RunInTransaction(Action action);
	}
}
