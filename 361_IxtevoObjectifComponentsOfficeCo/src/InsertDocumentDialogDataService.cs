/*
 * Backs an insert-document dialog by mapping Document entities to InsertDocumentDialogData and
 * back. Reading copies the name, format, content identifier, context element and owner. It also
 * nests an ElementViewData that ViewDataServiceFactory builds for the same entity. With no source
 * entity, reading only sets the owner and initializes an element view from the parent. Writing
 * pushes the name, format and context element back and lets the factory apply the element view
 * before saving. Creation attaches the new document to a package, parent document, pattern or
 * element, then picks a stereotype. In position-sorted packages it places the document after the
 * current maximum position, then saves and flushes.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDataServices
{
    public class InsertDocumentDialogDataService : EntityViewDataServiceBase<InsertDocumentDialogData, Document>
    {
        protected override void CopyFromEntity(RiaSession session, InsertDocumentDialogData resultViewData, object parentEntity, Document sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    EntityId sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, sourceEntityId);
                }

                resultViewData.Name = sourceEntity.Name;
                resultViewData.DataFormat = sourceEntity.DataFormat;
                resultViewData.Content = sourceEntity.ContentIdentifier;
                if (sourceEntity.ContextElement != null)
                    resultViewData.ContextElementId = EntityService.GetEntityId(session, sourceEntity.ContextElement);

                // The nested element view comes from the factory's ElementViewData service, using
                // the same entity, type, depth and filter, so its fields are filled there rather
                // than here.
                resultViewData.ElementView = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity, entityType, depth, filter);

                if (sourceEntity.Owner != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                // InitViewData receives the parent instead of an entity, because the document does
                // not exist yet.
                resultViewData.ElementView = ViewDataServiceFactory.InitViewData<ElementViewData>(session, parentEntity, entityType, depth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, Document targetEntity, InsertDocumentDialogData sourceViewData)
        {
            targetEntity.Name = sourceViewData.Name;
            targetEntity.DataFormat = sourceViewData.DataFormat;
            // ContextElement is replaced from the view data id on every write.
            targetEntity.ContextElement = EntityService.QueryEntity<IElement>(session, sourceViewData.ContextElementId);
            // The element view is optional. When present, the factory writes its fields onto the
            // same document before the save.
            if (sourceViewData.ElementView != null)
                ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.ElementView);
            
            session.SaveOrUpdate(targetEntity);
        }

        protected override Document CreateEntity(RiaSession session, object parentEntity)
        {
            Document createdDocument = null;
            // The type checks run in order and the first match wins. A parent matching none of
            // them leaves the result null.
            if (parentEntity is IPackage)
            {
                IPackage parentAsPackage = (IPackage)parentEntity;
                createdDocument = new Document();
                createdDocument.Package = parentAsPackage;
            }
            else if (parentEntity is Document)
            {
                Document parentAsDocument = (Document)parentEntity;
                createdDocument = new Document();
                createdDocument.ParentDocument = parentAsDocument;
            }
            else if (parentEntity is Pattern)
            {
                Pattern parentAsPattern = (Pattern)parentEntity;
                createdDocument = new Document();
                createdDocument.ParentAsPattern = parentAsPattern;
            }
            else if (parentEntity is IElement)
            {
                IElement parentAsElement = (IElement)parentEntity;
                createdDocument = new Document();
                // For a plain element, the document joins the element's owned elements instead of
                // getting a parent property.
                parentAsElement.AddItemToOwnedElements(createdDocument);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped and the method recurses, so the branches above decide the
                // parent link.
                createdDocument = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return createdDocument;
        }



        protected override Document CreateEntity(RiaSession session, object parentEntity, InsertDocumentDialogData sourceViewData)
        {
            Document createdDocument = CreateEntity(session, parentEntity);

            createdDocument.Name = sourceViewData.Name;
            // The format and checksum start as empty strings, regardless of what the view data
            // holds.
            createdDocument.DataFormat = string.Empty;
            createdDocument.Checksum = string.Empty;

            // A stereotype chosen in the element view takes precedence. Otherwise the project's
            // stereotype named "Document" is used.
            if (sourceViewData.ElementView != null && sourceViewData.ElementView.StereoTypeId != null)
                createdDocument.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.ElementView.StereoTypeId);
            else
                createdDocument.StereoType = session.GetProject().GetStereoTypeByName(session, "Document");

            // Only documents placed directly in a package sorted by position get a position. With
            // a current maximum of 4, the new document gets 5.
            if (createdDocument.Package != null && createdDocument.Package.PackageSortKind == PackageSortKind.Position)
            {
                createdDocument.SetPosition(createdDocument.Package.GetMaxElementPosition() + 1);
            }

            session.SaveOrUpdate(createdDocument);

            // The session is flushed after the save, before the document is returned to the
            // caller.
            session.Flush();

            return createdDocument;
        }
    }
}
