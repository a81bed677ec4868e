/*
 * Fills export view data for an element with its name and its owner's id. When no element is
 * given, the owner id is taken from the parent passed in instead.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDataServices
{
    public class ExportElementViewDataService : EntityViewDataServiceBase<ExportElementViewData, IElement>
    {
        protected override void CopyFromEntity(RiaSession session, ExportElementViewData resultViewData, object parentEntity, IElement sourceEntity, Type entityType, int depth, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;

                // set parent id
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
