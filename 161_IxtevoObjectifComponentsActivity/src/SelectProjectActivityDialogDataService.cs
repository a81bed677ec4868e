/*
 * Builds dialog data that lists a project's root activities, with the project owner's id as
 * OwnerEntityId. Only CopyFromEntity is overridden here. The root activities pass through GetItems
 * with the filter and are turned into activity view data by the factory. At depth 1 the project's
 * grandchild counts travel along with that call.
 */
#pragma warning disable S125, S1066, S1117, S1135, S1172, S1481

using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    public class SelectProjectActivityDialogDataService : EntityViewDataServiceBase<SelectProjectActivityDialogData, Project>
    {
        protected override void CopyFromEntity(RiaSession session, SelectProjectActivityDialogData resultViewData, object parentEntity, Project sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                GrandChildCounts explorerItemChildrenState = null;
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    // Only computed at depth 1; at other depths null goes to the factory.
                    explorerItemChildrenState = this.GetGrandChildCounts(session, entityId);
                }

                // The string names the member being read, and GetItems receives it together with
                // the filter.
                IEnumerable<Activity> rootActivities = GetItems<Activity>(session, sourceEntity.RootActivities, "RootActivities", filter);
                resultViewData.RootActivities = ViewDataServiceFactory.QueryViewDataCollection<SelectProjectActivityActivityViewData>(session, rootActivities, depth, filter, explorerItemChildrenState);

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }
    }
}
