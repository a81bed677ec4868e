/*
 * Maps a GeographicalRegion entity onto its available-region view data. When a region is given,
 * its name, culture and default web service URL are copied, and the owner id is taken from the
 * parent entity if one is supplied.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class AvailableGeographicalRegionViewDataService : EntityViewDataServiceBase<AvailableGeographicalRegionViewData, GeographicalRegion>
    {
        protected override void CopyFromEntity(RiaSession session, AvailableGeographicalRegionViewData resultViewData, object parentEntity, GeographicalRegion sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                resultViewData.Culture = sourceEntity.Culture;
                resultViewData.DefaultWebserviceAccessUrl = sourceEntity.DefaultWebserviceAccessUrl;

                // The owner id comes from the parent, not from the region itself. With no parent,
                // OwnerEntityId keeps whatever value the view data already held.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }
    }
}
