/*
 * Declares the generic asynchronous data-access contract for one entity type T stored through
 * SQLite, where T must be a class with a parameterless constructor so rows can be materialized.
 * The WithChildren variants also take related objects, with recursion on by default. Filtered
 * reads take expression predicates and an optional ordering key, and AsQueryable hands back a
 * SQLite table query for further composition.
 */
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace SharedCore.DataServices
{
    public interface IBaseService<T> where T : class, new()
    {
        // Basic Options
        Task<List<T>> GetAll();

        Task<T> GetById(long id);

        Task<T> GetWithChildren(long id, bool recursive = true);

        Task<List<T>> GetAllWithChildren(Expression<Func<T, bool>> filter = null, bool recursive = true);

        #region Save / Update / Delete

        Task<int> InsertOrReplace(T entity);

        Task<int> InsertOrReplaceWithChildren(T entity);

        Task UpdateWithChildren(T entity);

        Task<int> Insert(T entity);

        Task<int> InsertAll(List<T> entites);

        Task<int> Update(T entity);

        Task<int> UpdateAll(List<T> entites);

        Task<int> Delete(T entity);

        Task DeleteAll(List<T> entities);

        #endregion

        #region Get Filtered List

        Task<List<T>> Get<TValue>(Expression<Func<T, bool>> predicate = null,
            Expression<Func<T, TValue>> orderBy = null, bool orderByAsc = true);

        Task<T> Get(Expression<Func<T, bool>> predicate);

        Task<TableQuery<T>> AsQueryable();

        #endregion
    }
}
