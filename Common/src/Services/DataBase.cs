/*
 * Persists entities in SQLite through one connection. Plain entities live in their own tables,
 * while JsonEntity subtypes are serialized into shared RowForJsonTable rows, keyed by Id and named
 * by type. Every save can stamp a value from a per-instance revision counter. Init seeds that
 * counter from the highest stored revision. If the stored DBVersion is missing or differs from
 * GetAppDbVersion, Init instead drops and recreates all tables. Subclasses supply the table list
 * and the version and call Init once, since a second call throws. RunInTransaction serializes
 * transactions across threads with a static lock and lets a thread nest them.
 */
using Common.EntitiesInfrastructure.Entities;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Reflection;
using Common.Interfaces;
using Common.Exceptions;
using MvvmCross.Platform;
using Newtonsoft.Json;
using Common.Collections;
using Common.EntitiesInfrastructure;
using Common.Extentions;

namespace Common.Services
{
	public abstract class DataBase : IDataBaseService
	{
		private readonly SQLiteConnection _connection;
		private bool _dbInited;
		/// <summary>
		/// Last revision handed out; it changes only through Interlocked.Increment, so concurrent
		/// saves get distinct numbers.
		/// </summary>
		private volatile int _revision;

		protected abstract Guid GetAppDbVersion();
		protected abstract List<Type> GetTableTypes();

		static readonly object lockToTransactionActions = new object();

		/// <summary>
		/// Per-thread transaction state: whether this thread holds lockToTransactionActions, and
		/// how deeply its RunInTransaction calls are nested. A ThreadStatic initializer applies on
		/// one thread only, but false and 0 are the defaults anyway.
		/// </summary>
		[ThreadStatic]
		static bool currentThreadGetLockOnTransactions = false;
		[ThreadStatic]
		static int transactionsDepth = 0;

		/*
		 * Очень ненадежный и неконсистентный способ, но SQLite
		 * НЕ дает такой возможности.
		 */
		bool TableExists(string tableName)
		{
			string result = _connection.CreateCommand(
				"SELECT name FROM sqlite_master WHERE type = 'table' AND name = @name", tableName).ExecuteScalar<string>();
			return result != null;
		}

		/// <summary>
		/// The table name looked up is the bare type name.
		/// </summary>
		protected bool TableExists(Type tableType)
		{
			string result = _connection.CreateCommand(
				"SELECT name FROM sqlite_master WHERE type = 'table' AND name = @name", tableType.Name).ExecuteScalar<string>();
			return result != null;
		}

		void DropTableByName(string tableName)
		{
			_connection.CreateCommand("DROP TABLE IF EXISTS sqlite_master.@name", tableName).ExecuteQuery<string>();
		}

		void DropTableIfExist(Type tableType)
		{
			_connection.CreateCommand("DROP TABLE IF EXISTS " + tableType.Name).ExecuteQuery<string>();
		}

		void CreateTable(Type tableType)
		{
			_connection.CreateTable(tableType);
		}

		private int CalcaulteRevision()
		{
			// For table types A and B this builds SELECT Max(Revision) as MaxRevision FROM (SELECT
			// Revision FROM A UNION SELECT Revision FROM B) as Revision, so every listed table
			// needs a Revision column; if the scalar comes back null, Convert.ToInt32 yields 0.
			string commandString =
				GetTableTypes().Select(t => "SELECT Revision FROM " + t.Name).Join(" UNION ");

			commandString = "SELECT Max(Revision) as MaxRevision FROM (" + commandString +
			                ") as Revision";

			return Convert.ToInt32(_connection.CreateCommand(commandString).ExecuteScalar<string>());
		}

		protected DataBase(ISQLiteService sqLite)
		{
			_connection = sqLite.GetConnection();
		}

		public int Revision => _revision;

		protected void Init()
		{
			if (_dbInited)
			{
				throw new InvalidOperationException("db is inited");
			}

			// A consistent store keeps its rows and only reseeds the revision counter; otherwise
			// every table is dropped and recreated, losing all rows.
			if (IsDbConsistent())
			{
				InitDatabase();
			}
			else
			{
				ClearDBAndCreateInfrastructure(true);
			}

			_dbInited = true;
		}

		private int IncrementAndGetRevision()
		{
			return Interlocked.Increment(ref _revision);
		}

