/*
 * Supplies the single SQLite connection shared by the data services, created on first read of
 * Instance. The file sits in the app's personal folder, named after the package name plus "_DB",
 * and opens read-write, created if absent, with full mutex; the base class supplies the Lock()
 * that Data holds around multi-step writes.
 */
using SQLite;
using System;
using System.IO;
using Android.App;

namespace SharedCore.DataServices
{
    public sealed class DatabaseConnection : SQLiteConnectionWithLock
    {
        /// <summary>
        /// The true flag makes Lazy thread-safe, so concurrent first calls to Instance still build
        /// only one connection.
        /// </summary>
        static readonly Lazy<DatabaseConnection> _dbConnection = 
             new Lazy<DatabaseConnection>(() => new DatabaseConnection(), true);

        public static DatabaseConnection Instance
        {
            get
            {
                return _dbConnection.Value;
            }
        }


        DatabaseConnection() :
            base(new SQLiteConnectionString(Path.Combine(GetDatabaseUrl(), GetDBName()), true), 
               SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex | SQLiteOpenFlags.ReadWrite 
               )
        {
            
        }

        private static string GetDatabaseUrl()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        }

        private static string GetDBName()
        {
            var retVal = Application.Context.PackageName + "_DB";
            return retVal;

        }


    }
}
