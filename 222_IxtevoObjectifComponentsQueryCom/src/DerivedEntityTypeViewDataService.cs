/*
 * View data service for DerivedEntityTypeViewData whose CopyFromEntity is empty. Items built
 * through it, such as the entries that SelectDerivedEntityTypeDialogDataService requests, get no
 * field from their source entity here.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDataServices
{
    public class DerivedEntityTypeViewDataService : EntityViewDataServiceBase<DerivedEntityTypeViewData, object>
    {
        protected override void CopyFromEntity(
            RiaSession session,
            DerivedEntityTypeViewData resultViewData,
            object parentEntity,
            object sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
        }
    }
}
