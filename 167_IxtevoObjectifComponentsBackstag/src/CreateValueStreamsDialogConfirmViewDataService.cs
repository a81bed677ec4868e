/*
 * Builds the confirm step of the value-stream creation dialog, whose list of projects to create is
 * produced by the view-data factory as one confirm-project row per project.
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
    public class CreateValueStreamsDialogConfirmViewDataService : EntityViewDataServiceBase<CreateValueStreamsDialogConfirmViewData, object>
    {
        protected override void CopyFromEntity(RiaSession session, CreateValueStreamsDialogConfirmViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int newDepth = Math.Max(0, depth - 1);
            IEnumerable<Project> projects = new List<Project>();
            // The factory is given a newly created, empty list of projects together with the
            // caller's depth and filter.
            resultViewData.ProjectsToCreate = ViewDataServiceFactory.QueryViewDataCollection<CreateValueStreamsDialogConfirmProjectViewData>(session, projects, depth, filter);
        }
    }
}
