/*
 * Source of the SQLite connection; Setup registers Services.SQLite as its single instance.
 */
using SQLite;

namespace Common.Interfaces
{
	public interface ISQLiteService
	{
		SQLiteConnection GetConnection();
	}
}
