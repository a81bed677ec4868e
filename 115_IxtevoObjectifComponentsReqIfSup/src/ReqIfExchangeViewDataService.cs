/*
 * Copies a ReqIF exchange entity into its view data: the instance name, plus the entity ids of the
 * linked mapping and owning package when those are set. With no entity, the owner id comes from
 * the parent entity instead, so an empty view data still knows its owner.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDataServices
{
    public class ReqIfExchangeViewDataService: EntityViewDataServiceBase<ReqIfExchangeViewData, ReqIfExchange>
    {
        protected override void CopyFromEntity(RiaSession session, ReqIfExchangeViewData resultViewData, object parentEntity, ReqIfExchange sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                // Instance is dereferenced without a check, so a non-null exchange must have an
                // instance.
                resultViewData.Name = sourceEntity.Instance.Name;
                if (sourceEntity.ReqIfMapping != null)
                {
                    resultViewData.ReqIfMappingId = EntityService.GetEntityId(session, sourceEntity.ReqIfMapping);
                }
                if (sourceEntity.Package != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
                }
                // Returning here keeps the parent fallback below from replacing the package owner
                // id that was just set.
                return;
            }
            if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }
    }
    
    
}
