/*
 * Extension lookups that return the first ConflictInformation in EntitiesToMerge matching the
 * given keys, or null. The widest overload chooses the key set from which of entityId and
 * parentIdentifier are null, and hands off to the narrower overloads. Before matching on the
 * parent, the parent's entity id is looked up in MergeConflictEntityToCreatedEntityMap. The mapped
 * id, or the parent's own id if there is no mapping, goes to EntityIdentifier.Compare together
 * with the parent.
 */
using System.Linq;
 
namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    public static class ConflictInformationHelper
    {
        public static ConflictInformation GetConflictByXmiId(this ImportContextBase importContext, string xmiId, object entityId, EntityIdentifier parentIdentifier)
        {
            // Without an entity id, the match falls back to xmi id alone, or xmi id plus parent.
            if (entityId == null)
            {
                if (parentIdentifier == null)
                {
                    return GetConflictByXmiId(importContext, xmiId);
                }
 
                return GetConflictByXmiId(importContext, xmiId, parentIdentifier);
            }
 
            // With an entity id but no parent, xmiId is ignored and only the entity id is matched.
            if (parentIdentifier == null)
            {
                return GetConflictByEntityId(importContext, entityId);
            }
 
            var conflictInformationWithXmiId = importContext.EntitiesToMerge.Where(ci => ci.XmiId == xmiId)
                .ToList();
 
            if (!importContext.MergeConflictEntityToCreatedEntityMap.TryGetValue(parentIdentifier.EntityId, out var parentIdToMatch))
            {
                parentIdToMatch = parentIdentifier.EntityId;
            }
 
            // Needs all three: same xmi id, equal entity id, and a non-null parent that Compare
            // accepts.
            return conflictInformationWithXmiId.FirstOrDefault(ci => entityId.Equals(ci.EntityId) && ci.ParentIdentifier != null && ci.ParentIdentifier.Compare(parentIdentifier, parentIdToMatch));
        }
 
        public static ConflictInformation GetConflictByXmiId(this ImportContextBase importContext, string xmiId, EntityIdentifier parentIdentifier)
        {
            if (parentIdentifier == null)
            {
                return GetConflictByXmiId(importContext, xmiId);
            }
 
            var conflictInformationWithXmiId = importContext.EntitiesToMerge.Where(ci => ci.XmiId == xmiId)
                .ToList();
 
            if (!importContext.MergeConflictEntityToCreatedEntityMap.TryGetValue(parentIdentifier.EntityId, out var parentIdToMatch))
            {
                parentIdToMatch = parentIdentifier.EntityId;
            }
 
            return conflictInformationWithXmiId.FirstOrDefault(ci => ci.ParentIdentifier != null && ci.ParentIdentifier.Compare(parentIdentifier, parentIdToMatch));
        }
 
        public static ConflictInformation GetConflictByXmiId(this ImportContextBase importContext, string xmiId)
        {
            // A null xmiId never matches, because entries with a null XmiId are skipped.
            return importContext.EntitiesToMerge.FirstOrDefault(c => c.XmiId != null && c.XmiId == xmiId);
        }
 
        public static ConflictInformation GetConflictByEntityId(this ImportContextBase importContext, object entityId)
        {
            // Entries with a null EntityId are skipped instead of being compared.
            return importContext.EntitiesToMerge.FirstOrDefault(c => c.EntityId != null && c.EntityId.Equals(entityId));
        }
    }
}
