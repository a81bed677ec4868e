/*
 * Copies a state element's name, UUID and owner id into a ReqIfStereotypeViewStateElementViewData.
 * When no element is given, the parent entity's id is used as the owner id.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDataServices
{
    public class ReqIfStereotypeViewStateElementViewDataService : EntityViewDataServiceBase<ReqIfStereotypeViewStateElementViewData, IStateElement>
    {
        protected override void CopyFromEntity(RiaSession session, ReqIfStereotypeViewStateElementViewData resultViewData, Object parentEntity, IStateElement sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                resultViewData.Uuid = sourceEntity.Uuid;
                // The owner id is taken from the element's owner when it has one. A null element
                // falls back to the parent entity, and when both are null no owner id is set.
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
    }
}
