/*
 * Registers a view data service for tree map chart nodes over plain objects; CopyFromEntity does
 * nothing, so nodes it produces keep default values and carry data only when set directly, as the
 * pane service does from the calculation result.
 */
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    public class EarnedValueTreeMapChartNodeViewDataService : EntityViewDataServiceBase<ActivityViewDatas.EarnedValueTreeMapChartNodeViewData, Object>
    {
		protected override void CopyFromEntity(RiaSession session, ActivityViewDatas.EarnedValueTreeMapChartNodeViewData resultViewData, object parentEntity, Object sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
		{
		}
    }
    
}
