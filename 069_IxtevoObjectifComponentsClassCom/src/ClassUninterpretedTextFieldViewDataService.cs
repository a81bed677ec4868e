/*
 * Maps an uninterpreted text field to and from its view data. The mapped fields are its name, its
 * stereotype with the stereotype's hierarchy, its element position and position value, and its
 * owner. Writing sets name and stereotype, then reconciles the element position by comparing ids
 * with and without version. This clears the position, swaps it, updates it in place, or throws on
 * a version conflict. New fields attach to a class, a source file or a general element, and
 * wrappers are unwrapped first.
 */
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices
{
    public class ClassUninterpretedTextFieldViewDataService :
         EntityViewDataServiceBase<
            ClassUninterpretedTextFieldViewData,
            EntityComponent.Entities.IUninterpretedTextField
        >
    {
        protected override void CopyFromEntity(
            RiaSession session,
            ClassUninterpretedTextFieldViewData resultViewData,
            object parentEntity,
            EntityComponent.Entities.IUninterpretedTextField sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Filter> filter
        )
        {
            if (sourceEntity != null && sourceEntity.StereoType != null)
            {
                // The stereotype hierarchy is computed through the session only when a stereotype
                // is set.
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
            }

            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                if (sourceEntity.ElementPosition != null)
                {
                    resultViewData.ElementPositionId = EntityService.GetEntityId(session, sourceEntity.ElementPosition);
                    // The position id and value are copied together, so the view data never holds
                    // a value without its id.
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
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(
            RiaSession session,
            EntityComponent.Entities.IUninterpretedTextField targetEntity,
            ClassUninterpretedTextFieldViewData sourceViewData
        )
        {
            targetEntity.Name = sourceViewData.Name;
            targetEntity.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            // Holds the id of the position currently attached, or null, for comparison with the
            // incoming id.
            var idCurrentElementposition = targetEntity.ElementPosition == null ? null : EntityService.GetEntityId(session, targetEntity.ElementPosition);
            // A null incoming id detaches the position, and the incoming Position value is
            // ignored.
            if (sourceViewData.ElementPositionId == null)
            {
                targetEntity.ElementPosition = null;
            }
            else if (!sourceViewData.ElementPositionId.EqualsIgnoreVersion(idCurrentElementposition))
            {
                // A different position entity, compared ignoring version, is swapped in by
                // reference. The incoming Position value is not applied to it.
                targetEntity.ElementPosition = EntityService.QueryEntity<ElementPosition>(session, sourceViewData.ElementPositionId);
            }
            else if (idCurrentElementposition == sourceViewData.ElementPositionId)
            {
                // Same entity and same id under ==, so the edited position value is written and
                // the position saved separately before the field itself.
                targetEntity.ElementPosition.Position = sourceViewData.Position;
                session.SaveOrUpdate(targetEntity.ElementPosition);
            }
            else
            {
                // The ids match ignoring version but differ under ==, which is treated as an edit
                // made against an outdated position version.
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }
            session.SaveOrUpdate(targetEntity);
        }

        protected override EntityComponent.Entities.IUninterpretedTextField CreateEntity(
            RiaSession session,
            object parentEntity
        )
        {
            EntityComponent.Entities.IUninterpretedTextField result = null;
            // The order matters. A class parent sets ParentAsClass and a source file sets
            // ParentAsSourceFile, so neither reaches the general element branch that adds to
            // OwnedElements. Wrappers recurse, and any other parent yields null.
            if (parentEntity is EntityComponent.Entities.IClass)
            {
                var p = (EntityComponent.Entities.IClass)parentEntity;
                result = new IUninterpretedTextField();
                result.ParentAsClass = p;
            }
            else if (parentEntity is SourceFile)
            {
                var p = (SourceFile)parentEntity;
                result = new IUninterpretedTextField();
                result.ParentAsSourceFile = p;
            }
            else if (parentEntity is EntityComponent.Entities.IElement)
            {
                var p = (EntityComponent.Entities.IElement)parentEntity;
                result = new IUninterpretedTextField();
                p.AddItemToOwnedElements(result);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }
    }
}
