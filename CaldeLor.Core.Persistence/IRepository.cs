/*
 * Declares the data-access contract the rest of the program codes against: loading entities by id
 * singly or in batches, LINQ and criteria queries, saving and deleting, bracketing work in units,
 * and creating or dropping the database schema. Id overloads come in pairs, an int form and a
 * generic TIdType form, and NHibernateRepository routes each int form to its generic counterpart.
 * Data calls are meant to run between BeginUnitOfWork and EndUnitOfWork, because the NHibernate
 * implementation throws InvalidOperationException when a session is requested outside one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace CaldeLor.Core.Persistence
{
    public interface IRepository : IDisposable
    {
        [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Get", Justification = "Get is the appropriate name for this method.")]
        TEntity Get<TEntity>(int id) where TEntity : class;

        [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Get", Justification = "Get is the appropriate name for this method.")]
        TEntity Get<TEntity, TIdType>(TIdType id) where TEntity : class;

        /// <summary>
        /// With returnAsProxy true, the NHibernate implementation returns a lazy proxy from
        /// Session.Load instead of querying at once, so a missing row only surfaces when the proxy
        /// is first used.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Get", Justification = "Get is the appropriate name for this method.")]
        TEntity Get<TEntity>(int id, bool returnAsProxy) where TEntity : class;

        [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Get", Justification = "Get is the appropriate name for this method.")]
        TEntity Get<TEntity, TIdType>(TIdType id, bool returnAsProxy) where TEntity : class;

        IEnumerable<TEntity> GetMany<TEntity>(IEnumerable<int> ids) where TEntity : class;

        IEnumerable<TEntity> GetMany<TEntity>(IEnumerable<int> ids, bool returnAsProxy) where TEntity : class;

        IEnumerable<TEntity> GetMany<TEntity, TIdType>(IEnumerable<TIdType> ids) where TEntity : class;

        IEnumerable<TEntity> GetMany<TEntity, TIdType>(IEnumerable<TIdType> ids, bool returnAsProxy) where TEntity : class;

        IQueryable<TEntity> Query<TEntity>() where TEntity : class;
        IList FindAll(Type type);

        TEntity Save<TEntity>(TEntity entity) where TEntity : class;

        TEntity Save<TEntity>(TEntity entity, bool isMerge) where TEntity : class;

        IEnumerable<TEntity> SaveMany<TEntity>(IEnumerable<TEntity> entities) where TEntity : class;

        /// <summary>
        /// Returns the id that was passed in, not a count of deleted rows.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1004:GenericMethodsShouldProvideTypeParameter", Justification = "Coded as designed.")]
        int Delete<TEntity>(int id) where TEntity : class;

        [SuppressMessage("Microsoft.Design", "CA1004:GenericMethodsShouldProvideTypeParameter", Justification = "Coded as designed.")]
        TIdType Delete<TEntity, TIdType>(TIdType id) where TEntity : class;

        TEntity Delete<TEntity>(TEntity entity) where TEntity : class;

        IEnumerable<TEntity> DeleteMany<TEntity>(IEnumerable<TEntity> entities) where TEntity : class;

        [SuppressMessage("Microsoft.Design", "CA1004:GenericMethodsShouldProvideTypeParameter", Justification = "Coded as designed.")]
        IEnumerable<int> DeleteMany<TEntity>(IEnumerable<int> ids) where TEntity : class;

        [SuppressMessage("Microsoft.Design", "CA1004:GenericMethodsShouldProvideTypeParameter", Justification = "Coded as designed.")]
        IEnumerable<TIdType> DeleteMany<TEntity, TIdType>(IEnumerable<TIdType> ids) where TEntity : class;

        void Evict(object entity);

        /// <summary>
        /// Flushes pending changes to the database; the transaction itself is committed only by
        /// EndUnitOfWork.
        /// </summary>
        void ForceCommit();

        void BeginUnitOfWork();

        void EndUnitOfWork();

        void RegenerateSchema();

        /// <summary>
        /// The seed and batch size are stored as the shared high-low generator settings before the
        /// schema is rebuilt.
        /// </summary>
        void RegenerateSchema(int highLowSeed, int highLowBatchSize);

        void DropSchema();
    }
}
