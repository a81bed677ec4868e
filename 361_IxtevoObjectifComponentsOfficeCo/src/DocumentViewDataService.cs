/*
 * Converts a Document into a DocumentViewData and decides how much of its tree to load from the
 * requested depth. At depth above zero, child compositions, extension children and child documents
 * are loaded as entities. At depth zero, stored child counts are used where available, so the
 * client gets lazy collections that know their size without loading their items. Beside the tree,
 * the method fills the lock user, the stereotype data, an admin flag for the current user and the
 * owner id. The static LoadExtendingEntities offers documents as "AdditionalChildren" for system
 * package and pattern views.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDataServices
{
    public class DocumentViewDataService : EntityViewDataServiceBase<DocumentViewData, Document>
    {
        protected override void CopyFromEntity(RiaSession session, DocumentViewData resultViewData, object parentEntity, Document sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter, ChildCounts childCounts)
        {
            int newDepth = Math.Max(0, depth - 1);
            IEnumerable<Document> childDocuments = new List<Document>();
            IEnumerable<DocumentComposition> childDocumentCompositions = new List<DocumentComposition>();

            long? childDocumentCompositionsCount = null;
            // Items are loaded when depth is above zero, or at depth zero when no count is stored;
            // for example, at depth 0 with a stored count of 5, nothing is loaded and the count 5
            // is kept for the lazy collection.
            if (sourceEntity != null && (depth > 0 || !childCounts.GetChildCount("ChildDocumentCompositions").HasValue))
            {
                childDocumentCompositions = GetItems(session, sourceEntity.ChildDocumentCompositions, "ChildDocumentCompositions", filter);
            }
            else if (sourceEntity != null)
            {
                childDocumentCompositionsCount = childCounts.GetChildCount("ChildDocumentCompositions");
            }

            IEnumerable<KeyValuePair<object, Type>> additionalChildren = new List<KeyValuePair<object, Type>>();
            Dictionary<string, long> additionalChildrenCounts = null;
            // At depth above zero all extension children are loaded; at depth zero their
            // per-extension counts are read and passed to the overload that also takes
            // childCounts.
            if (sourceEntity != null && depth > 0)
            {
                additionalChildren = ViewDataServiceFactory.LoadExtendingEntities<DocumentViewData>(session, "AdditionalChildren", sourceEntity, filter);
            }
            else if (sourceEntity != null)
            {
                additionalChildrenCounts = childCounts.GetExtensionChildrenCounts("AdditionalChildren");
                additionalChildren = ViewDataServiceFactory.LoadExtendingEntities<DocumentViewData>(session, "AdditionalChildren", sourceEntity, filter, childCounts);
            }

            long? childDocumentsCount = null;
            // Same rule as for compositions: load the items, or keep only the stored count at
            // depth zero.
            if (sourceEntity != null && (depth > 0 || !childCounts.GetChildCount("ChildDocuments").HasValue))
            {
                childDocuments = GetItems(session, sourceEntity.ChildDocuments, "ChildDocuments", filter);
            }
            else if (sourceEntity != null)
            {
                childDocumentsCount = childCounts.GetChildCount("ChildDocuments");
            }

            DatabaseUser lockUser = sourceEntity.GetElementLockUser(session);
            // LockedByUser is written only when the element has a lock user, so an unlocked
            // document keeps the default value.
            if (lockUser != null)
            {
                resultViewData.LockedByUser = session.GetEntityId(lockUser);
            }

            if (sourceEntity != null && sourceEntity.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
            }

            DatabaseUser currentUser = session.GetDatabaseUser();
            // The && short-circuits, so with no database user the flag is false and
            // IsAdminInContextOfElement is not called.
            resultViewData.CurrentUserIsAdminForDocument = currentUser != null && currentUser.IsAdminInContextOfElement(session, sourceEntity);

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grand-child counts are fetched only at depth 1 and stay null otherwise; they are
                // handed on to the composition and extension-child collections.
                if (depth == 1)
                {
                    var entityId = session.GetEntityId(sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }
                resultViewData.Name = sourceEntity.Name;
                resultViewData.DocumentTemplateUid = sourceEntity.DocumentTemplateUid;
                // Position fields are filled only for a document that has an ElementPosition.
                if (sourceEntity.ElementPosition != null)
                {
                    resultViewData.ElementPositionId = session.GetEntityId(sourceEntity.ElementPosition);
                    resultViewData.Position = sourceEntity.ElementPosition.Position;
                }
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }
                // The current element state is built from the document itself with the same depth
                // and filter.
                resultViewData.CurrentElementStateView = ViewDataServiceFactory.QueryViewData<CurrentElementStateViewData>(session, sourceEntity, entityType, depth, filter);
                // At depth zero the lazy collection gets the count and whatever list was loaded;
                // at greater depth it converts the loaded compositions and passes the grand-child
                // counts down.
                if (depth == 0)
                {
                    resultViewData.ChildDocumentCompositions = ViewDataServiceFactory.QueryLazyViewDataCollection<DocumentCompositionViewData>(session, childDocumentCompositionsCount, childDocumentCompositions);
                }
                else
                {
                    resultViewData.ChildDocumentCompositions = ViewDataServiceFactory.QueryLazyViewDataCollection<DocumentCompositionViewData>(session, childDocumentCompositions, depth, filter, grandChildCounts);
                }
                // additionalChildrenCounts is null whenever depth is above zero, because it is
                // only read on the depth-zero branch.
                resultViewData.AdditionalChildren = ViewDataServiceFactory.QueryLazyViewDataCollection<ViewData>(session, additionalChildren, depth, filter, grandChildCounts, additionalChildrenCounts);
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.Owner);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
                }
                // With no document, the element state is initialised from the parent entity rather
                // than queried.
                resultViewData.CurrentElementStateView = ViewDataServiceFactory.InitViewData<CurrentElementStateViewData>(session, parentEntity, entityType, depth, filter);
            }

            // Child documents are built on both branches; with no document the list is empty and
            // the count is null.
            if (depth == 0)
            {
                resultViewData.ChildDocuments = ViewDataServiceFactory.QueryLazyViewDataCollection<DocumentViewData>(session, childDocumentsCount, childDocuments);
            }
            else
            {
                resultViewData.ChildDocuments = ViewDataServiceFactory.QueryLazyViewDataCollection<DocumentViewData>(session, childDocuments, depth, filter);
            }
        }

        /// <summary>
        /// An iterator, so nothing runs until the result is enumerated. Each of the two checks is
        /// evaluated on its own, and a parent that matches neither yields nothing.
        /// </summary>
        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
        {
            // The parent view is matched by its full type name. A package under a
            // SystemPackageViewData yields each contained document paired with DocumentViewData.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData" && extensionPointName == "AdditionalChildren" && parentEntity is IPackage)
            {
                foreach (var entry in GetItems(session, ((IPackage)parentEntity).ContainedDocuments, "ContainedDocuments", filter))
                {
                    yield return new KeyValuePair<object, Type>(entry, typeof(DocumentViewData));
                }
            }
            // A Pattern under a PatternViewData yields its pattern documents, each paired with
            // DocumentViewData.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.PatternViewData" && extensionPointName == "AdditionalChildren" && parentEntity is Pattern)
            {
                foreach (var entry in GetItems(session, ((Pattern)parentEntity).PatternDocuments, "PatternDocuments", filter))
                {
                    yield return new KeyValuePair<object, Type>(entry, typeof(DocumentViewData));
                }
            }
        }

    }
}
