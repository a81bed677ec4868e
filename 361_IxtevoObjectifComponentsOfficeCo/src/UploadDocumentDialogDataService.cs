/*
 * Backs a document upload dialog. Reading fills the content identifier and owner id from a
 * Document, or from the parent entity when there is none. Creating builds a new Document, linked
 * to its parent by the parent's kind. It then clears the checksum, places the document at the end
 * of a position-sorted package, and saves and flushes it. Saving an existing document writes no
 * dialog fields and only hands it to the session.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDataServices
{
    public class UploadDocumentDialogDataService : EntityViewDataServiceBase<UploadDocumentDialogData, Document>
    {

        protected override void CopyFromEntity(RiaSession session, UploadDocumentDialogData resultViewData, Object parentEntity, Document sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {


            if (sourceEntity != null)
            {
                // Content receives the document's content identifier, not the document data
                // itself.
                resultViewData.Content = sourceEntity.ContentIdentifier;

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.Owner);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    // With no document, the parent entity's id is reported as the owner.
                    resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);                }
            }
        }

        /// <summary>
        /// No field of sourceViewData is read; the target entity is only saved or updated in the
        /// session.
        /// </summary>
        protected override void CopyToEntity(RiaSession session,Document targetEntity, UploadDocumentDialogData sourceViewData)
        {
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Document and Pattern are tested before IElement, so if either also implements IElement
        /// it still gets its own parent link. A parent matching no branch returns null, and a null
        /// parent reaches GetType in the last test and throws NullReferenceException.
        /// </summary>
        protected override Document CreateEntity(RiaSession session, Object parentEntity)
        {
            Document resultEntity = null;

            if (parentEntity is IPackage)
            {
                var containingPackage = (IPackage)parentEntity;
                resultEntity = new Document();
                resultEntity.Package = containingPackage;
            }
            else if (parentEntity is Document)
            {
                var containingDocument = (Document)parentEntity;
                resultEntity = new Document();
                resultEntity.ParentDocument = containingDocument;
            }
            else if (parentEntity is Pattern)
            {
                var containingPattern = (Pattern)parentEntity;
                resultEntity = new Document();
                resultEntity.ParentAsPattern = containingPattern;
            }
            else if (parentEntity is IElement)
            {
                var containingElement = (IElement)parentEntity;
                resultEntity = new Document();
                containingElement.AddItemToOwnedElements(resultEntity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped and the method recurses on the wrapped instance, so a
                // wrapped package is linked the same way as a bare one.
                resultEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return resultEntity;


        }

        protected override Document CreateEntity(RiaSession session, Object parentEntity, UploadDocumentDialogData sourceViewData)
        {
            Document entity = CreateEntity(session, parentEntity);

            // The new document starts with an empty checksum string rather than null.
            entity.Checksum = string.Empty;

            if (entity.Package != null)
            {
                // Only package parents sorted by position are handled: if the highest element
                // position is 4, the new document gets 5. Other parents get no position here.
                if (entity.Package.PackageSortKind == PackageSortKind.Position)
                {
                    entity.SetPosition(entity.Package.GetMaxElementPosition() + 1);
                } 
            }

            session.SaveOrUpdate(entity);
            // Flush follows straight after SaveOrUpdate, so pending session changes are written
            // before the new document is returned.
            session.Flush();
            return entity;

        }

    }
}
