/*
 * Declares a generic async data-access contract over SQLite for any entity class with a
 * parameterless constructor. It covers fetching, inserting, updating and deleting single rows or
 * lists. The "WithChildren" variants also handle related entities.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using SQLite;

namespace SharedCore.DataServices
{
    public interface IBaseService<T> where T : class, new()
    {
        // Getters
        Task<List<T>> GetAll(); // query all entities within the database
        Task<T> GetById(long id); // query an entity by the primary key id withou getting its children
        Task<T> GetWithChildren(long id, bool recursive = true); // query an entity by the primary key
        Task<List<T>> GetAllWithChildren(Expression<System.Func<T, bool>> filter = null, 
                                        bool recursive = true); // query a list of entity by properties
        // Inserts
        Task<int> InsertOrReplace(T entity); // used to insert new entity or replace existing one based the priamry key
        Task<int> InsertOrReplaceWithChildren(T entity); // used to insert new entity and its children or replace existing one based the priamry key
        /// <summary>
        /// Unlike the other writes, UpdateWithChildren and DeleteAll return a plain Task with no
        /// int result.
        /// </summary>
        Task UpdateWithChildren(T entity);
        Task<int> Insert(T entity); // used to insert new entity
        Task<int> InsertAll(List<T> entites); // used to insert set of entities

        // Updates
        Task<int> Update(T entity); // used to update exist entity
        Task<int> UpdateAll(List<T> entites); // used to update set of existing entites
        
        // Deletes
        Task<int> Delete(T entity); // used to delete specific entity from database
        Task DeleteAll(List<T> entities); // used to delete specific items from database

        /// <summary>
        /// Filters with an optional predicate and sorts by an optional key selector, ascending
        /// unless orderByAsc is false; TValue is the type of the sort key.
        /// </summary>
        Task<List<T>> Get<TValue>(Expression<System.Func<T, bool>> predicate = null, Expression<System.Func<T, TValue>> orderBy = null, bool orderByAsc = true);
        /// <summary>
        /// Returns one entity matching the predicate.
        /// </summary>
        Task<T> Get(Expression<System.Func<T, bool>> predicate);

        /// <summary>
        /// Exposes a SQLite-net TableQuery, so callers can compose their own query on top.
        /// </summary>
        Task<TableQuery<T>> AsQueryable();
    }
}
