using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using Shared.MeterDatabase.Entities;
using Microsoft.Extensions.Caching.Memory;
using System;

namespace Shared.MeterDatabase.Repositories
{
    /// <summary>
    ///     Abstract repository, constrained to have a type with an identifier
    /// </summary>
    public abstract class Repository<T> : IRepository where T : class, IEntity, new()
    {
        /// <summary>
        ///     Database connection
        /// </summary>
        internal SQLiteDbContext DbContext;

        /// <summary>
        ///     Cache entry options with a sliding expiration of two hours
        /// </summary>
        protected MemoryCacheEntryOptions Options = new MemoryCacheEntryOptions()
            .SetSlidingExpiration(TimeSpan.FromHours(2));

        /// <summary>
        ///     CONSTRUCTOR
        /// </summary>
        internal Repository(SQLiteDbContext dbContext)
        {
            // Assigning the context under the lock means no other thread reads a half-set
            // repository.
            lock (MyLock.Instance)
            {
                Update(dbContext);
            }
        }

        /// <summary>
        ///     Get all the stored entities of the Table in the database
        /// </summary>
        /// <returns></returns>
        public virtual List<T> GetAll()
        {
            // Default read for repositories that do not override it; loads no related data.
            lock (MyLock.Instance)
            {
                return DbContext.Set<T>().ToList();
            }
        }

        /// <summary>
        ///     Inserts the relevant entities to SQLiteDB
        /// </summary>
        /// <param name="entity"></param>
        public virtual void Insert(T entity)
        {
            // Checking and adding happen under one lock so two threads cannot both add the same
            // entity.
            lock (MyLock.Instance)
            {
                // If element is not tracked by the context,
                // then add it
                if (DbContext.Entry(entity).State == EntityState.Detached)
                {
                    // Only starts tracking the entity; nothing is written until the context saves
                    // changes.
                    DbContext.Add(entity);
                }
            }
        }

        /// <summary>
        ///     Removes the relevant entities from SQLiteDB
        /// </summary>
        /// <param name="entity"></param>
        public virtual void Remove(T entity)
        {
            // Check and remove happen together under the lock, matching Insert.
            lock (MyLock.Instance)
            {
                // If element is found in DB,
                // then remove it
                if (DbContext.Entry(entity).IsKeySet)
                {
                    // Only marks the entity for deletion; the row is removed when the context
                    // saves changes.
                    DbContext.Remove(entity);
                }
            }
        }

        /// <summary>
        ///     Sets the database context used by the repository
        /// </summary>
        /// <param name="dbContext"></param>
        public async void Update(SQLiteDbContext dbContext)
        {
            // Swapping the context under the lock stops a query from seeing it change mid-run.
            lock (MyLock.Instance)
            {
                // Every later call on this repository uses the new context; the old one is not
                // disposed here.
                DbContext = dbContext;
            }
        }
    }
}
