/*
 * Maps Document entities and their revisions into the DocumentDialogData dialog view, writes
 * edited dialog data back onto a Document, and creates new documents under a parent. The class
 * overrides hooks of EntityAndRevisionViewDataServiceBase. Reading copies scalar fields directly
 * and hands the element state, variation, variation configuration and dialog history sub-views to
 * ViewDataServiceFactory, using the same session, depth and filter. Writing reverses this,
 * resolving context references from their ids, then saves through the session. Creation attaches
 * the new document according to the parent's runtime type, then sets defaults, saves and flushes.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using SettingsServices = Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils.SettingsServices;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDataServices
{
    /// <summary>
    /// Dialog view-data service for documents, bound to the DocumentDialogData view, the Document
    /// entity and its DocumentRevision history type.
    /// </summary>
    public class DocumentDialogDataService :
        EntityAndRevisionViewDataServiceBase<DocumentDialogData, Document, DocumentRevision>
    {
        /// <summary>
        /// Fills the dialog view either from an existing document or, when sourceEntity is null,
        /// with default sub-views for a new document to be created under parentEntity.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, DocumentDialogData resultViewData, object parentEntity,
            Document sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Clamped so a depth of 0 yields 0 rather than -1; it is only passed to the dialog
            // settings query further down.
            var childDepth = Math.Max(0, depth - 1);
            object dialogParentEntity = null;
            var sessionUser = session.GetDatabaseUser();
            // Dialog settings are loaded for the current database user and the concrete view-data
            // type, before the null check, so both existing and new documents receive them.
            resultViewData.DialogSettings = SettingsServices.GetDialogSettings(session, sessionUser, resultViewData.GetType());
            if (sourceEntity != null)
            {
                // Type and hierarchy data of the context stereotype are filled only when one is
                // set; otherwise these fields keep their defaults.
                if (sourceEntity.ContextStereoType != null)
                {
                    resultViewData.ContextStereoTypeObjectifType = sourceEntity.ContextStereoType.GetObjectifType();
                    resultViewData.ContextStereoTypeHierarchicalId = sourceEntity.ContextStereoType.HierarchicalSuperStereotypeId;
                }

                if (sourceEntity.ContextElement != null && sourceEntity.ContextElement.StereoType != null)
                {
                    resultViewData.ContextElementStereoTypeHierarchy = sourceEntity.ContextElement.StereoType.GetStereoTypeHierarchy(session);
                }
                // Grandchild counts are requested only for a top-level read at depth 1, not for
                // nested reads at other depths.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, entityId);
                }
                resultViewData.Name = sourceEntity.Name;
                resultViewData.Content = sourceEntity.ContentIdentifier;
                resultViewData.DataFormat = sourceEntity.DataFormat;
                if (sourceEntity.ContextStereoType != null)
                {
                    resultViewData.ContextStereoTypeId = EntityService.GetEntityId(session, sourceEntity.ContextStereoType);
                    resultViewData.ContextStereoTypeName = sourceEntity.ContextStereoType.Name;
                }
                // The context element's stereotype is read only inside this block, because it is
                // reached through the context element.
                if (sourceEntity.ContextElement != null)
                {
                    resultViewData.ContextElementId = EntityService.GetEntityId(session, sourceEntity.ContextElement);
                    resultViewData.ContextElementName = sourceEntity.ContextElement.Name;
                    if (sourceEntity.ContextElement.StereoType != null)
                    {
                        resultViewData.ContextElementStereoTypeId = EntityService.GetEntityId(session, sourceEntity.ContextElement.StereoType);
                        resultViewData.ContextElementStereoTypeName = sourceEntity.ContextElement.StereoType.Name;
                    }
                }

                // The sub-views receive the full depth and filter of this call, not childDepth,
                // and are each queried against the same document.
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(
                    session, sourceEntity, entityType, depth, filter);
                resultViewData.ElementVariationView =
                    ViewDataServiceFactory.QueryViewData<ElementVariationViewData>(
                        session, sourceEntity, entityType, depth, filter);
                resultViewData.ElementVariationConfigurationView = ViewDataServiceFactory
                    .QueryViewData<ElementVariationConfigurationViewData>(session, sourceEntity, entityType, depth, filter);
                resultViewData.ElementDialogHistoryView = ViewDataServiceFactory
                    .QueryViewData<ElementDialogHistoryViewData>(session, sourceEntity, entityType, depth, filter);
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                // For a new document the dialog's owner is the parent it will be created under;
                // with no parent the owner id stays unset.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                // InitViewData builds default sub-views relative to the parent instead of reading
                // them from an existing document.
                resultViewData.Element =
                    ViewDataServiceFactory.InitViewData<ElementStateViewData>(
                        session, parentEntity, entityType, depth, filter);
                resultViewData.ElementVariationView =
                    ViewDataServiceFactory.InitViewData<ElementVariationViewData>(
                        session, parentEntity, entityType, depth, filter);
                resultViewData.ElementVariationConfigurationView = ViewDataServiceFactory
                    .InitViewData<ElementVariationConfigurationViewData>(session, parentEntity, entityType, depth, filter);
                resultViewData.ElementDialogHistoryView = ViewDataServiceFactory
                    .InitViewData<ElementDialogHistoryViewData>(session, parentEntity, entityType, depth, filter);
            }
            if (dialogParentEntity != null)
            {
                resultViewData.DialogSettings =
                    ViewDataServiceFactory.QueryViewData<DialogSettingsViewData>(session, dialogParentEntity, childDepth, filter);
            }
        }

        /// <summary>
        /// Writes the dialog's values onto the document and saves it; the position is settled
        /// first, then settings, scalar fields, context references and sub-views.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, Document targetEntity, DocumentDialogData sourceViewData)
        {
            // A position is assigned only when the document has none and belongs to a parent
            // document. It becomes one past the largest sibling position: siblings at 3, 7 and one
            // without a position give 8; with no positioned siblings the result is 1, because
            // maxPos starts at 0.
            if (targetEntity.ElementPosition == null && targetEntity.ParentDocument != null)
            {
                var maxPos = 0L;

                for (var i = 0; i < targetEntity.ParentDocument.OwnedElements.Count; i++)
                {
                    if (targetEntity.ParentDocument.OwnedElements[i].ElementPosition != null && targetEntity.ParentDocument.OwnedElements[i].ElementPosition.Position > maxPos)
                    {
                        maxPos = targetEntity.ParentDocument.OwnedElements[i].ElementPosition.Position;
                    }
                }
                var position = new ElementPosition
                {
                    Position = maxPos + 1
                };
                targetEntity.ElementPosition = position;
            }
            // Dialog settings are stored per view-data type, matching how they are loaded when
            // reading.
            SettingsServices.UpdateDialogSettings(session, sourceViewData.DialogSettings, sourceViewData.GetType());
            targetEntity.Name = sourceViewData.Name;
            targetEntity.DataFormat = sourceViewData.DataFormat;
            // Context references are looked up again from the ids on every save, replacing
            // whatever the document held before.
            targetEntity.ContextElement = EntityService.QueryEntity<IElement>(session, sourceViewData.ContextElementId);
            targetEntity.ContextStereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.ContextStereoTypeId);
            // Only sub-views present in the dialog data are written back; the dialog history view
            // is read but never written here.
            if (sourceViewData.Element != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.Element);
            }
            if (sourceViewData.ElementVariationView != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.ElementVariationView);
            }
            if (sourceViewData.ElementVariationConfigurationView != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.ElementVariationConfigurationView);
            }
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Creates an unsaved Document linked to its parent. Type checks run in this order and the
        /// first match decides how the link is made: package, parent document, pattern, then any
        /// other element.
        /// </summary>
        protected override Document CreateEntity(RiaSession session, object parentEntity)
        {
            Document newEntity = null;

            if (parentEntity is IPackage)
            {
                var package = (IPackage)parentEntity;
                newEntity = new Document();
                newEntity.Package = package;
            }
            else if (parentEntity is Document)
            {
                var parent = (Document)parentEntity;
                newEntity = new Document();
                newEntity.ParentDocument = parent;
            }
            else if (parentEntity is Pattern)
            {
                var parent = (Pattern)parentEntity;
                newEntity = new Document();
                newEntity.ParentAsPattern = parent;
            }
            else if (parentEntity is IElement)
            {
                var parent = (IElement)parentEntity;
                newEntity = new Document();
                // An element parent takes the document into its owned elements collection rather
                // than the document pointing at the parent through a property.
                parent.AddItemToOwnedElements(newEntity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Wrapped domain objects are unwrapped and the same type checks are applied to the
                // inner instance.
                newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return newEntity;
        }

        /// <summary>
        /// Creates the document from dialog data, applies the initial name, defaults and
        /// stereotype, then persists it at once.
        /// </summary>
        protected override Document CreateEntity(RiaSession session, object parentEntity, DocumentDialogData sourceViewData)
        {
            var newEntity = CreateEntity(session, parentEntity);
            newEntity.Name = sourceViewData.Name;
            // DataFormat and Checksum start as empty strings rather than being taken from the
            // dialog.
            newEntity.DataFormat = string.Empty;
            newEntity.Checksum = string.Empty;
            // The stereotype comes from the element sub-view's StereoTypeId when present;
            // otherwise the project's stereotype named "Document" is used.
            if (sourceViewData.Element != null && sourceViewData.Element.StereoTypeId != null)
            {
                newEntity.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.Element.StereoTypeId);
            }
            else
            {
                newEntity.StereoType = session.GetProject().GetStereoTypeByName(session, "Document");
            }
            // In a package sorted by position the new document goes to the end: a largest position
            // of 4 in the package gives 5.
            if (newEntity.Package != null && newEntity.Package.PackageSortKind == PackageSortKind.Position)
            {
                newEntity.SetPosition(newEntity.Package.GetMaxElementPosition() + 1);
            }
            // Save and flush both run before the new entity is returned to the caller.
            session.SaveOrUpdate(newEntity);
            session.Flush();
            return newEntity;
        }

        /// <summary>
        /// Fills the dialog from a stored revision in the same way as CopyFromEntity, but without
        /// dialog settings, context stereotype type and hierarchy, owner id or a default branch
        /// when the revision is null.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, DocumentDialogData resultViewData, object parentEntity,
            DocumentRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            var childDepth = Math.Max(0, depth - 1);
            object dialogParentEntity = null;
            if (sourceEntity != null)
            {
                // As for live documents, grandchild counts are requested only when depth is 1.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, entityId);
                }
                resultViewData.Name = sourceEntity.Name;
                resultViewData.Content = sourceEntity.ContentIdentifier;
                resultViewData.DataFormat = sourceEntity.DataFormat;
                if (sourceEntity.ContextStereoType != null)
                {
                    resultViewData.ContextStereoTypeId = EntityService.GetEntityId(session, sourceEntity.ContextStereoType);
                    resultViewData.ContextStereoTypeName = sourceEntity.ContextStereoType.Name;
                }
                if (sourceEntity.ContextElement != null)
                {
                    resultViewData.ContextElementId = EntityService.GetEntityId(session, sourceEntity.ContextElement);
                    resultViewData.ContextElementName = sourceEntity.ContextElement.Name;
                    if (sourceEntity.ContextElement.StereoType != null)
                    {
                        resultViewData.ContextElementStereoTypeId = EntityService.GetEntityId(session, sourceEntity.ContextElement.StereoType);
                        resultViewData.ContextElementStereoTypeName = sourceEntity.ContextElement.StereoType.Name;
                    }
                }

                // Revision sub-views are queried without an entity type argument, unlike the
                // live-document path.
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(
                    session, sourceEntity, depth, filter);
                resultViewData.ElementVariationView =
                    ViewDataServiceFactory.QueryViewData<ElementVariationViewData>(
                        session, sourceEntity, depth, filter);
                resultViewData.ElementVariationConfigurationView = ViewDataServiceFactory
                    .QueryViewData<ElementVariationConfigurationViewData>(session, sourceEntity, depth, filter);
                resultViewData.ElementDialogHistoryView = ViewDataServiceFactory
                    .QueryViewData<ElementDialogHistoryViewData>(session, sourceEntity, depth, filter);
            }
            if (dialogParentEntity != null)
            {
                resultViewData.DialogSettings =
                    ViewDataServiceFactory.QueryViewData<DialogSettingsViewData>(session, dialogParentEntity, childDepth, filter);
            }
        }
    }
}
