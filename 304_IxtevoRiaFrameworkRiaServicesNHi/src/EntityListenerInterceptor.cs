/*
 * Tracks which entities a session inserts, updates and deletes, keeping one group of records per
 * open transaction level. The NHibernate hooks OnSave, OnFlushDirty and OnDelete write to the
 * level at index 0. PostFlush then turns saved entity objects into ids. AfterTransactionBegin
 * pushes a new level at index 0, and AfterTransactionCompletion either drops that level on
 * rollback or folds it into the next level on commit. GetModifiedEntityIds and its helpers fold
 * all levels into three disjoint sets for callers, and LockEventListener feeds force-locked
 * entities in through AddModifiedEntity.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using log4net;
using log4net.Repository;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate;
using NHibernate.Type;

namespace Ixtevo.RiaFramework.RiaServicesNHibernate
{
    class EntityListenerInterceptor : EmptyInterceptor
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(EntityListenerInterceptor));
        /// <summary>
        /// Needed by EntityService.GetEntityId in the hooks, so SetSession must run before any
        /// change is recorded.
        /// </summary>
        private RiaSession _riaSession;

        /// <summary>
        /// The four lists are parallel stacks: index i of each holds the same transaction level,
        /// index 0 is the innermost, and the last element is the base level made by the
        /// constructor. The id sets use a version-independent comparer, so an entity counts once
        /// whatever its version.
        /// </summary>
        private readonly List<HashSet<EntityId>> _transactionDeletedEntityIds = new List<HashSet<EntityId>>();
        private readonly List<HashSet<EntityId>> _transactionUpdatedEntityIds = new List<HashSet<EntityId>>();
        /// <summary>
        /// Holds saved entity objects rather than ids because an inserted entity may have no id
        /// until it is flushed; PostFlush moves them into the id sets.
        /// </summary>
        private readonly List<List<object>> _transactionInsertedEntities = new List<List<object>>();
        private readonly List<HashSet<EntityId>> _transactionInsertedEntityIds = new List<HashSet<EntityId>>();

        internal EntityListenerInterceptor()
        {
            // Creates the base level, so the hooks have a level to write to even with no
            // transaction, and a committed outermost transaction has a level to fold into.
            AddTransactionCollections();
        }

        private void AddTransactionCollections()
        {
            // Inserting at 0 pushes the new level in front, so every First() call in the hooks
            // reaches the innermost level.
            _transactionInsertedEntities.Insert(0, new List<object>());
            _transactionInsertedEntityIds.Insert(0, new HashSet<EntityId>(EntityId.VersionIndependentComparer));
            _transactionUpdatedEntityIds.Insert(0, new HashSet<EntityId>(EntityId.VersionIndependentComparer));
            _transactionDeletedEntityIds.Insert(0, new HashSet<EntityId>(EntityId.VersionIndependentComparer));
        }

        public void SetSession(RiaSession session)
        {
            _riaSession = session;
            // Only an NHibernate-backed RiaSession is accepted; any other one throws after
            // _riaSession has already been set.
            if (!(session.PlatformSpecificSession is NHibernateSession nHibernateSession))
            {
                throw new Exception("RiaSession must contain a NHibernateISession.");
            }
            // Hands the wrapped NHibernate session to the inherited ISession overload.
            SetSession(nHibernateSession.NHibernateISession);
        }

        public override bool OnLoad(object entity, object id, object[] state, string[] propertyNames, IType[] types)
        {
            // Failures in the lifecycle callback are swallowed and never stop the load.
            if (entity is IEntityLifecycle lifecycle)
            {
                try
                {
                    lifecycle.OnEntityLoad();
                }
                catch (Exception _)
                {
                    //ignore
                }
            }
            return base.OnLoad(entity, id, state, propertyNames, types);
        }

        public override bool OnSave(object entity, object id, object[] state, string[] propertyNames, IType[] types)
        {
            // Revision entities are passed straight to the base and never enter the change sets.
            if (entity is IRevision)
            {
                return base.OnSave(entity, id, state, propertyNames, types);
            }

            if (entity is IEntityLifecycle lifecycle)
            {
                try
                {
                    lifecycle.OnEntitySave();
                }
                catch (Exception _)
                {
                    //ignore
                }
            }

            // The object itself is stored, not an id. The Contains check keeps a single entry if
            // the same instance is saved more than once.
            var insertEntities = _transactionInsertedEntities.First();
            if (!insertEntities.Contains(entity))
            {
                insertEntities.Add(entity);
            }

            return base.OnSave(entity, id, state, propertyNames, types);
        }

        public override bool OnFlushDirty(object entity, object id, object[] currentState,
            object[] previousState, string[] propertyNames, IType[] types)
        {
            if (entity is IRevision)
            {
                return base.OnFlushDirty(entity, id, currentState, previousState, propertyNames, types);
            }

            var entityId = EntityService.GetEntityId(_riaSession, entity);

            var insertedEntities  = _transactionInsertedEntities.First();
            var insertedEntityIds = _transactionInsertedEntityIds.First();
            var updatedEntityIds  = _transactionUpdatedEntityIds.First();

            // The update callback runs once per entity per level: after the first dirty flush the
            // id is in updatedEntityIds, and later flushes skip it. An entity inserted at this
            // level never enters that set, so its callback runs on every dirty flush.
            if (entity is IEntityLifecycle lifecycle && !updatedEntityIds.Contains(entityId))
            {
                try
                {
                    lifecycle.OnEntityUpdate();
                }
                catch (Exception _)
                {
                    //ignore
                }
            }

            // Changes to an entity inserted at this level stay an insert, whether the entity is
            // still pending as an object or already flushed to an id. Remove comes before Add
            // because the comparer ignores version and Add would otherwise keep the older stored
            // instance.
            if (!insertedEntityIds.Contains(entityId) && !insertedEntities.Contains(entity))
            {
                updatedEntityIds.Remove(entityId);
                updatedEntityIds.Add(entityId);
            }

            return base.OnFlushDirty(entity, id, currentState, previousState, propertyNames, types);
        }

        public override void OnDelete(object entity, object id, object[] state, string[] propertyNames, IType[] types)
        {
            if (entity is IRevision)
            {
                base.OnDelete(entity, id, state, propertyNames, types);
                return;
            }

            if (entity is IEntityLifecycle lifecycle)
            {
                try
                {
                    lifecycle.OnEntityDelete();
                }
                catch (Exception _)
                {
                    //ignore
                }
            }

            var entityId = EntityService.GetEntityId(_riaSession, entity);
            // The flag is set before the id is stored in deletedEntityIds.
            entityId.DeletedState = true;

            var insertedEntities  = _transactionInsertedEntities.First();
            var insertedEntityIds = _transactionInsertedEntityIds.First();
            var updatedEntityIds  = _transactionUpdatedEntityIds.First();
            var deletedEntityIds  = _transactionDeletedEntityIds.First();

            // If the entity was inserted at this level, the insert is cancelled and no delete is
            // recorded; the && stops at the first Remove that succeeds. Otherwise any update entry
            // is replaced by the delete. An entity inserted at an outer level is still recorded
            // here, and MergeDeletedEntityIds cancels it later.
            if (!insertedEntities.Remove(entity) && !insertedEntityIds.Remove(entityId))
            {
                updatedEntityIds.Remove(entityId);
                deletedEntityIds.Remove(entityId);
                deletedEntityIds.Add(entityId);
            }
            base.OnDelete(entity, id, state, propertyNames, types);
        }

        public override void PostFlush(ICollection entities)
        {
            MergeInsertedEntitiesIntoEntityIds();
            UpdateUpdatedEntityIds(entities);
            base.PostFlush(entities);
        }

        /// <summary>
        /// Covers every level, not only index 0, since objects saved before an inner transaction
        /// began may still be pending at an outer level. Afterwards each level's object list is
        /// empty and its id set holds the keys as they are after the flush.
        /// </summary>
        private void MergeInsertedEntitiesIntoEntityIds()
        {
            for (var i = 0; i < _transactionInsertedEntities.Count; i++)
            {
                foreach (var entity in _transactionInsertedEntities[i])
                {
                    var entityId = EntityService.GetEntityId(_riaSession, entity);
                    _transactionInsertedEntityIds[i].Remove(entityId);
                    _transactionInsertedEntityIds[i].Add(entityId);
                }

                _transactionInsertedEntities[i] = new List<object>();
            }
        }

        private void UpdateUpdatedEntityIds(ICollection entities)
        {
            HashSet<EntityId> updatedEntityIds = _transactionUpdatedEntityIds.First();
            // With no updates recorded at the current level there is nothing to refresh.
            if (!updatedEntityIds.Any())
            {
                return;
            }

            foreach (object entity in entities.Cast<object>().ToList())
            {
                if (entity is IRevision)
                {
                    continue;
                }

                var entityId = EntityService.GetEntityId(_riaSession, entity);

                // Replace old entity IDs with same key parameters but lower version.
                var removedCount =
                    updatedEntityIds.RemoveWhere(id => id.EqualsIgnoreVersion(entityId) && id.Version < entityId.Version);
                // Example: the set holds key K at version 3 and the entity is flushed as K at
                // version 4; the old id is removed and the version 4 id is added. An id with an
                // equal or higher version is left as it is.
                if (removedCount > 0)
                {
                    updatedEntityIds.Add(entityId);
                }
            }
        }

        public override void AfterTransactionBegin(ITransaction tx)
        {
            // Each new transaction gets its own level at index 0.
            AddTransactionCollections();
            base.AfterTransactionBegin(tx);
        }

        public override void AfterTransactionCompletion(ITransaction tx)
        {
            if (tx == null)
            {
                base.AfterTransactionCompletion(tx);
                return;
            }

            var rolledBack = tx.WasRolledBack;
            // A rolled-back level is discarded, so its changes vanish from every query.
            if (rolledBack)
            {
                _transactionInsertedEntities.RemoveAt(0);
                _transactionInsertedEntityIds.RemoveAt(0);
                _transactionUpdatedEntityIds.RemoveAt(0);
                _transactionDeletedEntityIds.RemoveAt(0);
            }
            else
            {
                // On commit the finished level is popped and each of its sets is folded into the
                // new index 0 level. Pending inserted objects are dropped, and only ids recorded
                // by PostFlush carry over. Inserts merge first so that updates of entities
                // inserted in the outer level stay inserts. Deletes merge last so they can cancel
                // outer inserts and updates.
                _transactionInsertedEntities.RemoveAt(0);
                var thisTransactionInsertedEntityIds = _transactionInsertedEntityIds.First();
                _transactionInsertedEntityIds.RemoveAt(0);
                MergeInsertedEntityIds(thisTransactionInsertedEntityIds, _transactionInsertedEntityIds.First());

                var thisTransactionUpdatedEntityIds = _transactionUpdatedEntityIds.First();
                _transactionUpdatedEntityIds.RemoveAt(0);
                MergeUpdatedEntityIds(thisTransactionUpdatedEntityIds, _transactionInsertedEntityIds.First(), _transactionUpdatedEntityIds.First());

                var thisTransactionDeletedEntityIds = _transactionDeletedEntityIds.First();
                _transactionDeletedEntityIds.RemoveAt(0);
                MergeDeletedEntityIds(thisTransactionDeletedEntityIds,
                    _transactionInsertedEntityIds.First(),
                    _transactionUpdatedEntityIds.First(),
                    _transactionDeletedEntityIds.First());
            }
            base.AfterTransactionCompletion(tx);
        }

        /// <summary>
        /// Remove then Add leaves the newest id instance stored, because the target's comparer
        /// ignores version.
        /// </summary>
        private static void MergeInsertedEntityIds(IEnumerable<EntityId> insertedEntityIds, HashSet<EntityId> targetInsertedEntityIds)
        {
            foreach (var insertedEntityId in insertedEntityIds)
            {
                targetInsertedEntityIds.Remove(insertedEntityId);
                targetInsertedEntityIds.Add(insertedEntityId);
            }
        }

        /// <summary>
        /// Updates of ids found in insertedEntityIds are skipped, which keeps an entity in only one
        /// set.
        /// </summary>
        private static void MergeUpdatedEntityIds(IEnumerable<EntityId> updatedEntityIds, IEnumerable<EntityId> insertedEntityIds,
            HashSet<EntityId> targetUpdatedEntityIds)
        {
            foreach (var updatedEntityId in updatedEntityIds)
            {
                if(insertedEntityIds.Contains(updatedEntityId))
                {
                    continue;
                }

                targetUpdatedEntityIds.Remove(updatedEntityId);
                targetUpdatedEntityIds.Add(updatedEntityId);
            }
        }

        /// <summary>
        /// Example: an id inserted in the outer level and deleted in the inner one is removed from
        /// insertedEntityIds and ends up in no set. An id that was only updated outside moves from
        /// updatedEntityIds to the deleted set. Both passed sets are changed in place.
        /// </summary>
        private static void MergeDeletedEntityIds(IEnumerable<EntityId> deletedEntityIds, HashSet<EntityId> insertedEntityIds,
            HashSet<EntityId> updatedEntityIds, HashSet<EntityId> targetDeletedEntityIds)
        {
            foreach (var deletedEntityId in deletedEntityIds)
            {
                if (insertedEntityIds.Contains(deletedEntityId))
                {
                    insertedEntityIds.Remove(deletedEntityId);
                }
                else
                {
                    updatedEntityIds.Remove(deletedEntityId);

                    targetDeletedEntityIds.Remove(deletedEntityId);
                    targetDeletedEntityIds.Add(deletedEntityId);
                }
            }
        }

        /// <summary>
        /// Returns ids for entities that have been deleted in the session.
        /// Is dependent on a transaction being present since overall changes gathered in the transaction.
        /// </summary>
        public IEnumerable<EntityId> GetDeletedEntityIds()
        {
            GetModifiedEntityIds(out _, out _, out var deletedEntityIds);
            return deletedEntityIds;
        }

        /// <summary>
        /// Returns ids for entities that have been inserted in the session.
        /// Is dependent on a transaction being present since overall changes gathered in the transaction.
        /// </summary>
        public IEnumerable<EntityId> GetInsertedEntityIds()
        {
            GetModifiedEntityIds(out var insertedEntityIds, out _, out _);
            return insertedEntityIds;
        }

        /// <summary>
        /// Returns ids for entities that have been updated in the session (and not inserted).
        /// Is dependent on a transaction being present since overall changes gathered in the transaction.
        /// </summary>
        public IEnumerable<EntityId> GetUpdatedEntityIds()
        {
            // Updates from every level are collected, leaving out records inserted at any level.
            var modifiedEntityIds = new HashSet<EntityId>();
            // Inserts from every level are gathered first, so an update at one level is dropped if
            // any level inserted the same entity.
            var allInsertedEntityIds = new HashSet<EntityId>(_transactionInsertedEntityIds.SelectMany(s => s), EntityId.VersionIndependentComparer);

            for (var i = 0; i < _transactionUpdatedEntityIds.Count; i++)
            {
                MergeUpdatedEntityIds(_transactionUpdatedEntityIds[i], allInsertedEntityIds, modifiedEntityIds);
            }

            return modifiedEntityIds;
        }

        public void AddModifiedEntity(object entity)
        {
            // Applies the same rule as OnFlushDirty but without the lifecycle callback: entities
            // inserted at this level are not marked as updated.
            var entityId = EntityService.GetEntityId(_riaSession, entity);

            var insertedEntities  = _transactionInsertedEntities.First();
            var insertedEntityIds = _transactionInsertedEntityIds.First();
            var updatedEntityIds  = _transactionUpdatedEntityIds.First();

            if (!insertedEntities.Contains(entity) && !insertedEntityIds.Contains(entityId))
            {
                updatedEntityIds.Remove(entityId);
                updatedEntityIds.Add(entityId);
            }
        }

        /// <summary>
        /// This will mark the specified entities as updated
        /// </summary>
        public void AddModifiedEntities(params EntityId[] entityIds)
        {
            // Only ids are available here, so only flushed inserts at the current level are
            // excluded.
            foreach (var entityId in entityIds)
            {
                var insertedEntityIds = _transactionInsertedEntityIds.First();
                var updatedEntityIds  = _transactionUpdatedEntityIds.First();

                if (!insertedEntityIds.Contains(entityId))
                {
                    updatedEntityIds.Remove(entityId);
                    updatedEntityIds.Add(entityId);
                }
            }
        }

        /// <summary>
        /// Returns the sets of inserted, updated and deleted entities.
        /// An entity will only be a part of _one_ of the sets, even if it changes e.g. from inserted
        /// to updated. Is dependent on a transaction being present since overall changes gathered in the transaction.
        /// </summary>
        /// <param name="insertedEntityIds">Inserted entities.</param>
        /// <param name="updatedEntityIds">Updated entities.</param>
        /// <param name="deletedEntityIds">Deleted entities.</param>
        public void GetModifiedEntityIds(
            out IEnumerable<EntityId> insertedEntityIds,
            out IEnumerable<EntityId> updatedEntityIds,
            out IEnumerable<EntityId> deletedEntityIds)
        {
            // Saved objects that no flush has turned into ids cannot be reported. Failures while
            // logging are ignored.
            if (_transactionInsertedEntities.Any(l => l.Count > 0))
            {
                try
                {
                    _logger.Warn("There are inserted entities without id, the session needs to be flushed first.");
                }
                catch (Exception _)
                {
                    //ignore
                }

            }

            var modifiedInsertedEntityIds = new HashSet<EntityId>(EntityId.VersionIndependentComparer);
            var modifiedUpdatedEntityIds = new HashSet<EntityId>(EntityId.VersionIndependentComparer);
            var modifiedDeletedEntityIds = new HashSet<EntityId>(EntityId.VersionIndependentComparer);
            // Levels are merged from the outermost inward, as commits would fold them, and the
            // sets ignore versions so each record appears once.
            for (var i = _transactionUpdatedEntityIds.Count - 1; i >= 0; i--)
            {
                var transactionInsertedEntityIds = _transactionInsertedEntityIds[i];
                var transactionUpdatedEntityIds = _transactionUpdatedEntityIds[i];
                var transactionDeletedEntityIds = _transactionDeletedEntityIds[i];

                // Example with two levels: the outer level updates A, and the inner level inserts
                // B and deletes A. The result is B inserted, A deleted and nothing updated.
                MergeInsertedEntityIds(transactionInsertedEntityIds, modifiedInsertedEntityIds);
                MergeUpdatedEntityIds(transactionUpdatedEntityIds, modifiedInsertedEntityIds, modifiedUpdatedEntityIds);
                // MergeDeletedEntityIds removes entries from the result sets gathered so far, so a
                // delete cancels an earlier insert or update.
                MergeDeletedEntityIds(transactionDeletedEntityIds, modifiedInsertedEntityIds, modifiedUpdatedEntityIds, modifiedDeletedEntityIds);
            }

            insertedEntityIds = modifiedInsertedEntityIds;
            updatedEntityIds = modifiedUpdatedEntityIds;
            deletedEntityIds = modifiedDeletedEntityIds;
        }

        internal void OnSessionClear()
        {
            // Only pending objects are dropped; ids already recorded by PostFlush survive a
            // session clear.
            _transactionInsertedEntities.ForEach(lst => lst.Clear());
        }
    }
}
