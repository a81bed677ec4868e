/*
 * Supplies the view data service for ProductUserPropertyInfoData over an untyped source entity.
 * Its CopyFromEntity override is empty, so nothing is copied into the view data here, and none of
 * the session, source, parent, depth or filter arguments is read.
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
    public class ProductUserPropertyInfoDataService : EntityViewDataServiceBase<ProductUserPropertyInfoData, object>
    {
        protected override void CopyFromEntity(RiaSession session, ProductUserPropertyInfoData resultViewData,
                                               object parentEntity, object sourceEntity,
                                               Type entityType, int depth,                     
                                               IEnumerable<Filter> filter)
        {
        }
    }
}
