/*
 * Maps an uninterpreted text field and its revisions to view data holding the name, stereotype,
 * element position and owner. CopyFromEntity also loads the stereotype hierarchy. CopyToEntity
 * checks the version, looks the stereotype up again from its id, and reconciles the element
 * position, which is a separate entity with its own id. CreateEntity links a new field to its
 * parent in the same order as the dialog service.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewDataServices
{
    public class UninterpretedTextFieldViewDataService :
    EntityAndRevisionViewDataServiceBase<UninterpretedTextFieldViewData, IUninterpretedTextField, IUninterpretedTextFieldRevision>
    {
        protected override void CopyFromEntity(RiaSession session, UninterpretedTextFieldViewData resultViewData,
            object parentEntity, IUninterpretedTextField sourceEntity, Type entityType,
            int depth, IEnumerable<Filter> filter)
        {
            // The stereotype hierarchy is loaded only for the live entity. CopyFromEntityRevision
            // leaves it unset.
            if (sourceEntity != null && sourceEntity.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
            }

            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;

                // The position entity's id is sent along with the position value, and CopyToEntity
                // compares that id to decide how to apply the edit.
                if (sourceEntity.ElementPosition != null)
                {
                    resultViewData.ElementPositionId = EntityService.GetEntityId(session, sourceEntity.ElementPosition);
                    resultViewData.Position = sourceEntity.ElementPosition.Position;
                }

                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                // With no field, only the parent's id is set as owner. Name, position and
                // stereotype keep their defaults.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, IUninterpretedTextField targetEntity, UninterpretedTextFieldViewData sourceViewData)
        {
            // The version check runs before any change, so a conflict leaves the entity untouched
            // by this call.
            if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }

            targetEntity.Name = sourceViewData.Name;

            // The stereotype is always replaced by whatever is looked up from the id in the view
            // data, so the client must return the id it received to keep the current one.
            targetEntity.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);

            // The current position's id is read first so it can be compared with the id the client
            // sent.
            EntityId entityPositionId = targetEntity.ElementPosition == null ? null : EntityService.GetEntityId(session, targetEntity.ElementPosition);
            // A null id from the client removes the position link altogether.
            if (sourceViewData.ElementPositionId == null)
            {
                targetEntity.ElementPosition = null;
            }
            else if (!sourceViewData.ElementPositionId.EqualsIgnoreVersion(entityPositionId))
            {
                // An id naming a different position, ignoring version, switches the link to that
                // position entity. The Position value sent along is not written in this branch.
                targetEntity.ElementPosition = EntityService.QueryEntity<ElementPosition>(session, sourceViewData.ElementPositionId);
            }
            else if (entityPositionId == sourceViewData.ElementPositionId)
            {
                // Same position entity and equal ids: only the position number is copied. The
                // position entity is saved on its own because it is separate from the field.
                targetEntity.ElementPosition.Position = sourceViewData.Position;
                session.SaveOrUpdate(targetEntity.ElementPosition);
            }
            else
            {
                // Ids that match when version is ignored but fail the == comparison are reported
                // as a version conflict.
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }

            session.SaveOrUpdate(targetEntity);
        }

        protected override IUninterpretedTextField CreateEntity(RiaSession session, object parentEntity)
        {
            IUninterpretedTextField targetEntity = null;
            // The parent type order is IClass, SourceFile, IElement, then wrapper unwrapping, and
            // an unmatched parent yields null.
            if (parentEntity is IClass)
            {
                IClass parentClass = (IClass)parentEntity;
                targetEntity = new IUninterpretedTextField();
                targetEntity.ParentAsClass = parentClass;
            }
            else if (parentEntity is SourceFile)
            {
                SourceFile parentSourceFile = (SourceFile)parentEntity;
                targetEntity = new IUninterpretedTextField();
                targetEntity.ParentAsSourceFile = parentSourceFile;
            }
            else if (parentEntity is IElement)
            {
                IElement parent = (IElement)parentEntity;
                targetEntity = new IUninterpretedTextField();
                parent.AddItemToOwnedElements(targetEntity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                targetEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return targetEntity;
        }

        /// <summary>
        /// A revision fills only the name, position and stereotype. No owner id or stereotype
        /// hierarchy is set on this path.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, UninterpretedTextFieldViewData resultViewData, object parentEntity, IUninterpretedTextFieldRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;

                if (sourceEntity.ElementPosition != null)
                {
                    resultViewData.ElementPositionId = EntityService.GetEntityId(session, sourceEntity.ElementPosition);
                    resultViewData.Position = sourceEntity.ElementPosition.Position;
                }

                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }
            }
        }
    }
}
