/*
 * Fills the value stream dialog view data with two optional nested views: a portfolio projects
 * view and a backlog assignment view. Each is queried from its own source object one depth level
 * shallower, and each is set only when its source is non-null, so either can stay unset on its
 * own.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    public class CreateValueStreamsDialogDataService : EntityViewDataServiceBase<CreateValueStreamsDialogData, object>
    {
        protected override void CopyFromEntity(RiaSession session, CreateValueStreamsDialogData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Clamped at zero, so a depth of 1 and a depth of 0 both give the nested queries depth
            // 0.
            var incrementedDepth = Math.Max(0, depth - 1);
            Project valueStreamProjectSource = null;
            object valueStreamSource = null;
            if (valueStreamProjectSource != null)
            {
                resultViewData.ProjectsView = ViewDataServiceFactory.QueryViewData<CreateValueStreamsDialogPortfolioViewData>(session, valueStreamProjectSource, incrementedDepth, filter);
            }

            if (valueStreamSource != null)
            {
                resultViewData.BacklogView = ViewDataServiceFactory.QueryViewData<CreateValueStreamsDialogBacklogAssignmentViewData>(session, valueStreamSource, incrementedDepth, filter);
            }
        }
    }
}
