using System;
using System.Collections.Generic;
using System.IO;
using Common.EntitiesInfrastructure.Entities;
using Common.Interfaces;
using Common.Services;
using SQLite;

namespace Inspector.Tests.Common
{
	/// <summary>A plain entity with its own table, and a JSON one, for the tests' database.</summary>
	public class Note : Entity
	{
		public string Text { get; set; }
	}

	public class Settings : JsonEntity
	{
		public string Value { get; set; }
	}

	/// <summary>Opens a SQLite file in a fresh temp folder, as the device's SQLite service does.</summary>
	public sealed class TempSQLite : ISQLiteService
	{
		public readonly string Path = System.IO.Path.Combine(Directory.CreateTempSubdirectory("inspector-db").FullName, "test.db");

		public SQLiteConnection GetConnection() =>
			new SQLiteConnection(Path, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex, false);
	}

	public sealed class TestDataBase : DataBase
	{
		public TestDataBase(ISQLiteService sqLite, Guid version) : base(sqLite)
		{
			this.version = version;
			Init();
		}

		private readonly Guid version;

		protected override Guid GetAppDbVersion() => version;

		protected override List<Type> GetTableTypes() => new List<Type> { typeof(Note), typeof(RowForJsonTable) };
	}
}
