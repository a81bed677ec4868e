/*
 * Runs validation after an import on the entities the session reports as created or updated,
 * limited to those that are top-level imported entities. Each failure is recorded as an invalid
 * Validation conflict. Validate maps the stringified ids of ImportedTopLevelEntities to their
 * identifiers. It then loads each matching modified entity through EntityManager.Get and calls
 * Validate when the entity implements NHibernate's IValidatable. An exception either propagates or
 * becomes a conflict and makes the result false. AddConflict builds a Validation conflict
 * directly, matching an existing entry by entity id alone.
 */
using System.Linq;
 
using log4net;
 
using Ixtevo.RiaFramework.RiaServices;
 
using NHibernate.Classic;
 
using System;
using System.Collections.Generic;

using RiaViewData = Ixtevo.RiaFramework.RiaViewData;
 
namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    public static class EntityValidator
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(EntityValidator));
 
        /// <summary>
        /// Collects failures as conflicts instead of throwing.
        /// </summary>
        public static bool Validate(RiaSession session, ImportContextBase importContextBase)
        {
            return Validate(session, importContextBase, false);
        }
 
        public static bool Validate(RiaSession session, ImportContextBase importContextBase, bool throwValidationExceptions)
        {
            var result = true;
 
            var createdIds = new List<RiaViewData.EntityId>();
            var updatedIds = new List<RiaViewData.EntityId>();
            var deletedIds = new List<RiaViewData.EntityId>();
 
            // Fills the three lists with the ids of entities the session has created, updated or
            // deleted. Deleted ids are not validated further.
            EntityService.GetModifiedEntityIds(session, createdIds, updatedIds, deletedIds);
 
            var importedTopLevelEntityIdentifierMap = new Dictionary<string, EntityIdentifier>();
 
            foreach (var importedTopLevelEntity in importContextBase.ImportedTopLevelEntities)
            {
                // Keyed by the id's string form so it can be matched against
                // RiaViewData.EntityId.Id.
                var otherId = importedTopLevelEntity.EntityId.ToString();
 
                // When several top-level entries share an id, the first one is kept.
                if (importedTopLevelEntityIdentifierMap.TryGetValue(otherId, out _))
                {
                    continue;
                }
 
                importedTopLevelEntityIdentifierMap.Add(otherId, importedTopLevelEntity);
            }
 
            // Union removes ids that compare equal, so an entity both created and updated is
            // validated once.
            foreach (var createdOrUpdatedEntityId in createdIds.Union(updatedIds))
            {
                if (!importedTopLevelEntityIdentifierMap.TryGetValue(createdOrUpdatedEntityId.Id, out var entityIdentifier))
                {
                    // this created or updated entity is not part of the import at the top level
                    // we only have to validate the import relevant entities
                    continue;
                }
 
                try
                {
                    var entity = EntityManager.Get(entityIdentifier.Type, entityIdentifier.EntityId, importContextBase);
 
                    // Entities that do not implement IValidatable pass without a check.
                    if (entity is IValidatable)
                    {
                        (entity as IValidatable).Validate();
                    }
                }
                catch (Exception exception)
                {
                    // A bare throw rethrows the original exception with its stack trace.
                    if (throwValidationExceptions)
                    {
                        throw;
                    }
 
                    // The loop goes on, so every failing entity gets its own conflict before false
                    // is returned.
                    result = false;
 
                    // Passes LastRevisionId -1, isInvalid true and no reference re-evaluation,
                    // with the exception message as the description. Going through ConflictHelper
                    // means an existing entry with the same xmi id and parent only has its kind
                    // changed.
                    ConflictHelper.AddConflict(entityIdentifier.XmiId, entityIdentifier.Type, entityIdentifier.EntityId, new Dictionary<string, string>(), entityIdentifier.Parent, -1, XmiImportConflictKind.Validation, exception.Message, true, false, importContextBase);
                }
            }
 
            return result;
        }
 
        /// <summary>
        /// Unlike ConflictHelper, this matches any existing entry with the same entity id, whatever
        /// its xmi id or parent.
        /// </summary>
        internal static void AddConflict(string xmiId, Type entityType, object entityId, EntityIdentifier parentIdentifier, string description, ImportContextBase context)
        {
            // Built the same way as in ConflictHelper: parent "10," and entity 7 give "10,7,".
            var hierarchicalEntityId = $"{(parentIdentifier != null ? parentIdentifier.HierarchicalEntityId : string.Empty)}{entityId},";
 
            var existingConflict = context.EntitiesToMerge.FirstOrDefault(e => e.EntityId.Equals(entityId));
 
            if (existingConflict != null)
            {
                // An existing entry becomes a Validation conflict with reference re-evaluation
                // switched off. Its description and invalid flag are left unchanged.
                existingConflict.ConflictKind = XmiImportConflictKind.Validation;
                existingConflict.ReEvaluateReferences = false;
                return;
            }
 
            // New entries are always invalid Validation conflicts with no attributes and
            // LastRevisionId -1.
            var conflictInformation = new ConflictInformation
            {
                XmiId = xmiId,
                EntityId = entityId,
                Attributes = new Dictionary<string, string>(),
                LastRevisionId = -1L,
                ParentIdentifier = parentIdentifier,
                HierarchicalEntityId = hierarchicalEntityId,
                HierarchicalEntityTypeId = ImportEntityHelper.GetHierarchicalEntityTypeId(parentIdentifier, entityType),
                ParentElementHierarchicalEntityId = ImportEntityHelper.GetParentElementHierarchicalEntityId(parentIdentifier, hierarchicalEntityId),
                EntityType = entityType,
                ConflictKind = XmiImportConflictKind.Validation,
                OverrideTarget = false,
                IsAutomaticallyResolved = false,
                Description = description,
                IsInvalid = true,
                CheckCanDeleteInContext = false,
                ReEvaluateReferences = false
            };
 
            context.EntitiesToMerge.Add(conflictInformation);
        }
    }
}
