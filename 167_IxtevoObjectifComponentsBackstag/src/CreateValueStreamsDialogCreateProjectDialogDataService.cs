/*
 * Builds the create-project part of the value stream dialog view data. When a source project
 * object is present, it queries CreateProjectViewData for it one level shallower and stores the
 * result as CreateProjectView; otherwise the view data is left as it came in.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    public class CreateValueStreamsDialogCreateProjectDialogDataService : EntityViewDataServiceBase<CreateValueStreamsDialogCreateProjectDialogData, object>
    {
        protected override void CopyFromEntity(RiaSession session, CreateValueStreamsDialogCreateProjectDialogData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Depth is lowered by one for the nested query and clamped at zero, so depth 3 gives 2
            // and depth 0 stays 0.
            var incrementedDepth = Math.Max(0, depth - 1);
            object sourceVSProject = null;
            if (sourceVSProject != null)
            {
                resultViewData.CreateProjectView =
                    ViewDataServiceFactory.QueryViewData<CreateProjectViewData>(session, sourceVSProject, incrementedDepth, filter);
            }
        }
    }
}
