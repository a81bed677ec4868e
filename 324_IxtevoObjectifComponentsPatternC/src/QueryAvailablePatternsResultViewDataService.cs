/*
 * Builds QueryAvailablePatternsResultViewData with an EntitiesWithPatterns collection of
 * AvailablePatternsViewData. That collection is built from an empty list, so the source and the
 * parent never affect it.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewDataServices
{
    public class QueryAvailablePatternsResultViewDataService : EntityViewDataServiceBase<QueryAvailablePatternsResultViewData, object>
    {
        protected override void CopyFromEntity(
            RiaSession session,
            QueryAvailablePatternsResultViewData resultViewData,
            object parentEntity,
            object sourceEntity,
            System.Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            int expansion = Math.Max(0, depth-1);
            IEnumerable<object> entitiesWithPatterns = new List<object>();

            // The depth and filters are passed on unchanged, even though the list holds nothing.
            resultViewData.EntitiesWithPatterns = ViewDataServiceFactory.QueryViewDataCollection<AvailablePatternsViewData>(
                session, entitiesWithPatterns, depth, filter);
        }
    }
}