		bool IsDbConsistent()
		{
			// The JSON row table must exist before the DBVersion singleton, itself read through
			// the JSON rows, can be loaded.
			bool dbExist = TableExists(typeof(RowForJsonTable));

			if (!dbExist)
			{
				return false;
			}

			DBVersion version = TryGetSingleton<DBVersion>();
			if (version == null)
			{
				return false;
			}

			return version.Version == GetAppDbVersion();
		}

		public virtual void ClearDBAndCreateInfrastructure(bool isUpgrade = false)
		{
			RegenerateAllTabels();
			CreateInfrastructureTabels();
		}

		public virtual bool IsDbEmpty()
		{
			bool empty = true;
			// Stops at the first table type whose table exists, so empty means no listed table
			// exists at all, regardless of row counts.
			foreach (Type tableType in GetTableTypes())
			{
				if (TableExists(tableType))
				{
					empty = false;
					break;
				}
			}

			return empty;
		}

		protected virtual void InitDatabase()
		{
			_revision = CalcaulteRevision();
		}

		void RegenerateAllTabels()
		{
			GetTableTypes().ForEach(t =>
			{
				DropTableIfExist(t);
				CreateTable(t);
			});
		}

		protected virtual void CreateInfrastructureTabels()
		{
			// Storing the current version makes the next IsDbConsistent check pass; this save also
			// consumes a revision.
			Save(new DBVersion { Version = GetAppDbVersion() });
		}

		static bool IsJsonEntity<T>()
		{
			return typeof(JsonEntity).GetTypeInfo().IsAssignableFrom(typeof(T).GetTypeInfo());
		}

		public T Get<T>(Guid id) where T : Entity, new()
		{
			// Duplicate ids make SingleOrDefault throw; a missing id raises
			// EntityNotFoundExceptions.
			T entity = GetAll<T>(e => e.Id == id).SingleOrDefault();

			if (entity == null)
			{
				throw new EntityNotFoundExceptions(id, typeof(T));
			}

			return entity;
		}

		public T TryGet<T>(Guid id) where T : Entity, new()
		{
			return GetAll<T>(e => e.Id == id).SingleOrDefault();
		}

		public List<T> GetAll<T>() where T : Entity, new()
		{
			if (!IsJsonEntity<T>())
			{
				return _connection.Table<T>().ToList();
			}

			string entityName = typeof(T).Name;
			// Loads every JSON row, keeps those whose Name is the type name, and deserializes each
			// into T in memory.
			return GetAll<RowForJsonTable>().Where(e => e.Name.Equals(entityName))
				.Select(row => (T)JsonConvert.DeserializeObject(row.JsonBody, typeof(T))).ToList();
		}

		public List<T> GetAll<T>(Expression<Func<T, bool>> preicate) where T : Entity, new()
		{
			if (!IsJsonEntity<T>())
			{
				// sqlite-net translates the expression into a SQL WHERE clause here.
				return _connection.Table<T>().Where(preicate).ToList();
			}

			string entityName = typeof(T).Name;

			var rows = GetAll<RowForJsonTable>()
				.Where(e => e.Name.Equals(entityName));

			// For JSON entities the predicate runs in memory after deserializing every row of this
			// type.
			Func<T, bool> compiledPredicate = preicate.Compile();

			return rows.Select(row => (T)JsonConvert.DeserializeObject(row.JsonBody, typeof(T)))
				.Where(e => compiledPredicate(e))
				.ToList();
		}

		public List<T> ExecuteQuery<T>(string query) where T : new()
		{
			return _connection.Query<T>(query);
		}

		public T GetSingleton<T>() where T : JsonEntity, new()
		{
			// Throws unless exactly one instance of T is stored.
			return GetAll<T>().Single();
		}

		public T TryGetSingleton<T>() where T : JsonEntity, new()
		{
			return GetAll<T>().SingleOrDefault();
		}

		public void SaveAsSingleton<T>(T entity) where T : JsonEntity, new()
		{
			string entityName = typeof(T).Name;

			// Reusing the Id of the existing row for this type makes Save update that row instead
			// of inserting a second one.
			var row = _connection.Table<RowForJsonTable>().FirstOrDefault(e => e.Name == entityName);

			if (row == null)
			{
				Save(entity);
			}
			else
			{
				entity.Id = row.Id;
				Save(entity);
			}
		}

