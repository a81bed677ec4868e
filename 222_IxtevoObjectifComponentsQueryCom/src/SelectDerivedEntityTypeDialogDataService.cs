/*
 * Fills SelectDerivedEntityTypeDialogData with a DerivedEntityTypes collection built through
 * ViewDataServiceFactory. Each item in the collection is typed as DerivedEntityTypeViewData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDataServices
{
    public class SelectDerivedEntityTypeDialogDataService
        : EntityViewDataServiceBase<SelectDerivedEntityTypeDialogData, object>
    {
        protected override void CopyFromEntity(
            RiaSession session,
            SelectDerivedEntityTypeDialogData resultViewData,
            object parentEntity,
            object sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            int nextDepth = Math.Max(0, depth - 1);

            var derivedEntityTypes = new List<object>();
            // The source list is empty, so the factory is handed no derived types. Depth is passed
            // as received.
            resultViewData.DerivedEntityTypes = ViewDataServiceFactory.QueryViewDataCollection<DerivedEntityTypeViewData>(session, derivedEntityTypes, depth, filter);
        }
    }
}
