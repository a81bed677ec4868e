/*
 * Builds project-plan difference view data from four parts, each through the view data factory:
 * root activity differences, baseline and current project plans, and grid columns. The two
 * collections receive the full depth and filter, while the two single plans are requested one
 * level shallower. All four inputs are local values, so the source and parent entities are not
 * read.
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
    /// Data service for managing <see cref="Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectPlanDifferenceViewData"/> view data entities.
    /// </summary>
    public class ProjectPlanDifferenceViewDataService :  Ixtevo.RiaFramework.RiaServices.EntityViewDataServiceBase<ProjectPlanDifferenceViewData, object>
    {

        /// <summary>
        /// Copies the values from an existing entity to target view data object.
        /// </summary>
        protected override void CopyFromEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, ProjectPlanDifferenceViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
        {
      
					// Depth for the two plans, kept at zero or above: a depth of 3 gives 2, and a
					// depth of 0 stays 0.
					var childDepth = Math.Max(0, depth - 1);
					
					// Starts as an empty list, so the root difference collection built below has
					// no entries unless it is assigned.
					IEnumerable<object> rootActivityDifferences = new List<object>();
					Project sourceProject = null;
					Project viewProject = null;
					
					IEnumerable<object> gridColumns = new List<object>();
					
					
                
                    resultViewData.RootActivityDifferences = Ixtevo.RiaFramework.RiaServices.ViewDataServiceFactory.QueryViewDataCollection<Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityDifferenceViewData>(session, rootActivityDifferences, depth, filter);
         	
            	// The null guard keeps QueryViewData from being called without a project; when it
            	// is skipped, BaselineProjectPlan keeps its existing value.
            	if (sourceProject != null)
            	{
            		resultViewData.BaselineProjectPlan = Ixtevo.RiaFramework.RiaServices.ViewDataServiceFactory.QueryViewData<Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectPlanViewData>(session, sourceProject, childDepth, filter);
            	}
            	
            	if (viewProject != null)
            	{
            		resultViewData.CurrentProjectPlan = Ixtevo.RiaFramework.RiaServices.ViewDataServiceFactory.QueryViewData<Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectPlanViewData>(session, viewProject, childDepth, filter);
            	}
            	
                    // Grid columns use the tree-query component's column view data and are built
                    // like the root differences, with the full depth and filter.
                    resultViewData.GridColumns = Ixtevo.RiaFramework.RiaServices.ViewDataServiceFactory.QueryViewDataCollection<Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas.GridColumnViewData>(session, gridColumns, depth, filter);
         
        }
        
    		
    }
}