		public void Save<T>(T entity, bool setNewRevision = true) where T : Entity, new()
		{
			if (setNewRevision)
			{
				// Assigned before serialization, so a JSON body also carries the new revision.
				entity.Revision = IncrementAndGetRevision();
			}

			if (!IsJsonEntity<T>())
			{
				_connection.InsertOrReplace(entity);
			}
			else
			{
				// JSON rows are matched by Id alone; an update keeps the row's original Name.
				RowForJsonTable row = _connection.Table<RowForJsonTable>()
					.FirstOrDefault(e => e.Id == entity.Id);
				if (row != null)
				{
					row.Revision = entity.Revision;
					row.Deleted = entity.Deleted;
					row.JsonBody = JsonConvert.SerializeObject(entity);
					_connection.Update(row);
				}
				else
				{
					row = new RowForJsonTable()
					{
						Id = entity.Id,
						Revision = entity.Revision,
						Deleted = entity.Deleted,
						Name = typeof(T).Name,
						JsonBody = JsonConvert.SerializeObject(entity)
					};
					_connection.Insert(row);
				}
			}
		}

		public void Save<T>(List<T> entities, bool setNewRevision = true) where T : Entity, new()
		{
			// An empty list opens no transaction and consumes no revision.
			if (entities.Count == 0)
			{
				return;
			}

			RunInTransaction(() =>
			{
				List<T> ents = entities.ToList();
				if (!IsJsonEntity<T>())
				{
					// Plain entities in one batch share a single revision: with the counter at 7,
					// all get 8. JSON entities go through Save one at a time, so three of them get
					// 8, 9 and 10.
					if (setNewRevision)
					{
						int newRevision = IncrementAndGetRevision();
						ents.ForEach(e => e.Revision = newRevision);
					}

					ents.ForEach(e => _connection.InsertOrReplace(e));
				}
				else
				{
					ents.ForEach(e => Save(e, setNewRevision));
				}
			});
		}

		public void Delete<T>(Guid primaryKey) where T : new()
		{
			_connection.Delete<T>(primaryKey);
		}

		public void Delete<T>(List<Guid> primaryKeys) where T : new()
		{
			if (primaryKeys.Count == 0)
			{
				return;
			}

			RunInTransaction(() => primaryKeys.ForEach(k => _connection.Delete<T>(k)));
		}

		public void DeleteAll<T>() where T : new()
		{
			_connection.DeleteAll<T>();
		}

		public void RunInTransaction(Action action)
		{
			// The flag and the depth must agree: depth is nonzero exactly while the flag is set.
			if (!currentThreadGetLockOnTransactions && transactionsDepth != 0)
			{
				throw new InvalidOperationException("Current thread not in transaction, but depth not zero");
			}

			if (currentThreadGetLockOnTransactions && transactionsDepth == 0)
			{
				throw new InvalidOperationException("Current thread in transaction, but depth is zero");
			}

			// A nested call on the thread that already holds the lock runs inside the outer SQLite
			// transaction without starting another. Depth goes 0 to 1 for the outer call, 1 to 2
			// for the nested one, then back to 1 and 0.
			if (currentThreadGetLockOnTransactions)
			{
				try
				{
					IncraseTransactionDepth();
					action();
				}
				finally
				{
					ReduceTransactionDepth();
				}
			}
			else
			{
				// The lock is static, so transactions of all DataBase instances are serialized.
				// The finally block restores the depth even if the action throws.
				lock (lockToTransactionActions)
				{
					try
					{
						IncraseTransactionDepth();
						_connection.RunInTransaction(action);
					}
					finally
					{
						ReduceTransactionDepth();
					}
				}
			}
		}

		void IncraseTransactionDepth()
		{
			if (!currentThreadGetLockOnTransactions)
			{
				currentThreadGetLockOnTransactions = true;
			}

			transactionsDepth++;
		}

		void ReduceTransactionDepth()
		{
			if (!currentThreadGetLockOnTransactions)
			{
				throw new InvalidOperationException("Can reduce transaction depth only if thread in transaction.");
			}

			transactionsDepth--;

			// Clearing the flag at depth 0 makes the next outermost call take the lock again.
			if (transactionsDepth == 0)
			{
				currentThreadGetLockOnTransactions = false;
			}
		}
	}
}
