/*
 * Keeps the import's conflict list, context.EntitiesToMerge, up to date. The shorter overloads
 * fill in defaults and pass everything to the widest AddConflict, which may skip a conflict,
 * update a matching entry, or append a new ConflictInformation. Every lookup first narrows the
 * list to entries with the same entity id. It then matches either on xmi id plus the parent's
 * hierarchical xmi id, or on the parent's hierarchical entity id. The list is shared state, so
 * call order matters: a DeletedInSource arriving after a DeletedInTarget for the same id is
 * ignored. An Attribute conflict also drops an earlier DeletedInSource entry under the same
 * parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
 
namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    public static class ConflictHelper
    {
        /// <summary>
        /// Plain conflict: empty message, not invalid, target not overridden, not automatically
        /// resolved.
        /// </summary>
        internal static void AddConflict(string xmiId, Type entityType, object entityId, Dictionary<string, string> attributes, EntityIdentifier parentIdentifier, long lastRevisionId, XmiImportConflictKind conflictKind, bool reEvaluateReferences, ImportContextBase context)
        {
            AddConflict(xmiId, entityType, entityId, attributes, parentIdentifier, lastRevisionId, conflictKind, string.Empty, false, reEvaluateReferences, context, false, false);
        }
 
        /// <summary>
        /// Like the plain overload, but with a message and an invalid flag, as used for validation
        /// failures.
        /// </summary>
        internal static void AddConflict(string xmiId, Type entityType, object entityId, Dictionary<string, string> attributes, EntityIdentifier parentIdentifier, long lastRevisionId, XmiImportConflictKind conflictKind, string message, bool isInvalid, bool reEvaluateReferences, ImportContextBase context)
        {
            AddConflict(xmiId, entityType, entityId, attributes, parentIdentifier, lastRevisionId, conflictKind, message, isInvalid, reEvaluateReferences, context, false, false);
        }
 
        /// <summary>
        /// Records a conflict already marked as automatically resolved. Only overrideTarget is
        /// passed through; the description is empty.
        /// </summary>
        internal static void AddAutomaticallyResolvedConflict(string xmiId, Type entityType, object entityId, Dictionary<string, string> attributes, EntityIdentifier parentIdentifier, long lastRevisionId, XmiImportConflictKind conflictKind, bool reEvaluateReferences, ImportContextBase context, bool overrideTarget)
        {
            AddConflict(xmiId, entityType, entityId, attributes, parentIdentifier, lastRevisionId, conflictKind, string.Empty, false, reEvaluateReferences, context, overrideTarget, true);
        }
 
        /// <summary>
        /// Leaves both checkCanDeleteInContext and the reference-validation flag false.
        /// </summary>
        internal static void AddConflict(string xmiId, Type entityType, object entityId, Dictionary<string, string> attributes, EntityIdentifier parentIdentifier, long lastRevisionId, XmiImportConflictKind conflictKind, string description, bool isInvalid, bool reEvaluateReferences, ImportContextBase context, bool overrideTarget, bool isAutomaticallyResolved)
        {
            AddConflict(xmiId, entityType, entityId, attributes, parentIdentifier, lastRevisionId, conflictKind, description, isInvalid, reEvaluateReferences, context, overrideTarget, isAutomaticallyResolved, false, false);
        }
 
        /// <summary>
        /// Sets HasReferenceValidationConflict on the new entry, so
        /// TryGetIntermediaryReferenceConflict can find it later.
        /// </summary>
        internal static void AddReferenceValidationConflict(string xmiId, Type entityType, object entityId, Dictionary<string, string> attributes, EntityIdentifier parentIdentifier, long lastRevisionId, XmiImportConflictKind conflictKind, string description, bool isInvalid, bool reEvaluateReferences, ImportContextBase context, bool overrideTarget, bool isAutomaticallyResolved)
        {
            AddConflict(xmiId, entityType, entityId, attributes, parentIdentifier, lastRevisionId, conflictKind, description, isInvalid, reEvaluateReferences, context, overrideTarget, isAutomaticallyResolved, false, true);
        }
 
        /// <summary>
        /// Central entry point. It returns early for deletions that are redundant, updates an entry
        /// that matches on xmi id and parent, and otherwise appends a new entry.
        /// </summary>
        internal static void AddConflict(string xmiId, Type entityType, object entityId, Dictionary<string, string> attributes, EntityIdentifier parentIdentifier, long lastRevisionId, XmiImportConflictKind conflictKind, string description, bool isInvalid, bool reEvaluateReferences, ImportContextBase context, bool overrideTarget, bool isAutomaticallyResolved, bool checkCanDeleteInContext, bool isReferenceValidationConflict)
        {
            // The parent's hierarchical id is followed by this entity id and a comma. With parent
            // "10,20," and entity 35 this gives "10,20,35,"; with no parent it gives "35,".
            var hierarchicalEntityId = $"{(parentIdentifier != null ? parentIdentifier.HierarchicalEntityId : string.Empty)}{entityId},";
            // Materialised once, so the same snapshot serves the deletion check, the xmi id match
            // and the Attribute cleanup.
            var entitiesWithEntityId = context.EntitiesToMerge.Where(e => e.EntityId.Equals(entityId)).ToList();
 
            // Once an object is marked for deletion, there is no use in adding a merge deviance entity.
            // Unless that the entity actually does not exists in the target (and thus is not deleted).
            if (conflictKind == XmiImportConflictKind.DeletedInSource)
            {
                if (entitiesWithEntityId.Any(ci => ci.ConflictKind == XmiImportConflictKind.DeletedInTarget))
                {
                    return;
                }
 
                // Unboxes entityId as long, so in this branch the id must be a boxed long.
                if (context.NewEntityIds.Any(key => key == (long)entityId))
                {
                    return;
                }
            }
 
            // Per xmiid and parent suffices (e.g. different Calculations could have the same Tag, but in that case the parents would be different).
            ConflictInformation existingConflict = entitiesWithEntityId.FirstOrDefault(ci => ci.XmiId == xmiId &&  parentIdentifier != null &&  ci.ParentIdentifier.HierarchicalXmiId == parentIdentifier.HierarchicalXmiId);
 
            // When parentIdentifier is null, no entry can match, and a new entry is always
            // appended.
            if (existingConflict != null)
            {
                // A FileStream conflict only raises the flag on the existing entry and keeps its
                // kind. A later kind, for example Attribute, would otherwise overwrite an earlier
                // one.
                if (conflictKind == XmiImportConflictKind.FileStream)
                {
                    existingConflict.HasFileStreamConflict = true;
                    return;
                }
 
                // Only the kind changes. Description, attributes, invalid flag and the other
                // fields keep the values from the first call.
                existingConflict.ConflictKind = conflictKind;
 
                return;
            }
 
            if (conflictKind == XmiImportConflictKind.Attribute)
            {
                // Only the first entry with the same entity id and parent hierarchical entity id
                // is looked at. It is removed only if that entry is DeletedInSource.
                var existingDevianceConflict = entitiesWithEntityId.FirstOrDefault(ci => parentIdentifier != null && parentIdentifier.HierarchicalEntityId == ci.ParentIdentifier.HierarchicalEntityId);
                
                if (existingDevianceConflict != null && existingDevianceConflict.ConflictKind == XmiImportConflictKind.DeletedInSource )
                {
                    context.EntitiesToMerge.Remove(existingDevianceConflict);
                }
            }
 
            // Hierarchical type id and parent element id are derived from the parent chain by
            // ImportEntityHelper.
            var conflictInformation = new ConflictInformation
            {
                ReEvaluateReferences = reEvaluateReferences,
                XmiId = xmiId,
                EntityId = entityId,
                Attributes = attributes,
                LastRevisionId = lastRevisionId,
                ParentIdentifier = parentIdentifier,
                HierarchicalEntityId = hierarchicalEntityId,
                HierarchicalEntityTypeId = ImportEntityHelper.GetHierarchicalEntityTypeId(parentIdentifier, entityType),
                ParentElementHierarchicalEntityId = ImportEntityHelper.GetParentElementHierarchicalEntityId(parentIdentifier, hierarchicalEntityId),
                EntityType = entityType,
                ConflictKind = conflictKind,
                OverrideTarget = overrideTarget,
                IsAutomaticallyResolved = isAutomaticallyResolved,
                Description = description,
                IsInvalid = isInvalid,
                CheckCanDeleteInContext = checkCanDeleteInContext,
                HasFileStreamConflict = conflictKind == XmiImportConflictKind.FileStream,
                HasReferenceValidationConflict = isReferenceValidationConflict
            };
 
            // Appended at the end, so the FirstOrDefault lookups elsewhere find the oldest entry
            // for a key.
            context.EntitiesToMerge.Add(conflictInformation);
        }
 
        /// <summary>
        /// Removes the first entry with this entity id under the same parent hierarchical entity
        /// id, whatever its kind. With a null parent nothing is removed.
        /// </summary>
        internal static void RemoveMergeDevianceEntityDeleteInSourceConflict(ImportContextBase context, object entityId, EntityIdentifier parentIdentifier)
        {
            var existingConflict = context.EntitiesToMerge.Where(e => e.EntityId.Equals(entityId)).ToList()
                .FirstOrDefault(ci => parentIdentifier != null && parentIdentifier.HierarchicalEntityId == ci.ParentIdentifier.HierarchicalEntityId);
 
            if (existingConflict != null)
            {
                context.EntitiesToMerge.Remove(existingConflict);
            }
        }
 
        /// <summary>
        /// Looks only at entries flagged HasReferenceValidationConflict for this intermediary id
        /// and parent. When removeConflict is true, the entry is taken out of the list but is still
        /// returned through the out value.
        /// </summary>
        internal static bool TryGetIntermediaryReferenceConflict(ImportContextBase context, object intermediaryEntityId, EntityIdentifier parentIdentifier, bool removeConflict, out ConflictInformation referenceConflict)
        {
            var entitiesWithIntermediaryEntityId = context.EntitiesToMerge.Where(e => e.EntityId.Equals(intermediaryEntityId)).ToList();
            referenceConflict = entitiesWithIntermediaryEntityId.FirstOrDefault(ci => parentIdentifier != null && parentIdentifier.HierarchicalEntityId == ci.ParentIdentifier.HierarchicalEntityId && ci.HasReferenceValidationConflict);
 
            if (removeConflict && referenceConflict != null)
            {
                context.EntitiesToMerge.Remove(referenceConflict);
            }
 
            // Returns true whenever a match was found, also when it has just been removed.
            return referenceConflict != null;
        }
    }
}
