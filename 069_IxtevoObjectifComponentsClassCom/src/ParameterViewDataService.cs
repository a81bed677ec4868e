/*
 * Fills a parameter's view data with its type id, its type's technical name, and its owner id,
 * each copied only when the reference is set. Without a parameter entity, only the owner id is
 * set, taken from the parent entity.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices
{
    public class ParameterViewDataService : EntityViewDataServiceBase<ParameterViewData, IParameter>
    {
        protected override void CopyFromEntity(RiaSession session, ParameterViewData resultViewData, object parentEntity, IParameter sourceEntity, Type entityType, int depth, System.Collections.Generic.IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                if (sourceEntity.Type != null)
                {
                    // The id and technical name come from the same Type, so either both are filled
                    // or neither is.
                    resultViewData.TypeId = EntityService.GetEntityId(session, sourceEntity.Type);
                    resultViewData.TypeTechnicalName = sourceEntity.Type.TechnicalName;
                }

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    // If parentEntity is null too, OwnerEntityId is left at its default.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }
    }
}
