/*
 * Fills an activity-difference view data object with a baseline activity view, a current activity
 * view and a lazily loaded collection of child difference entries, all built through the view data
 * factory. The two single activity views are requested one level shallower than the given depth.
 * The child collection's form depends on whether depth is zero. The activities, child list and
 * count are local values, and the source and parent entities are not read here.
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
    /// Data service for managing <see cref="Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityDifferenceViewData"/> view data entities.
    /// </summary>
    public class ActivityDifferenceViewDataService :  Ixtevo.RiaFramework.RiaServices.EntityViewDataServiceBase<ActivityDifferenceViewData, object>
    {

        /// <summary>
        /// Copies the values from an existing entity to target view data object.
        /// </summary>
        protected override void CopyFromEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, ActivityDifferenceViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter, Ixtevo.RiaFramework.RiaServices.ChildCounts childCounts)
        {
      
					// Keeps the depth for the two nested activity views at zero or above: a depth
					// of 2 gives 1, and a depth of 0 gives 0 rather than -1.
					var childDepth = Math.Max(0, depth - 1);
					
					// Both start as null, so each activity view below is requested only after one
					// of these has been assigned.
					Activity sourceActivity = null;
					Activity viewActivity = null;
					
					// Starts as an empty list with a count of zero, so the child collection built
					// below has no entries unless these are assigned.
					IEnumerable<object> childActivityDifferences = new List<object>();
					int childCount = 0;
					
            	// The null guard keeps QueryViewData from being called without an activity; when
            	// it is skipped, BaselineActivity keeps its existing value.
            	if (sourceActivity != null)
            	{
    	        		resultViewData.BaselineActivity = Ixtevo.RiaFramework.RiaServices.ViewDataServiceFactory.QueryViewData<Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityViewData>(session, sourceActivity, childDepth, filter);
            	}
            	
            	if (viewActivity != null)
            	{
    	        		resultViewData.CurrentActivity = Ixtevo.RiaFramework.RiaServices.ViewDataServiceFactory.QueryViewData<Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityViewData>(session, viewActivity, childDepth, filter);
            	}
            
    			
    			// At depth 0 the lazy collection is built from the count and the items only, with
    			// no depth or filter; at any other depth the depth and filter go to the factory in
    			// place of the count.
    			if (depth == 0)
    			{
    				resultViewData.ChildActivityDifferences = Ixtevo.RiaFramework.RiaServices.ViewDataServiceFactory.QueryLazyViewDataCollection<ActivityDifferenceViewData>(session, childCount, childActivityDifferences);
    			}
    			else
    			{
    				resultViewData.ChildActivityDifferences = Ixtevo.RiaFramework.RiaServices.ViewDataServiceFactory.QueryLazyViewDataCollection<ActivityDifferenceViewData>(session, childActivityDifferences, depth, filter);
    			}
    			
                        }

    }
}
