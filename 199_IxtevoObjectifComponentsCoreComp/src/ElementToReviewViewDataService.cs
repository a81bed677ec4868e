/*
 * Projects an IElement into review view data and creates new elements for review. Reading fills
 * the name, stereotype id and name, owner id, and an Identifier found by reflection on the entity
 * reloaded by id. Writing back copies only the name. New elements are added to a parent element's
 * owned elements, and wrapped parents are unwrapped first.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{

    public class ElementToReviewViewDataService : EntityViewDataServiceBase<ElementToReviewViewData, IElement>
    {
        protected override void CopyFromEntity(RiaSession session, ElementToReviewViewData resultViewData, object parentEntity, IElement sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {

            if (sourceEntity != null)
            {
                // The entity is loaded again by its id, and Identifier is looked up on that
                // object's runtime type. Types without such a property leave Identifier unset. A
                // value that is not a string gives null through the as cast.
                object persistentEntity = EntityService.QueryEntity(session, EntityService.GetEntityId(session, sourceEntity));
                PropertyInfo identifierPropInfo = persistentEntity.GetType().GetProperty("Identifier");
                if (identifierPropInfo != null)
                {
                    resultViewData.Identifier = identifierPropInfo.GetValue(persistentEntity, null) as string;
                }
            }

            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;

                // Stereotype id and name are set together, and only when a stereotype exists.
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

        protected override void CopyToEntity(RiaSession session, IElement targetEntity, ElementToReviewViewData sourceViewData)
        {
            targetEntity.Name = sourceViewData.Name;
            // Only Name is saved. Identifier and the stereotype fields are read-only in this view.
            session.SaveOrUpdate(targetEntity);
        }

        protected override IElement CreateEntity(RiaSession session, object parentEntity)
        {
            IElement newEntity = null;
            if (parentEntity is IElement)
            {
                var parent = parentEntity as IElement;
                newEntity = new IElement();
                // The new element is linked into the hierarchy through the parent's owned-elements
                // collection.
                parent.AddItemToOwnedElements(newEntity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // The wrapped instance is passed back in, so it lands in the IElement branch.
                newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return newEntity;
        }
    }
}
