/*
 * Fronts IDataBaseService: reads and deletes are forwarded unchanged, while saves are forwarded
 * and then reported as change events. GetEntitiesObservable lazily creates one observable per
 * entity type. After a save, the saved entities are dispatched to the main thread and pushed to
 * the observable registered for the save's generic type argument. Saves of types whose observable
 * was never requested produce no event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Common.Collections;
using Common.EntitiesInfrastructure;
using Common.EntitiesInfrastructure.Entities;
using Common.Interfaces;
using JetBrains.Annotations;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;

namespace Common.Services
{
	public class EntityService : IEntityService
	{
		private readonly IDataBaseService dataBaseService;
		/// <summary>
		/// Maps an entity type to its EntityEventObservable, held as object because the generic
		/// argument varies.
		/// </summary>
		private readonly Dictionary<Type, object> observablesByTypes = new Dictionary<Type, object>();

		[UsedImplicitly]
		public EntityService(IDataBaseService dataBaseService)
		{
			this.dataBaseService = dataBaseService;
		}

		public int Revision => dataBaseService.Revision;

		public T Get<T>(Guid id) where T : Entity, new() => dataBaseService.Get<T>(id);
		public T TryGet<T>(Guid id) where T : Entity, new() => dataBaseService.TryGet<T>(id);
		public List<T> GetAll<T>() where T : Entity, new() => dataBaseService.GetAll<T>();

		public List<T> GetAll<T>(Expression<Func<T, bool>> preicate) where T : Entity, new()
		{
			return dataBaseService.GetAll(preicate);
		}

		public List<T> ExecuteQuery<T>(string query) where T : new() => dataBaseService.ExecuteQuery<T>(query);

		/// <summary>
		/// Soft delete: the row stays, gets a new revision and triggers a change event.
		/// </summary>
		public void MarkAsDeletedAndSave<T>(T entity) where T : Entity, new()
		{
			entity.Deleted = true;
			Save(entity);
		}

		public void MarkAsDeletedAndSave<T>(IEnumerable<T> entities) where T : Entity, new()
		{
			var ents = entities.ToList();
			ents.ForEach(e => e.Deleted = true);
			Save<T>(ents);
		}

		public List<T> GetAllByRevision<T>(int revision) where T : Entity, new()
		{
			// Strictly greater: for 5, entities with revision 6 and up are returned.
			return dataBaseService.GetAll<T>(e => e.Revision > revision);
		}

		public T GetSingleton<T>() where T : JsonEntity, new() => dataBaseService.GetSingleton<T>();
		public T TryGetSingleton<T>() where T : JsonEntity, new() => dataBaseService.TryGetSingleton<T>();

		public void Save<T>(T entity, bool setNewRevision = true) where T : Entity, new()
		{
			dataBaseService.Save(entity, setNewRevision);
			// The event is raised only after the database save returns, so a save that throws
			// raises none.
			InvokeEntityChangedIfNeeded(entity.AsSequence());
		}

		public void Save<T>(IEnumerable<T> entities, bool setNewRevision = true) where T : Entity, new()
		{
			// Materialized once so the same entities are saved and then reported.
			List<T> ents = entities.ToList();
			dataBaseService.Save(ents, setNewRevision);
			InvokeEntityChangedIfNeeded(ents);
		}

		public void SaveAsSingleton<T>(T entity) where T : JsonEntity, new()
		{
			dataBaseService.SaveAsSingleton(entity);
			InvokeEntityChangedIfNeeded(entity.AsSequence());
		}

		/// <summary>
		/// Deletion raises no change event.
		/// </summary>
		public void Delete<T>(Guid primaryKey) where T : new() => dataBaseService.Delete<T>(primaryKey);

		public void RunInTransaction(Action action) => dataBaseService.RunInTransaction(action);

		public IObservable<EntitiesChangedEventArgs<TEntity>> GetEntitiesObservable<TEntity>() where TEntity : Entity
		{
			object observable;
			// Created on first request and reused afterwards, so all subscribers of a type share
			// one instance.
			if (!observablesByTypes.TryGetValue(typeof(TEntity), out observable))
			{
				observable = new EntityEventObservable<TEntity>();
				observablesByTypes.Add(typeof(TEntity), observable);
			}

			return (IObservable<EntitiesChangedEventArgs<TEntity>>)observable;
		}

		void InvokeEntityChangedIfNeeded<TEntity>(IEnumerable<TEntity> entities) where TEntity : Entity
		{
			List<TEntity> changedEntities = entities.ToList();
			if (!changedEntities.Any())
			{
				return;
			}

			// The observable lookup and the observer calls happen on the main thread when the
			// dispatched action runs.
			Mvx.Resolve<IMvxMainThreadDispatcher>().RequestMainThreadAction(() =>
			{
				object observable;
				if (observablesByTypes.TryGetValue(typeof(TEntity), out observable))
				{
					((IObserver<EntitiesChangedEventArgs<TEntity>>)observable).OnNext(
						new EntitiesChangedEventArgs<TEntity>(changedEntities));
				}
			});
		}

		/// <summary>
		/// Serves both as the source subscribers attach to and as the observer that
		/// InvokeEntityChangedIfNeeded feeds.
		/// </summary>
		sealed class EntityEventObservable<TEntity> : IObservable<EntitiesChangedEventArgs<TEntity>>,
			IObserver<EntitiesChangedEventArgs<TEntity>> where TEntity : Entity
		{
			readonly List<IObserver<EntitiesChangedEventArgs<TEntity>>> observers =
				new List<IObserver<EntitiesChangedEventArgs<TEntity>>>();

			public IDisposable Subscribe(IObserver<EntitiesChangedEventArgs<TEntity>> observer)
			{
				observers.Add(observer);
				// Disposing the returned handle removes one registration of this observer, again
				// on each Dispose call.
				return Disposable.Create(() => Unsubscribe(observer));
			}

			void Unsubscribe(IObserver<EntitiesChangedEventArgs<TEntity>> observer)
			{
				observers.Remove(observer);
			}

			/// <summary>
			/// Called on the main thread; a copy of the list is notified, so an observer may
			/// unsubscribe while being notified.
			/// </summary>
			public void OnNext(EntitiesChangedEventArgs<TEntity> value)
			{
				observers.ToList().ForEach(o => o.OnNext(value));
			}

			public void OnCompleted()
			{
				// Drops all observers without notifying them.
				observers.Clear();
			}

			public void OnError(Exception error)
			{
			}
		}
	}
}
