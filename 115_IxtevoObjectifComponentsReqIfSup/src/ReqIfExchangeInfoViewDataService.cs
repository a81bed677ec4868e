/*
 * Fills the info view data of a ReqIF exchange with its creation time, source tool id, name,
 * description, linked mapping and owner id. Any field whose source is absent is not written and
 * keeps whatever value the view data already held.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDataServices
{
    public class ReqIfExchangeInfoViewDataService : EntityViewDataServiceBase<ReqIfExchangeInfoViewData, ReqIfExchange>
    {
        protected override void CopyFromEntity(RiaSession session, ReqIfExchangeInfoViewData resultViewData, Object parentEntity, ReqIfExchange sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                // CreationTime is nullable on the exchange, and the view data's field is written
                // only when a value exists.
                if (sourceEntity.CreationTime.HasValue)
                {
                    resultViewData.CreationTime = sourceEntity.CreationTime.Value;
                }
            }
            if (sourceEntity != null)
            {
                resultViewData.SourceToolId = sourceEntity.SourceToolId;
                resultViewData.Name = sourceEntity.Instance.Name;
                resultViewData.Description = sourceEntity.Description;
                // The mapping id and mapping name are set together, and both are skipped when no
                // mapping is linked.
                if (sourceEntity.ReqIfMapping != null)
                {
                    resultViewData.ReqIfMappingId = EntityService.GetEntityId(session, sourceEntity.ReqIfMapping);
                    resultViewData.ReqIfMappingName = sourceEntity.ReqIfMapping.Instance.Name;
                }
                if (sourceEntity.Package != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
                }
            }
            else if (parentEntity != null)
            {
                // With no exchange, the parent entity's id becomes the owner id. If both are null,
                // no owner id is written.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }
    }
}
