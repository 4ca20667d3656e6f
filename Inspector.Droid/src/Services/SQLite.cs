/*
 * Opens a new SQLite connection on each call, to a file in the Personal folder named by the
 * application settings.
 */
using System;
using System.IO;
using Common.Interfaces;
using Inspector.Core.Interfaces;
using SQLite;

namespace Inspector.Droid.Services
{
    public sealed class SQLite : ISQLiteService
    {
        private readonly string dbName;

        public SQLite(IApplicationSettings applicationSettings)
        {
            dbName = applicationSettings.DataBaseName;
        }

        public SQLiteConnection GetConnection()
        {
            // The file is created if missing. FullMutex serializes access to the connection, and
            // false stores DateTime values as text instead of ticks.
            return new SQLiteConnection(
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), dbName),
                SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex,
                false);
        }
    }
}
