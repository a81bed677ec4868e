/*
 * Registers a view data service for working time per interval over plain objects; its
 * CopyFromEntity is empty, so the view data keeps default values and nothing is copied from the
 * source entity.
 */
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    public class WorkingTimePerIntervalViewDataService : EntityViewDataServiceBase<ActivityViewDatas.WorkingTimePerIntervalViewData, Object>
    {
		protected override void CopyFromEntity(RiaSession session, ActivityViewDatas.WorkingTimePerIntervalViewData resultViewData, object parentEntity, Object sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
		{
		}
    }
    
}
