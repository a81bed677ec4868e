/*
 * Fills the resource-assignment dialog data with a SelectedActivityResources collection built from
 * an empty ActivityResource list, so the collection starts empty whatever the source entity or
 * parent is.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    [ViewDataService(typeof(IRiaSession), ViewDataType = typeof(AssignActivityResourcesDialogData))]
    public class AssignActivityResourcesDialogDataService : EntityViewDataServiceBase<AssignActivityResourcesDialogData, object>
    {
        protected override void CopyFromEntity(RiaSession session, AssignActivityResourcesDialogData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int childDepth = Math.Max(0, depth - 1);
            IEnumerable<ActivityResource> selectedActivityResources = new List<ActivityResource>();
            
            // The empty list still goes through the factory, giving an empty collection rather
            // than null.
            resultViewData.SelectedActivityResources = ViewDataServiceFactory.QueryViewDataCollection<ActivityDialogActivityResourceViewData>(
                session, selectedActivityResources, depth, filter);
        }
    }
}
