/*
 * Builds working-time-per-day view data by filling its time-interval collection through the view
 * data factory as interval view data. The interval list is a local value, so the source and parent
 * entities are not read.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaFilter;

    /// <summary>
    /// Data service for managing <see cref="Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityWorkingTimePerDayViewData"/> view data entities.
    /// </summary>
    public class ActivityWorkingTimePerDayViewDataService :  Ixtevo.RiaFramework.RiaServices.EntityViewDataServiceBase<ActivityWorkingTimePerDayViewData, object>
    {

        /// <summary>
        /// Copies the values from an existing entity to target view data object.
        /// </summary>
        protected override void CopyFromEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, ActivityWorkingTimePerDayViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
        {
      
					var childDepth = Math.Max(0, depth - 1);
					
					// An empty list, so the collection handed to the factory has no intervals; the
					// depth and filter are passed through unchanged rather than reduced.
					IEnumerable<object> timeIntervals = new List<object>();
					
                    resultViewData.TimeIntervals = Ixtevo.RiaFramework.RiaServices.ViewDataServiceFactory.QueryViewDataCollection<Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityWorkingTimePerDayTimeIntervalViewData>(session, timeIntervals, depth, filter);
         
        }
        
    		
    }
}
