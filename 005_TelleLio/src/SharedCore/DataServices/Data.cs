/*
 * A generic SQLite repository for one entity type T, working over the app's single shared
 * connection. A caller must first run Init or SyncInit. Either one takes the connection singleton
 * and creates the whole fixed set of app tables, whatever T is. Until then, every data method
 * except GetAll logs through RepoInitialized and returns a fallback such as 0, null or an empty
 * list, without touching the database. None of the async methods awaits anything, so each runs on
 * the calling thread and returns an already-completed task.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Linq.Expressions;
using SQLite;
using SQLiteNetExtensions.Extensions;
using SharedCore.Domain;
using SharedCore.Helper;

namespace SharedCore.DataServices
{
    public class Data<T> : IBaseService<T> where T : class, new()
    {
        /// <summary>
        /// Null until Init or SyncInit assigns DatabaseConnection.Instance, so all repository
        /// objects share one connection.
        /// </summary>
        private DatabaseConnection db;

        string error_tag_not_initialized = "Database Repo not Initialized";
        string error_msg_not_initialized = "The database repository must be initialized before it can be used. Try calling Init(), SyncInit(), or even NewService() for extended db service classes.";

        /// <summary>
        /// Kept per object, not per connection, so each new repository re-runs table creation. That
        /// is harmless because sqlite-net's CreateTable only adds missing tables and columns.
        /// </summary>
        public bool Initialized;

        public Data()
        {
            Initialized = false;
        }

        public async Task<bool> Init()
        {
            if (!Initialized)
            {
                db = DatabaseConnection.Instance;

                // Each table goes through the CreateTable wrapper, so a failure for one type is
                // only printed, the remaining tables are still created, and Initialized still
                // becomes true.
                CreateTable<APPCompany>("APPCompany");
                CreateTable<BIUploadDraft>("BIUploadDraft");
                CreateTable<BINotification>("BINotification");
                CreateTable<LogItem>("LogItem");
                CreateTable<APPAddress>("APPAddress");
                CreateTable<APPCompanyLocation>("APPCompanyLocation");
                CreateTable<APPServiceCategory>("APPServiceCategory");
                CreateTable<APPService>("APPService");
                CreateTable<ServiceLocations>("ServiceLocations");
                CreateTable<ServiceUserFavorites>("ServiceUserFavorites");
                CreateTable<APPUser>("APPUser");
                CreateTable<EmployeeLocations>("EmployeeLocations");
                CreateTable<APPLoyaltyTier>("APPLoyaltyTier");
                CreateTable<APPActivityHistory>("APPActivityHistory");
                CreateTable<APPPackage>("APPPackage");
                CreateTable<APPLoyaltyPoints>("APPLoyaltyPoints");
                CreateTable<APPClassSchedule>("APPClassSchedule");
                CreateTable<APPPaymentMethod>("APPPaymentMethod");
                CreateTable<APPUserPackages>("APPUserPackages");
                CreateTable<PackagedServiceQuantity>("PackagedServiceQuantity");
                CreateTable<APPReviewItem>("APPReviewItem");

                CreateTable<APPForm>("APPForm");
                CreateTable<APPFormContent>("APPFormContent");
                CreateTable<APPFormContentPhotos>("APPFormContentPhotos");
                CreateTable<APPUserAllergy>("APPUserAllergy");               
                CreateTable<APPUserNote>("APPUserNotes");

                CreateTable<APPFormExt>("AppFormExt");

                Initialized = true;
            }

            return Initialized;
        }
        #region CreateTable
        /// <summary>
        /// The table name comes from TTable's mapping. AllImplicit lets sqlite-net infer the
        /// primary key, indexes and auto-increment from property names where attributes are absent.
        /// </summary>
        public void CreateTable<TTable>(string pTableName)
        {
            try
            {
                db.CreateTable<TTable>(CreateFlags.AllImplicit);
            }
            catch (Exception ex)
            {

                Console.WriteLine(ex.StackTrace);
            }
        }
        #endregion



        #region Asynchronous

        /// <summary>
        /// Has no RepoInitialized check. Before Init, db is null, so the call throws, and the catch
        /// turns that (like any other failure) into null rather than an empty list.
        /// </summary>
        public async Task<List<T>> GetAll()
        {
            try
            {
                return db.Table<T>().ToList();
            }
            catch (Exception ex)
            {
                return null;
            }
            
        }

        public async Task<T> GetById(long id)
        {
            if (!RepoInitialized()) { return default; }

            // Looks up by primary key and gives null when no row has that key.
            return db.Find<T>(id);
        }

        public async Task<T> GetWithChildren(long id, bool recursive = true)
        {
            if (!RepoInitialized()) { return default; }

            // Loads the row plus its SQLiteNetExtensions relationship properties; recursive also
            // loads the children's own relationships.
            return db.GetWithChildren<T>(id, recursive);
        }

        public async Task<List<T>> GetAllWithChildren(Expression<Func<T, bool>> filter = null, bool recursive = true)
        {
            try
            {
                // A null filter loads every row. An uninitialized repository gives null while a
                // failed query gives an empty list, so callers meet both.
                return (RepoInitialized()) ? db.GetAllWithChildren(filter, recursive) : null;
            }
            catch (Exception)
            {
                return new List<T>();
            }
        }

        //Upsert
        public async Task<int> InsertOrReplace(T entity)
        {
            if (!RepoInitialized()) { return 0; }

            // Update matches on the primary key and returns the rows changed; 0 means the key is
            // not stored. Example: key 5 stored gives Update 1 and no insert, while key 6 new
            // gives Update 0, then Insert adds it and returns 1.
            int result = db.Update(entity);

            if (result == 0)
            {
                result = db.Insert(entity);
            }
            return result;
        }

        //Upsert
        public async Task<int> InsertOrReplaceWithChildren(T entity)
        {
            if (!RepoInitialized()) { return 0; }

            int result = db.Update(entity);

            if (result == 0)
            {
                // InsertWithChildren returns nothing, so the result is set to 1 by hand; false
                // stops it inserting child objects as well.
                db.InsertWithChildren(entity, false);
                result = 1;
            }
            // Runs on both paths, so foreign keys and link rows are written from the entity's
            // current child properties once the row exists.
            db.UpdateWithChildren(entity);

            return result;
        }

        public async Task UpdateWithChildren(T entity)
        {
            if (!RepoInitialized()) { return; }

            db.UpdateWithChildren(entity);
        }


        public async Task<int> Insert(T entity)
        {
            if (!RepoInitialized()) { return 0; }

            return db.Insert(entity);
        }

        public async Task<int> InsertAll(List<T> entities)
        {
            try
            {
                if (!RepoInitialized()) { return 0; }

                // True wraps all inserts in one transaction, so a failure rolls back the whole
                // batch. The catch then returns 0, the same value an uninitialized repository
                // gives.
                return db.InsertAll(entities, true); ;
            }
            catch (Exception ex)
            {
                return 0;
            }
        }

        public async Task<int> Update(T entity)
        {
            if (!RepoInitialized()) { return 0; }

            return db.Update(entity);
        }

        public async Task<int> UpdateAll(List<T> entities)
        {
            try
            {
                if (!RepoInitialized()) { return 0; }

                // Same transaction rule as InsertAll: one failing row undoes the batch and yields
                // 0.
                return db.UpdateAll(entities, true); ;
            }
            catch (Exception ex)
            {
                return 0;
            }
        }


        //Delete
        public async Task<int> Delete(T entity)
        {
            if (!RepoInitialized()) { return 0; }

            return db.Delete(entity);
        }

        public async Task DeleteAll(List<T> entities)
        {
            try
            {
                if (RepoInitialized())
                {
                    // Removes only the given entities, not the whole table. Exceptions are
                    // swallowed, so callers get no sign of failure.
                    db.DeleteAll(entities);
                }
            }
            catch (Exception ex)
            {
                
            }

        }

        /// <summary>
        /// Builds one TableQuery that sqlite-net turns into SQL, with both the filter and the
        /// ordering optional. For example, Get&lt;DateTime&gt;(null, x =&gt; x.Date, false) returns
        /// every row, latest Date first. When uninitialized it gives an empty list, not null.
        /// </summary>
        public async Task<List<T>> Get<TValue>(Expression<Func<T, bool>> predicate = null, Expression<Func<T, TValue>> orderBy = null, bool orderByAsc = true)
        {
            if (RepoInitialized())
            {
                var query = db.Table<T>();

                if (predicate != null)
                {
                    query = query.Where(predicate);
                }

                if (orderBy != null)
                {
                    if (orderByAsc)
                    {
                        query = query.OrderBy(orderBy);
                    }
                    else
                    {
                        query = query.OrderByDescending(orderBy);
                    }
                }

                return query.ToList();

            }

            return new List<T>();
        }

        public async Task<T> Get(Expression<Func<T, bool>> predicate)
        {
            if (!RepoInitialized()) { return default; }

            return db.Find<T>(predicate);
        }

        public async Task<TableQuery<T>> AsQueryable()
        {
            // Returns the query without running it, so callers can add Where or OrderBy before
            // enumerating; null when uninitialized.
            return (RepoInitialized()) ? db.Table<T>() : null;
        }

        #endregion

        #region Sync

        public bool SyncInit()
        {
            if (!Initialized)
            {
                db = DatabaseConnection.Instance;

                // Unlike Init, these calls are unwrapped: one failing table throws out of
                // SyncInit, skips the tables after it and leaves Initialized false.
                db.CreateTable<APPCompany>();
                db.CreateTable<BIUploadDraft>();
                db.CreateTable<BINotification>();
                db.CreateTable<LogItem>();
                db.CreateTable<APPAddress>();
                db.CreateTable<APPCompanyLocation>();
                db.CreateTable<APPServiceCategory>();
                db.CreateTable<APPService>();
                db.CreateTable<ServiceLocations>();
                db.CreateTable<ServiceUserFavorites>();
                db.CreateTable<APPUser>();
                db.CreateTable<EmployeeLocations>();
                db.CreateTable<APPLoyaltyTier>();
                db.CreateTable<APPActivityHistory>();
                db.CreateTable<APPPackage>();
                db.CreateTable<APPLoyaltyPoints>();
                db.CreateTable<APPClassSchedule>();
                db.CreateTable<APPPaymentMethod>();
                db.CreateTable<APPUserPackages>();
                db.CreateTable<PackagedServiceQuantity>();
                db.CreateTable<APPReviewItem>();

                //Forms
                db.CreateTable<APPForm>();
                db.CreateTable<APPFormContent>();
                db.CreateTable<APPFormContentPhotos>();
                db.CreateTable<APPUserAllergy>();
                db.CreateTable<APPUserNote>();
                db.CreateTable<APPFormExt>();

                Initialized = true;
            }

            return Initialized;
        }

        public int SyncInsert(T entity)
        {
            if (!RepoInitialized()) { return 0; }

            return db.Insert(entity);

        }

        #endregion

        #region private

        /// <summary>
        /// Logs on every failed check, so each call made before Init writes another log entry.
        /// </summary>
        private bool RepoInitialized()
        {
            var isInitialized = Initialized;

            //If not initialized, log the message
            if (!isInitialized)
            {
                MasterLogger.SyncLogMsg(error_tag_not_initialized, error_msg_not_initialized);
            }

            return isInitialized;
        }

        #endregion


    }
}
