/*
 * Compares two exported XMI documents, a revision and its original or another revision, and
 * records each difference as a conflict in the shared context's import context. Both files are
 * read into entity maps. The walk then starts at the entity with the given uuid in both maps and
 * descends: each entity pair is checked for attribute or reference changes, and each child
 * collection is matched child by child. Children are paired by uuid, or for two specific
 * collections by the uuid of an entity they reference. Unpaired children on either side are
 * reported together with their whole subtree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices.XmiCompare
{
    public static class XmiConflictAnalyzer
    {
        /// <summary>
        ///     Finds differences between XmlDocuments
        ///     Stores conflicts to CompareContext
        /// </summary>
        /// <param name="session"></param>
        /// <param name="compareContext">This context holds information about conflicts</param>
        /// <param name="contextElementOrRevisionUuid"> UUID of the element or revision which is the context of the conflict</param>
        /// <param name="revisionFilePath"> temporary file path of revision exported to XML</param>
        /// <param name="originalOrRevisionFilePath"> temporary file path of original or revision point exported to XML</param>
        /// <param name="topmostOrganization">Organization structure defined at the top</param>
        internal static void FindDifferenceBetweenVersions(
            RiaSession session,
            ActiveXmiConflictInformation compareContext,
            Guid contextElementOrRevisionUuid,
            string revisionFilePath,
            string originalOrRevisionFilePath,
            Organization topmostOrganization)
        {
            // Both maps are replaced on each call while EntitiesToMerge is not cleared, so
            // conflicts from earlier calls on the same context remain.
            var sessionSchemaVersion = session.GetNHibernateSession().GetCurrentDatabaseSchemaVersion();
            compareContext.XmiDictionaryOfRevision = XmiFileInterpreter.ReadXmiExportFile(compareContext, sessionSchemaVersion, revisionFilePath);
            compareContext.XmiDictionaryOfOriginalOrRevision = XmiFileInterpreter.ReadXmiExportFile(compareContext, sessionSchemaVersion, originalOrRevisionFilePath);
            FindDifferencesBetweenXmiNodes(compareContext, contextElementOrRevisionUuid);
        }

        private static void FindDifferencesBetweenXmiNodes(ActiveXmiConflictInformation compareContext, Guid contextElementOrRevisionUuid)
        {
            // find first element
            var stringUuid = contextElementOrRevisionUuid.ToString();
            // The start entity must exist in both documents; if either map lacks it, the call
            // throws before any conflict is recorded.
            if (!compareContext.XmiDictionaryOfRevision.TryGetEntityByUuid(stringUuid, out var revisionEntityInfo) ||
                !compareContext.XmiDictionaryOfOriginalOrRevision.TryGetEntityByUuid(stringUuid, out var revisionOrEntityInfo))
            {
                throw new Exception("Could not retrieve revision information");
            }

            EvaluateElementAndHierarchyConflicts(compareContext, revisionEntityInfo, revisionOrEntityInfo);
        }

        private static void EvaluateElementAndHierarchyConflicts(ActiveXmiConflictInformation compareContext, XmiEntityInformation revisionEntityInfo, XmiEntityInformation revisionOrEntityInfo)
        {
            // At most one conflict is recorded per matched pair, and it is added before any
            // conflict from its children.
            var attributeConflictInformation = GetAttributeAndReferenceConflict(compareContext, revisionEntityInfo, revisionOrEntityInfo);
            if (attributeConflictInformation != null)
            {
                compareContext.Import.ImportContext.EntitiesToMerge.Add(attributeConflictInformation);
            }

            EvaluateChildConflicts(compareContext, revisionEntityInfo, revisionOrEntityInfo);
        }

        private static void EvaluateChildConflicts(ActiveXmiConflictInformation compareContext, XmiEntityInformation revisionEntityInfo, XmiEntityInformation revisionOrEntityInfo)
        {
            // Collections of the original-or-revision entity are handled first, whether or not the
            // revision has them. Their names are remembered so the second loop only visits
            // collections that appear solely in the revision, whose children are all reported as
            // deleted in source.
            IList<string> processedChildCollections = new List<string>();

            // find conflicts on children that exist in both entities
            foreach (var childCollectionName in revisionOrEntityInfo.Children.Keys)
            {
                processedChildCollections.Add(childCollectionName);
                FindChildCollectionConflicts(compareContext, childCollectionName, revisionEntityInfo, revisionOrEntityInfo);
            }

            // find conflicts on children that only exist in the Revision
            foreach (var revisionChildCollection in revisionEntityInfo.Children.Keys.Where(rc => !processedChildCollections.Contains(rc)))
            {
                FindDeletedChildCollectionConflicts(compareContext, revisionChildCollection, revisionEntityInfo, revisionOrEntityInfo);
            }
        }

        private static void FindChildCollectionConflicts(ActiveXmiConflictInformation compareContext, string collectionName, XmiEntityInformation revisionEntityInfo, XmiEntityInformation revisionOrEntityInfo)
        {
            // Either lookup may find nothing, and GetEntities then yields no entities. A
            // collection missing from the revision therefore reports every original child as new,
            // while one missing from the original never reaches this method.
            revisionOrEntityInfo.Children.TryGetValue(collectionName, out var originalChildCollectionXmI);
            revisionEntityInfo.Children.TryGetValue(collectionName, out var revisionChildCollectionXmi);

            var originalChildren = compareContext.XmiDictionaryOfOriginalOrRevision.GetEntities(originalChildCollectionXmI).ToList();
            // Materialized as a list so matched children can be removed; what is left after the
            // loop is the set of revision children with no partner.
            var revisionChildren = compareContext.XmiDictionaryOfRevision.GetEntities(revisionChildCollectionXmi).ToList();
            foreach (var child in originalChildren)
            {
                // Example: original children with uuids A and B, revision children A and C. A
                // pairs by uuid and is compared recursively. B falls back to the reference match
                // and, if that finds nothing, is reported with its subtree as DeletedInTarget. C
                // is left over and is reported as DeletedInSource.
                var childRevision = revisionChildren.FirstOrDefault(ch => ch.Uuid.Equals(child.Uuid));
                if (childRevision == null)
                {
                    childRevision = MergeByDevianceEntityIdentifier(compareContext, collectionName, revisionOrEntityInfo, child, revisionChildren);
                }

                if (childRevision != null)
                {
                    EvaluateElementAndHierarchyConflicts(compareContext, childRevision, child);
                    // Removing the partner stops one revision child from pairing with two original
                    // children and keeps it out of the leftover list.
                    revisionChildren.Remove(childRevision);
                }
                else
                {
                    var conflictInformation = GetNewEntityOrRevisionConflictInformation(compareContext, child);
                    compareContext.Import.ImportContext.EntitiesToMerge.Add(conflictInformation);
                }
            }

            foreach (var revisionChild in revisionChildren)
            {
                var conflictInformation = GetDeletedRevisionConflictInformation(compareContext, revisionOrEntityInfo, revisionChild);
                compareContext.Import.ImportContext.EntitiesToMerge.Add(conflictInformation);
            }
        }

        /// <summary>
        /// Builds a DeletedInTarget conflict for an entity found only in the original-or-revision
        /// document; RevisionXmiId is empty because there is no revision counterpart. Each
        /// descendant is reported the same way inside this call, so descendants reach
        /// EntitiesToMerge before this entity, which the caller adds after the return.
        /// </summary>
        private static XmiConflictInformation GetNewEntityOrRevisionConflictInformation(ActiveXmiConflictInformation compareContext, XmiEntityInformation revisionOrOriginalInfo)
        {
            var conflictInformation = new XmiConflictInformation
            {
                XmiId = revisionOrOriginalInfo.XmiId,
                Attributes = revisionOrOriginalInfo.Attributes,
                HierarchicalEntityId = revisionOrOriginalInfo.HierarchicalEntityId,
                ParentElementHierarchicalEntityId = revisionOrOriginalInfo.ParentEntity != null ? revisionOrOriginalInfo.ParentEntity.HierarchicalEntityId : string.Empty,
                ConflictKind = XmiImportConflictKind.DeletedInTarget,
                RevisionXmiId = string.Empty,
                EntityType = revisionOrOriginalInfo.EntityType
            };

            foreach (var childCollectionName in revisionOrOriginalInfo.Children.Keys)
            {
                FindNewChildCollectionConflicts(compareContext, childCollectionName, revisionOrOriginalInfo);
            }

            return conflictInformation;
        }

        private static void FindNewChildCollectionConflicts(ActiveXmiConflictInformation compareContext, string collection, XmiEntityInformation revisionOrEntityInfo)
        {
            revisionOrEntityInfo.Children.TryGetValue(collection, out var collectionToCompare);
            var originalChildren = compareContext.XmiDictionaryOfOriginalOrRevision.GetEntities(collectionToCompare);
            foreach (var child in originalChildren.ToList())
            {
                var conflictInformation = GetNewEntityOrRevisionConflictInformation(compareContext, child);
                compareContext.Import.ImportContext.EntitiesToMerge.Add(conflictInformation);
            }
        }

        /// <summary>
        /// Reports each child in the revision's named collection as DeletedInSource, recursing
        /// through GetDeletedRevisionConflictInformation. The parent passed in only supplies
        /// ParentElementHierarchicalEntityId and may be null.
        /// </summary>
        private static void FindDeletedChildCollectionConflicts(ActiveXmiConflictInformation compareContext, string collection, XmiEntityInformation revisionEntityInfo, XmiEntityInformation revisionOrEntityInfo)
        {
            revisionEntityInfo.Children.TryGetValue(collection, out var collectionToCompare);
            var revisionChildren = compareContext.XmiDictionaryOfRevision.GetEntities(collectionToCompare);
            foreach (var revisionChild in revisionChildren.ToList())
            {
                var conflictInformation = GetDeletedRevisionConflictInformation(compareContext, revisionOrEntityInfo, revisionChild);
                compareContext.Import.ImportContext.EntitiesToMerge.Add(conflictInformation);
            }
        }

        /// <summary>
        /// Mirrors the new-entity conflict for an entity that exists only in the revision: XmiId is
        /// empty and RevisionXmiId holds the revision's id. Descendants get a null parent, so their
        /// ParentElementHierarchicalEntityId is empty, unlike the original-side walk, which takes
        /// the parent from ParentEntity.
        /// </summary>
        private static XmiConflictInformation GetDeletedRevisionConflictInformation(ActiveXmiConflictInformation compareContext, XmiEntityInformation entityOrRevisionParentInfo, XmiEntityInformation revisionInfo)
        {
            var conflictInformation = new XmiConflictInformation
            {
                XmiId = string.Empty,
                Attributes = revisionInfo.Attributes,
                HierarchicalEntityId = revisionInfo.HierarchicalEntityId,
                ParentElementHierarchicalEntityId = entityOrRevisionParentInfo != null ? entityOrRevisionParentInfo.HierarchicalEntityId : string.Empty,
                ConflictKind = XmiImportConflictKind.DeletedInSource,
                RevisionXmiId = revisionInfo.XmiId,
                EntityType = revisionInfo.EntityType
            };

            foreach (var childCollectionName in revisionInfo.Children.Keys)
            {
                FindDeletedChildCollectionConflicts(compareContext, childCollectionName, revisionInfo, null);
            }

            return conflictInformation;
        }

        /// <summary>
        /// Fallback pairing, used only when a child has no uuid match. Children in a
        /// QueryInstance's ContextElements are paired through their Element reference, and children
        /// in a Pattern's PatternElementConfigurations through their PatternElement reference. In
        /// every other case it returns null and the child counts as unpaired.
        /// </summary>
        private static XmiEntityInformation MergeByDevianceEntityIdentifier(ActiveXmiConflictInformation compareContext, string collectionName, XmiEntityInformation revisionOrEntityInfo, XmiEntityInformation child, IList<XmiEntityInformation> revisionChildren)
        {
            if (revisionOrEntityInfo.EntityType == typeof(QueryInstance) && collectionName == "ContextElements")
            {
                return MergeByReferenceEntityIdentifier(compareContext, nameof(QueryInstanceContextElement.Element), child, revisionChildren);
            }

            if (revisionOrEntityInfo.EntityType == typeof(Pattern) && collectionName == "PatternElementConfigurations")
            {
                return MergeByReferenceEntityIdentifier(compareContext, nameof(PatternElementConfiguration.PatternElement), child, revisionChildren);
            }

            return null;
        }

        private static XmiEntityInformation MergeByReferenceEntityIdentifier(ActiveXmiConflictInformation compareContext, string referenceProperty, XmiEntityInformation child, IList<XmiEntityInformation> revisionChildren)
        {
            // Each side's reference is resolved to a uuid in its own document's map, so two
            // children pair when they point at the same entity uuid even if their xmi ids differ.
            // If the child's reference does not resolve, the null key pairs it with the first
            // revision child whose reference also does not resolve.
            var revisionOrOriginalRefUuid = XmiHelper.GetReferenceUuid(compareContext.XmiDictionaryOfOriginalOrRevision, child.Attributes, referenceProperty);
            return revisionChildren.FirstOrDefault(i => XmiHelper.GetReferenceUuid(compareContext.XmiDictionaryOfRevision, i.Attributes, referenceProperty) == revisionOrOriginalRefUuid);
        }

        private static ConflictInformation GetAttributeAndReferenceConflict(
            ActiveXmiConflictInformation compareContext,
            XmiEntityInformation revisionInfo,
            XmiEntityInformation revisionOrEntityInfo)
        {
            // Both name lists come from the revision entity's type and are applied to both sides;
            // an XMI type without an importer throws here. Attributes are checked before
            // references, and the first difference ends the check, so the result does not say
            // which value changed.
            var attributeNames = compareContext.GetTypeAttributes(revisionInfo.Type);
            var referenceNames = compareContext.GetTypeReferences(revisionInfo.Type);

            var attrConflict = GetAttributeConflict(compareContext, revisionInfo, revisionOrEntityInfo, attributeNames);
            if (attrConflict != null)
            {
                return attrConflict;
            }

            var refConflict = GetReferenceConflict(compareContext, revisionInfo, revisionOrEntityInfo, referenceNames);

            return refConflict;
        }

        private static ConflictInformation GetAttributeConflict(ActiveXmiConflictInformation compareContext, XmiEntityInformation revisionInfo, XmiEntityInformation revisionOrEntityInfo, IEnumerable<string> attributeNames)
        {
            foreach (var attributeName in attributeNames)
            {
                var attributeOfRevision = Helpers.XmiAttributeHelper.GetAttribute(revisionInfo.Attributes, attributeName);
                var attributeOfOriginalOrRevision = Helpers.XmiAttributeHelper.GetAttribute(revisionOrEntityInfo.Attributes, attributeName);
                // Ordinal string comparison, so values that differ only in letter case or
                // whitespace count as a conflict.
                if (attributeOfRevision != attributeOfOriginalOrRevision)
                {
                    return GetAttributeConflictInformation(revisionInfo, revisionOrEntityInfo);
                }
            }

            return null;
        }

        private static ConflictInformation GetReferenceConflict(ActiveXmiConflictInformation compareContext, XmiEntityInformation revisionInfo, XmiEntityInformation revisionOrEntityInfo, IEnumerable<string> referenceNames)
        {
            foreach (var referenceName in referenceNames)
            {
                // References are compared by the uuid of the entity they point to, not by the raw
                // xmi id. Example: revision reference "x5" resolves to uuid U and original
                // reference "y9" also resolves to U, so there is no conflict. A reference that is
                // missing or points outside its map resolves to null, and null on both sides
                // counts as equal.
                var refEntityUuidOfRevision = XmiHelper.GetReferenceUuid(compareContext.XmiDictionaryOfRevision, revisionInfo.Attributes, referenceName);
                var refEntityUuidOfOriginalOrRevision = XmiHelper.GetReferenceUuid(compareContext.XmiDictionaryOfOriginalOrRevision, revisionOrEntityInfo.Attributes, referenceName);

                if (refEntityUuidOfRevision != refEntityUuidOfOriginalOrRevision)
                {
                    // A reference change is recorded with the same Attribute conflict kind as an
                    // attribute change.
                    return GetAttributeConflictInformation(revisionInfo, revisionOrEntityInfo);
                }
            }

            return null;
        }

        /// <summary>
        /// The conflict carries the original-or-revision side's id, attributes and hierarchy id,
        /// while RevisionXmiId links it to the paired revision entity.
        /// </summary>
        private static XmiConflictInformation GetAttributeConflictInformation(XmiEntityInformation revisionInfo, XmiEntityInformation revisionOrOriginalInfo)
        {
            return new XmiConflictInformation
            {
                XmiId = revisionOrOriginalInfo.XmiId,
                Attributes = revisionOrOriginalInfo.Attributes,
                HierarchicalEntityId = revisionOrOriginalInfo.HierarchicalEntityId,
                ParentElementHierarchicalEntityId = revisionOrOriginalInfo.ParentEntity != null ? revisionOrOriginalInfo.ParentEntity.HierarchicalEntityId : string.Empty,
                ConflictKind = XmiImportConflictKind.Attribute,
                RevisionXmiId = revisionInfo.XmiId,
                EntityType = revisionOrOriginalInfo.EntityType
            };
        }
    }
}
