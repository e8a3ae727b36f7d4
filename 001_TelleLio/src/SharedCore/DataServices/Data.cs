using SharedCore.Domain;
using SharedCore.Helper;
using SQLite;
using SQLiteNetExtensions.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace SharedCore.DataServices
{
    /// <summary>
    /// Normal Synchronous or Asynchronous data service.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class Data<T> : IBaseService<T> where T : class, new()
    {
        /// <summary>
        /// Shared singleton connection, assigned only by Init or SyncInit; every operation reaches
        /// the database through it.
        /// </summary>
        private DatabaseConnection db;
        /// <summary>
        /// Stays false until a table-creation pass has run; each operation checks it and returns
        /// null or 0 (or an empty result) instead of touching the database.
        /// </summary>
        public bool Initialized;

        string error_tag_not_initialized = "Database Repo not Initialized";
        string error_msg_not_initialized = "The database repository must be initialized before it can be used. Try calling Init(), SyncInit(), or even NewService() for extended db service classes.";

        public Data()
        {
            Initialized = false;
        }

        /// <summary>
        /// Create all the tables
        /// </summary>
        /// <returns></returns>
        public async Task<bool> Init()
        {
            if (Initialized == false)
            {
                // The connection must be assigned before any CreateTable call, because CreateTable
                // uses db directly.
                db = DatabaseConnection.Instance;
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
                // The name argument is not used by CreateTable, so this table is still named after
                // the APPUserNote type, not "APPUserNotes".
                CreateTable<APPUserNote>("APPUserNotes");
                CreateTable<APPFormExt>("AppFormExt");

                // Set even when some CreateTable calls failed, since CreateTable swallows its
                // exceptions; a failed table only shows up on first use.
                Initialized = true;
            }
            return Initialized;
        }

        /// <summary>
        /// Synchronous Create a DB Table for a given object
        /// </summary>
        public void CreateTable<T>(string pTableName)
        {
            try
            {
                // AllImplicit lets SQLite-net infer the primary key and indexes from property
                // names instead of attributes. Creating an existing table only migrates it, so
                // repeated calls are harmless.
                db.CreateTable<T>(CreateFlags.AllImplicit);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Asynchronous - Get ALL -  Get all DB records by type of object
        /// </summary>
        public async Task<List<T>>GetAll()
        {
            List<T> retVal;
            try
            {
                // No initialization check here: before Init, db is null and this throws instead of
                // returning an empty list.
                retVal =  db.Table<T>().ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return retVal;
        }

        /// <summary>
        /// Asynchronous Get By Id - Get a record from the DB by type of object
        /// </summary>
        public async Task<T> GetById(long id)
        {
            if (RepoInitialized() == false)
            {
                return null;
            } 
            else
            {
                return db.Find<T>(id);
            }          
        }

        /// <summary>
        /// Asynchronous Get with children - Get a record from the DB by type of object
        /// </summary>
        public async Task<T> GetWithChildren(long id, bool recursive = true)
        {
            if (RepoInitialized() == false)
            {
                return null;
            }
            else
            {
                return db.GetWithChildren<T>(id, recursive);
            }
        }

        /// <summary>
        /// Get all with children
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="recursive"></param>
        /// <returns></returns>
        public async Task<List<T>> GetAllWithChildren(Expression<Func<T, bool>> filter = null, bool recursive = true)
        {
            List<T> retVal;
            try
            {
                // Returns null when not initialized, but an empty list when the query throws, so
                // callers must handle both.
                retVal = RepoInitialized() ? db.GetAllWithChildren<T>(filter, recursive) : null;
            }
            catch (Exception ex)
            {
                return new List<T>();
            }
            return retVal;
        }

        /// <summary>
        /// Insert OR replace a record - Asynchronous
        /// </summary>
        public async Task<int> InsertOrReplace(T entity)
        {
            // Tries Update first and falls back to Insert when no row matched the primary key, so
            // the result is 1 either way for a single row.
            if (RepoInitialized() == true)
            {
                var result = db.Update(entity);

                if (result == 0)
                {
                    return db.Insert(entity);
                }

                return result;
            }

            return 0;
            
        }

        public async Task<int> InsertOrReplaceWithChildren(T entity)
        {
            if (RepoInitialized() == true)
            {
                // Every thread shares the one connection: a write that runs in a transaction holds
                // its lock, or two transactions interleave and one is left open, its writes lost.
                using var dbLock = db.Lock();
                var result = db.Update(entity);

                if (result == 0)
                {
                    // Children are not inserted here; the UpdateWithChildren call below still runs
                    // in both branches and writes the relationships.
                    db.InsertWithChildren(entity, false);
                    result = 1;
                } 

               db.UpdateWithChildren(entity);

                return result;
            }

            return 0;
        }
        
        public async Task UpdateWithChildren(T entity)
        {
            if (RepoInitialized() == true)
            {
                using var dbLock = db.Lock();
                db.UpdateWithChildren(entity);
            }
        }


        /// <summary>
        /// Insert generic entitity
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public async Task<int> Insert(T entity)
        {           
            if (RepoInitialized())
            {
                return db.Insert(entity);
            }
            return 0;
        }

        /// <summary>
        /// Insert bulk DB details
        /// </summary>
        public async Task<int> InsertAll(List<T> entities)
        {
            try
            {
                // The true argument wraps the whole batch in one transaction, so a failing row
                // rolls back every row in the list.
                if (RepoInitialized() == false) return 0;
                using var dbLock = db.Lock();
                return db.InsertAll(entities, true);
            }
            catch (Exception ex)
            {
                throw ex;
            }
           
        }

        /// <summary>
        /// Update DB details
        /// </summary>
        public async Task<int> Update(T entity)
        {
            return RepoInitialized() ? db.Update(entity) : 0;
        }

        /// <summary>
        /// Update DB details
        /// </summary>
        public async Task<int> UpdateAll(List<T> entities)
        {
            try
            {
                if (RepoInitialized() == false) return 0;
                using var dbLock = db.Lock();
                return db.UpdateAll(entities, true);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Delete DB details
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public async Task<int> Delete(T entity)
        {
            return RepoInitialized() ? db.Delete(entity) : 0;
        }

        /// <summary>
        /// Delete bulk DB details
        /// </summary>
        /// <param name="entities"></param>
        /// <returns></returns>
        public async Task DeleteAll(List<T> entities)
        {
            try
            {

                if (RepoInitialized())
                {
                    // Runs without cascading to children; related rows stay in their own tables.
                    using var dbLock = db.Lock();
                    db.DeleteAll(entities, false);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }           
        }

        #region Utility

        /// <summary>
        /// Asynchronous select all for the db provided a where clause, order by clause. 
        /// If both are omitted, all records will be returned. 
        /// Omit the where but specify an order by to sort all records. 
        /// </summary>
        public async Task<List<T>> Get<TValue>(Expression<Func<T, bool>> predicate = null, Expression<Func<T, TValue>> orderBy = null, bool orderByAsc = true)
        {
            var retVal = new List<T>();
            try
            {
                
                if (RepoInitialized())
                {
                    var query = db.Table<T>();

                    if (predicate != null)
                    {
                        query = query.Where(predicate);
                    }

                    // Ordering is only applied when a key selector is given; with no predicate and
                    // no order, every row comes back in table order.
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
                    retVal = query.ToList();
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return retVal;
        }

        /// <summary>
        /// Asynchronous get record for a given predicate 
        /// </summary>
        public async Task<T> Get(Expression<Func<T, bool>> predicate)
        {
            if (RepoInitialized() == false)
            {
                return null;
            }
            else
            {
                // Returns the first matching row, or null when nothing matches.
                return db.Find<T>(predicate);
            }
        }

        /// <summary>
        /// Get AsQueryable DB
        /// </summary>
        /// <returns>Queryable DB for database implementation</returns>
        
        public async Task<TableQuery<T>> AsQueryable()
        {
            // The query is lazy; it only runs against the database when the caller enumerates it.
            return RepoInitialized() ? db.Table<T>() : null;
        }


        /// <summary>
        /// Syncronous Init method that can be empoloyed on the split seconds of the app startup that must have the data initialized before use.
        /// </summary>
        /// <returns></returns>

        public bool SyncInit()
        {
            // Same table set as Init, but exceptions propagate, so a bad mapping fails startup
            // instead of being logged and skipped.
            if (Initialized == false)
            {
                db = DatabaseConnection.Instance;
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

        /// <summary>
        /// Syncronously insert a generic record
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public int SyncInsert(T entity)
        {
            if (RepoInitialized() == false)
            {
                return 0;
            }


            return db.Insert(entity);
        }

        /// <summary>
        /// Logs every time an operation is attempted before initialization, then reports the state
        /// so the caller can return its default.
        /// </summary>
        private bool RepoInitialized()
        {
            var isInit = Initialized;
            if (isInit == false)
            {
                MasterLogger.SyncLogMsg(error_tag_not_initialized,error_msg_not_initialized);
            }
            return isInit;
        }
        #endregion
    }    
}
