/*
 * Maps an element to view data that carries only its owner's entity id, and creates new elements
 * under an owning element. Reading takes the owner from the element itself, or from the parent
 * entity when there is no element yet. Writing copies no fields and only saves or updates the
 * element in the session.
 */
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDataServices
{
    public class AiAssistantDataTransferViewDataService : EntityViewDataServiceBase<AiAssistantDataTransferViewData, IElement>
    {
        protected override void CopyFromEntity(RiaSession session, AiAssistantDataTransferViewData resultViewData, object parentEntity, IElement sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // With a source element, the owner id comes from its Owner. Without one, it comes from
            // the parent entity, so view data for an element not yet created already knows where
            // it will belong.
            if (sourceEntity != null)
            {
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }

        }
        protected override void CopyToEntity(RiaSession session, IElement targetEntity, AiAssistantDataTransferViewData sourceViewData)
        {
            session.SaveOrUpdate(targetEntity);
        }
        protected override IElement CreateEntity(RiaSession session, object parentEntity)
        {
            IElement item = null;
            // A plain element parent gets the new element added to its owned elements. A wrapper
            // parent is unwrapped and the method recurses on the wrapped instance. Any other
            // parent type yields null.
            if (parentEntity is IElement owner)
            {
                item = new IElement() ;
                owner.AddItemToOwnedElements(item);
                
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                item = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance()); ;
            }
            return item;
        }
    }
}
