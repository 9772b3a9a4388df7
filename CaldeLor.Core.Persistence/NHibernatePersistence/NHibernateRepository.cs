/*
 * Implements IRepository over NHibernate by sending every data call to the bound session of one
 * helper held in a static field, so all repository instances share it. Only the first construction
 * creates the helper, and later constructions ignore their configuration argument until Dispose
 * clears the field. Overloads funnel into generic forms: int-id methods call their TIdType
 * versions, batch methods loop over single-item calls, and Delete by id loads a proxy and deletes
 * that.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using NHibernate.Criterion;
using NHibernate.Linq;
using CaldeLor.Core.Persistence.Configuration;

namespace CaldeLor.Core.Persistence.NHibernatePersistence
{
    public sealed class NHibernateRepository : IRepository
    {
        private static NHibernateHelper helper;

        #region Construction/Disposal

        public NHibernateRepository(IRepositoryConfiguration repositoryConfiguration)
        {
            if (helper == null)
            {
                helper = new NHibernateHelper(repositoryConfiguration);
            }
        }

        #endregion

        #region IRepository Members

        #region Get(s)

        public TEntity Get<TEntity>(int id) where TEntity : class
        {
            return Get<TEntity, int>(id);
        }

        public TEntity Get<TEntity, TIdType>(TIdType id) where TEntity : class
        {
            // Session.Get reads from the session cache or the database at once and returns null
            // when no row has the id.
            TEntity entity = helper.Session.Get<TEntity>(id);
            return entity;
        }

        public TEntity Get<TEntity>(int id, bool returnAsProxy) where TEntity : class
        {
            if (returnAsProxy)
            {
                // Both branches end in the generic overloads; a false flag goes through
                // Get<TEntity>(id) to a plain Get.
                return Get<TEntity, int>(id, returnAsProxy);
            }

            return Get<TEntity>(id);
        }

        public TEntity Get<TEntity, TIdType>(TIdType id, bool returnAsProxy) where TEntity : class
        {
            if (returnAsProxy)
            {
                // Load returns a proxy without querying; if the row does not exist, the error
                // appears only when the proxy is first initialized.
                return helper.Session.Load<TEntity>(id);
            }

            return Get<TEntity, TIdType>(id);
        }

        public IEnumerable<TEntity> GetMany<TEntity>(IEnumerable<int> ids, bool returnAsProxy) where TEntity : class
        {
            return GetMany<TEntity, int>(ids, returnAsProxy);
        }

        public IEnumerable<TEntity> GetMany<TEntity>(IEnumerable<int> ids) where TEntity : class
        {
            return GetMany<TEntity, int>(ids, false);
        }

        public IEnumerable<TEntity> GetMany<TEntity, TIdType>(IEnumerable<TIdType> ids, bool returnAsProxy) where TEntity : class
        {
            List<TEntity> entities = new List<TEntity>();
            // The null check comes before any load, so a null sequence throws without touching the
            // session.
            if (ids == null)
            {
                throw new ArgumentNullException("ids");
            }

            foreach (TIdType id in ids)
            {
                // Results keep the order of the ids, and a missing id is not skipped. For example,
                // ids {1, 99, 3} with 99 absent and returnAsProxy false gives three entries, the
                // middle one null.
                entities.Add(Get<TEntity, TIdType>(id, returnAsProxy));
            }

            return entities;
        }

        public IEnumerable<TEntity> GetMany<TEntity, TIdType>(IEnumerable<TIdType> ids) where TEntity : class
        {
            return GetMany<TEntity, TIdType>(ids, false);
        }

        #endregion

        #region Queries

        public IQueryable<TEntity> Query<TEntity>() where TEntity : class
        {
            // The query runs against the current session when enumerated, so it must be enumerated
            // before the unit of work ends.
            return helper.Session.Query<TEntity>();
        }

        public IList FindAll(Type type)
        {
            // Loads every row of the mapped type at once as a non-generic list.
            return helper.Session.CreateCriteria(type).List();
        }

        #endregion

        #region Save(s)

        public TEntity Save<TEntity>(TEntity entity) where TEntity : class
        {
            return Save(entity, false);
        }

        public TEntity Save<TEntity>(TEntity entity, bool isMerge) where TEntity : class
        {
            if (isMerge)
            {
                // Merge copies the state onto the session's persistent instance and returns that
                // instance; the passed object stays detached, so callers should use the return
                // value.
                return helper.Session.Merge(entity);
            }

            // SaveOrUpdate inserts a transient entity or reattaches a detached one, and the same
            // object is returned.
            helper.Session.SaveOrUpdate(entity);
            return entity;
        }

        public IEnumerable<TEntity> SaveMany<TEntity>(IEnumerable<TEntity> entities) where TEntity : class
        {
            if (entities == null)
            {
                throw new ArgumentNullException("entities");
            }

            // Each entity goes through the non-merge Save, and the sequence passed in is returned
            // rather than a new list.
            foreach (TEntity entity in entities)
            {
                Save(entity);
            }

            return entities;
        }

        #endregion

        #region Delete(s)

        [SuppressMessage("Microsoft.Design", "CA1004:GenericMethodsShouldProvideTypeParameter", Justification = "Coded as designed.")]
        public int Delete<TEntity>(int id) where TEntity : class
        {
            return Delete<TEntity, int>(id);
        }

        [SuppressMessage("Microsoft.Design", "CA1004:GenericMethodsShouldProvideTypeParameter", Justification = "Coded as designed.")]
        public TIdType Delete<TEntity, TIdType>(TIdType id) where TEntity : class
        {
            // Fetching as a proxy means no select runs just to obtain an object to delete. The id
            // is returned unchanged.
            var entity = Get<TEntity, TIdType>(id, true);
            Delete(entity);

            return id;
        }

        public TEntity Delete<TEntity>(TEntity entity) where TEntity : class
        {
            // The delete is scheduled in the session and is written on flush or when EndUnitOfWork
            // commits.
            helper.Session.Delete(entity);
            return entity;
        }

        public IEnumerable<TEntity> DeleteMany<TEntity>(IEnumerable<TEntity> entities) where TEntity : class
        {
            if (entities == null)
            {
                throw new ArgumentNullException("entities");
            }

            foreach (var e in entities)
            {
                Delete(e);
            }

            return entities;
        }

        [SuppressMessage("Microsoft.Design", "CA1004:GenericMethodsShouldProvideTypeParameter", Justification = "Coded as designed.")]
        public IEnumerable<int> DeleteMany<TEntity>(IEnumerable<int> ids) where TEntity : class
        {
            return DeleteMany<TEntity, int>(ids);
        }

        [SuppressMessage("Microsoft.Design", "CA1004:GenericMethodsShouldProvideTypeParameter", Justification = "Coded as designed.")]
        public IEnumerable<TIdType> DeleteMany<TEntity, TIdType>(IEnumerable<TIdType> ids) where TEntity : class
        {
            if (ids == null)
            {
                throw new ArgumentNullException("ids");
            }

            foreach (TIdType id in ids)
            {
                // Ids are deleted one at a time; an exception stops the loop, leaving earlier
                // deletes pending in the session.
                Delete<TEntity, TIdType>(id);
            }

            return ids;
        }

        #endregion

        #region Public Methods

        public void Evict(object entity)
        {
            helper.Session.Evict(entity);
        }

        public void ForceCommit()
        {
            // Flush writes pending inserts, updates and deletes within the open transaction;
            // nothing is committed until EndUnitOfWork.
            helper.Session.Flush();
        }

        #endregion

        #region Unit of Work

        public void BeginUnitOfWork()
        {
            helper.BeginUnitOfWork();
        }

        public void EndUnitOfWork()
        {
            helper.EndUnitOfWork();
        }

        #endregion

        #region Schema Generation

        public void RegenerateSchema()
        {
            // This call is static, so it acts on the shared configuration whichever repository
            // instance makes it.
            NHibernateHelper.RegenerateSchema();
        }

        public void RegenerateSchema(int highLowSeed, int highLowBatchSize)
        {
            NHibernateHelper.RegenerateSchema(highLowSeed, highLowBatchSize);
        }

        public void DropSchema()
        {
            NHibernateHelper.DropSchema();
        }

        #endregion
        #endregion

        #region Implementation of IDisposable

        // Must dispose of the helper object since it may open a transaction and session.
        public void Dispose()
        {
            // Disposing closes the shared session factory, so other live repositories stop working
            // until a new one is constructed; once it is gone, a further Dispose has nothing to do.
            if (helper != null)
            {
                helper.Dispose();
                helper = null;
            }
        }

        #endregion
    }
}
