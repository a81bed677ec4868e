/*
 * Ties ExportGridViewData to an EntityViewDataServiceBase whose entity type is object. The
 * CopyFromEntity override has an empty body, so reading an entity leaves the view data exactly as
 * the caller passed it.
 */
#region Using Directives

using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

#endregion

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDataServices
{
    public class ExportGridViewDataService : EntityViewDataServiceBase<ExportGridViewData, object>
    {
        protected override void CopyFromEntity(RiaSession session, ExportGridViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {

        }
    }
}
