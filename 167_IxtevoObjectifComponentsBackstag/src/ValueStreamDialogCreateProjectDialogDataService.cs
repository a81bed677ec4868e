/*
 * Wraps a create-project view inside the value-stream dialog's create-project dialog: the source
 * entity is handed unchanged to the view-data factory, which builds the CreateProjectViewData one
 * level shallower.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    public class ValueStreamDialogCreateProjectDialogDataService : EntityViewDataServiceBase<ValueStreamDialogCreateProjectDialogData, object>
    {
        protected override void CopyFromEntity(RiaSession session, ValueStreamDialogCreateProjectDialogData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int newDepth = Math.Max(0, depth - 1);
            object createProjectView = sourceEntity;

            // A null source leaves CreateProjectView unset instead of querying; the depth passed
            // on is the caller's depth minus one, floored at zero, so depth 0 stays 0 and depth 2
            // becomes 1.
            if (createProjectView != null)
            {
                resultViewData.CreateProjectView = ViewDataServiceFactory.QueryViewData<CreateProjectViewData>(session, createProjectView, newDepth, filter);
            }
        }
    }
}
