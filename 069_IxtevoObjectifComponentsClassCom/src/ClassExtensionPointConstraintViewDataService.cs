/*
 * Maps a constraint on a class extension point to and from its view data. The mapped fields are
 * the kind, value, referenced element and its name, and the owning extension point. Writing checks
 * the entity version before copying kind, value and reference, then saves. A new constraint is
 * created only under an extension point, directly or through a wrapper, and is added to that
 * point's constraint collection.
 */
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices
{
    public class ClassExtensionPointConstraintViewDataService :
         EntityViewDataServiceBase<
            ClassExtensionPointConstraintViewData,
            ClassExtensionPointConstraint
        >
    {
        protected override void CopyFromEntity(
            RiaSession session,
            ClassExtensionPointConstraintViewData resultViewData,
            object parentEntity,
            ClassExtensionPointConstraint sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Filter> filter
        )
        {
            if (sourceEntity != null)
            {
                resultViewData.Kind = sourceEntity.Kind;
                resultViewData.Value = sourceEntity.Value;
                // The reference id and name are filled only when a reference exists, so the view
                // data keeps its previous values otherwise.
                if (sourceEntity.Reference != null)
                {
                    resultViewData.ReferenceId = EntityService.GetEntityId(session, sourceEntity.Reference);
                    resultViewData.ReferenceName = sourceEntity.Reference.Name;
                }
                if (sourceEntity.ClassExtensionPoint != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ClassExtensionPoint);
                }

            }
            else if (parentEntity != null)
            {
                // For a constraint not yet created, the owner comes from the parent so the client
                // knows where it will be added.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(
            RiaSession session,
            ClassExtensionPointConstraint targetEntity,
            ClassExtensionPointConstraintViewData sourceViewData
        )
        {
            // A version mismatch throws before any field changes, which guards against overwriting
            // another user's edit.
            if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }
            targetEntity.Kind = sourceViewData.Kind;
            targetEntity.Value = sourceViewData.Value;
            // The reference is replaced from the view data id on every write, not only when it
            // changed.
            targetEntity.Reference = EntityService.QueryEntity<IElement>(session, sourceViewData.ReferenceId);            
            session.SaveOrUpdate(targetEntity);
        }

        protected override ClassExtensionPointConstraint CreateEntity(
            RiaSession session,
            object parentEntity
        )
        {
            ClassExtensionPointConstraint result = null;
            // Only an extension point parent creates a constraint, registered through
            // AddItemToConstraints. Wrappers are unwrapped and retried, any other parent yields
            // null, and a null parent fails on the GetType call.
            if (parentEntity is ClassExtensionPoint)
            {
                var p = (ClassExtensionPoint)parentEntity;
                result = new ClassExtensionPointConstraint();
                p.AddItemToConstraints(result);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }
    }
}
