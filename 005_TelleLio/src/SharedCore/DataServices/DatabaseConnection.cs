/*
 * Gives the process one SQLite connection, built lazily and thread-safely on the first read of
 * Instance. The file lives in the personal folder, named from the Android package name plus "_DB",
 * and is opened read-write, created if missing, in full-mutex mode.
 */
using System;
using System.IO;
using SQLite;

namespace SharedCore.DataServices
{
	public sealed class DatabaseConnection : SQLiteConnectionWithLock
	{
		#region Singleton Fields

		private static readonly Lazy<DatabaseConnection> _dbConnection =
		new Lazy<DatabaseConnection>(()=> new DatabaseConnection(), true);

		public static DatabaseConnection Instance {
			get {
				return _dbConnection.Value;
			}
		}

		#endregion

		#region Constructors

		/// <summary>
		/// The trailing true stores DateTime values as ticks.
		/// </summary>
		private DatabaseConnection () : base (
			new SQLiteConnectionString(
				Path.Combine(GetDatabaseUrl (), GetDBName ()), 
				SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex,
				true)// Storeage Model
		) {}
		#endregion

		private static string GetDatabaseUrl ()
		{
			string dataFolderName = "";
			dataFolderName = Environment.GetFolderPath (Environment.SpecialFolder.Personal);
			return dataFolderName;
		}

		private static string GetDBName()
        {
			return Android.App.Application.Context.PackageName + "_DB";
		}
	}
}
