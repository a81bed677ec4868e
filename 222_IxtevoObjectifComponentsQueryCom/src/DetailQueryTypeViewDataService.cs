/*
 * View data service for DetailQueryTypeViewData over untyped entities; its CopyFromEntity override
 * copies nothing, so the result keeps only values set elsewhere.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using System;
using System.Collections;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDataServices
{
    public class DetailQueryTypeViewDataService
        : EntityViewDataServiceBase<DetailQueryTypeViewData, object>
    {

        protected override void CopyFromEntity(RiaSession session,
            DetailQueryTypeViewData resultViewData,
            object parentEntity,
            object sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
        }
    }

}
