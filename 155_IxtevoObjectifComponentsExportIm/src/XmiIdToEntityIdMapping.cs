/*
 * Maps the XMI ids read during an import to the ids of the entities created or matched for them.
 * One XMI id can hold several entries with different parents, and each entry carries a
 * MergedInIteration flag. ClearIterationFlag resets these flags so a new pass can mark entries
 * again, and AddXmiIdToEntityIdMapping marks existing entries or adds new ones. A second map keeps
 * external entity ids, which the first TryGetEntityByXmiId overload uses as a fallback; Clear
 * empties both maps.
 */
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    public class XmiIdToEntityIdMapping
    {
        #region Fields

        /// <summary>
        /// Per XMI id, the entries in insertion order; the GetEntityId overload without a parent
        /// always picks the first.
        /// </summary>
        private readonly Dictionary<string, IList<EntityImportInfo>>
            _xmiIdToEntityIdMapping = new Dictionary<string, IList<EntityImportInfo>>();

        /// <summary>
        /// One entry per external XMI id; the first registration is kept.
        /// </summary>
        private readonly Dictionary<string, EntityImportInfo> _xmiIdToExternalEntityMapping =
            new Dictionary<string, EntityImportInfo>();

        #endregion Fields

        #region Methods

        public void Clear()
        {
            _xmiIdToEntityIdMapping.Clear();
            _xmiIdToExternalEntityMapping.Clear();
        }

        public void ClearIterationFlag()
        {
            // Only the primary map is reset; external entries keep their flag.
            foreach (EntityImportInfo entityImportInfo in _xmiIdToEntityIdMapping.Values.SelectMany(list => list))
            {
                entityImportInfo.MergedInIteration = false;
            }
        }

        /// <summary>
        /// Add new mapping.
        /// </summary>
        /// <param name="xmiId">For this XmiId.</param>
        /// <param name="entityId">The created entityId.</param>
        /// <param name="parentId">The created parent entityId.</param>
        /// <param name="isNew">the current entity is a new entity</param>
        /// <param name="context"></param>
        public void AddXmiIdToEntityIdMapping(string xmiId, object entityId, object parentId, bool isNew, ImportContextBase context)
        {
            IList<EntityImportInfo> entityIds;
            // Example: the first call for "X" with entity 5 and parent 1 creates [5/1, merged].
            // After ClearIterationFlag, a second 5/1 call finds the unmerged entry and marks it. A
            // further 5/1 call in the same pass finds only merged entries, so it adds a second 5/1
            // entry and reports "X" through context.MultipleVariantsXmiEntities.
            if (!TryGetEntityIdsByXmiId(xmiId, context, out entityIds))
            {
                // Add new element to mapping.
                EntityImportInfo entity = new EntityImportInfo { EntityId = entityId, ParentEntityId = parentId, IsNew = isNew, MergedInIteration = true };
                _xmiIdToEntityIdMapping.Add(xmiId, new List<EntityImportInfo> { entity });
            }
            else
            {
                EntityImportInfo entity;

                // Parents are compared with Equals, so boxed values of equal content match; a null
                // parent matches only entries whose parent is also null.
                if (parentId != null)
                {
                    entity = entityIds.FirstOrDefault(i => parentId.Equals(i.ParentEntityId) && Equals(i.EntityId, entityId) && !i.MergedInIteration);
                }
                else
                {
                    entity = entityIds.FirstOrDefault(i => i.ParentEntityId == null && Equals(i.EntityId, entityId) && !i.MergedInIteration);
                }
                if (entity != null)
                {
                    entity.MergedInIteration = true;
                }
                else
                {
                    entityIds.Add(new EntityImportInfo { EntityId = entityId, ParentEntityId = parentId, IsNew = isNew, MergedInIteration = true });
                    context.MultipleVariantsXmiEntities.Add(xmiId);
                }
            }
        }

        /// <summary>
        /// Add new mapping.
        /// </summary>
        /// <param name="xmiId">External XmiId.</param>
        /// <param name="entityId">The created entityId.</param>
        /// <param name="context"></param>
        public void AddXmiIdToExternalEntityMapping(string xmiId, object entityId, ImportContextBase context)
        {
            EntityImportInfo entity;
            // A repeated XMI id is ignored even when entityId differs, so the first mapped id
            // stays.
            if (_xmiIdToExternalEntityMapping.TryGetValue(xmiId, out entity))
            {
                return;
            }

            // Add new element to mapping for special external entities.
            entity = new EntityImportInfo { EntityId = entityId, MergedInIteration = true };
            _xmiIdToExternalEntityMapping.Add(xmiId, entity);
        }

        /// <summary>
        /// Looks in the primary map first and uses its first entry, whatever the parent; only an
        /// XMI id missing there falls back to the external map. An entry with a null entity id
        /// makes EntityManager build a new entity instead of loading one.
        /// </summary>
        public bool TryGetEntityByXmiId<TEntityType>(string xmiId, ImportContextBase context, out TEntityType entity) where TEntityType : class
        {
            entity = default(TEntityType);
            IList<EntityImportInfo> entityIds;
            if (_xmiIdToEntityIdMapping.TryGetValue(xmiId, out entityIds))
            {
                var entityId = GetEntityId(entityIds);
                entity = entityId != null ? EntityManager.Get<TEntityType>(entityId, context) : EntityManager.Build<TEntityType>(context);
            }
            else
            {
                EntityImportInfo externalEntityInfo;
                if (_xmiIdToExternalEntityMapping.TryGetValue(xmiId, out externalEntityInfo) && externalEntityInfo != null)
                {
                    var entityId = externalEntityInfo.EntityId;
                    entity = entityId != null ? EntityManager.Get<TEntityType>(entityId, context) : EntityManager.Build<TEntityType>(context);
                }
            }

            return entity != null;
        }

        /// <summary>
        /// Needs an entry whose parent equals parentId. When the XMI id is mapped but no entry
        /// matches that parent, a new entity is built instead of returning false.
        /// </summary>
        public bool TryGetEntityByXmiId<TEntityType>(string xmiId, object parentId, ImportContextBase context, out TEntityType entity) where TEntityType : class, new()
        {
            entity = default(TEntityType);
            IList<EntityImportInfo> entityIds;
            if (!TryGetEntityIdsByXmiId(xmiId, context, out entityIds))
            {
                return false;
            }

            var entityId = GetEntityId(entityIds, parentId);
            if (entityId != null)
            {
                entity = EntityManager.Get<TEntityType>(entityId, context);
            }
            else
            {
                entity = EntityManager.Build<TEntityType>(context);
            }

            return entity != null;
        }

        public bool TryGetEntityIdsByXmiId(string xmiId, ImportContextBase context, out IList<EntityImportInfo> entityIds)
        {
            return _xmiIdToEntityIdMapping.TryGetValue(xmiId, out entityIds);
        }

        /// <summary>
        /// True only when the XMI id is mapped and its first entry has a non-null entity id.
        /// </summary>
        public bool TryGetEntityIdByXmiId(string xmiId, out object entityId)
        {
            entityId = null;
            IList<EntityImportInfo> entityIds;

            if (!_xmiIdToEntityIdMapping.TryGetValue(xmiId, out entityIds))
            {
                return false;
            }

            entityId = GetEntityId(entityIds);

            return entityId != null;
        }

        /// <summary>
        /// Entries with a null parent never match here, even when parentId is null, because
        /// GetEntityId skips them.
        /// </summary>
        public bool TryGetEntityIdByXmiId(string xmiId, object parentId, out object entityId)
        {
            entityId = null;
            IList<EntityImportInfo> entityIds;

            if (!_xmiIdToEntityIdMapping.TryGetValue(xmiId, out entityIds))
            {
                return false;
            }

            entityId = GetEntityId(entityIds, parentId);

            return entityId != null;
        }

        /// <summary>
        /// Counts distinct XMI ids in the primary map, not their entries and not the external ids.
        /// </summary>
        public long XmiIdsCount
        {
            get { return _xmiIdToEntityIdMapping.Count; }
        }

        private static object GetEntityId(IEnumerable<EntityImportInfo> entities)
        {
            EntityImportInfo entity = entities.FirstOrDefault();

            if (entity != null)
            {
                return entity.EntityId;
            }

            return null;
        }

        private static object GetEntityId(IEnumerable<EntityImportInfo> entities, object parentId)
        {
            EntityImportInfo entity = entities.FirstOrDefault(i => i.ParentEntityId != null && i.ParentEntityId.Equals(parentId));

            if (entity != null)
            {
                return entity.EntityId;
            }

            return null;
        }

        #endregion Methods
    }
}
