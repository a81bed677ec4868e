/*
 * Maps an IElement to and from an ElementLinkViewData through three overrides of
 * EntityViewDataServiceBase. CopyFromEntity fills the name and owner id when reading. CopyToEntity
 * writes the name back and saves the element. CreateEntity builds a new element and adds it to its
 * parent's owned elements. When there is no source entity, the owner id comes from the parent
 * instead, so view data for a not-yet-created element still carries its owner.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class ElementLinkViewDataService : EntityViewDataServiceBase<ElementLinkViewData, IElement>
    {
        protected override void CopyFromEntity(RiaSession session, ElementLinkViewData resultViewData,
                                               object parentEntity, IElement sourceEntity,
                                               Type entityType, int depth,                     
                                               IEnumerable<Filter> filter)
        {
            // A non-null source takes precedence. The parent is used for the owner id only when
            // there is no source entity, and in that case the name stays unset.
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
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

        protected override void CopyToEntity(RiaSession session, IElement targetEntity, ElementLinkViewData sourceViewData)
        {
            targetEntity.Name = sourceViewData.Name;
            session.SaveOrUpdate(targetEntity);
        }

        protected override IElement CreateEntity(RiaSession session, object parentEntity)
        {
            IElement createdEntity = null;

            if (parentEntity is IElement)
            {
                IElement parent = (IElement) parentEntity;
                createdEntity = new IElement();
                parent.AddItemToOwnedElements(createdEntity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapped parent is unwrapped with GetInstance and passed to a recursive call,
                // so a wrapper whose instance is an IElement takes the first branch. A non-null
                // parent of any other type returns null.
                createdEntity = CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
            }

            return createdEntity;
        }
    }
}
