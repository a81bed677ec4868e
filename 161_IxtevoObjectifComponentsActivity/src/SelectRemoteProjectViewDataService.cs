/*
 * Lists the remote project references available for selection, taken from the project of the
 * Activity passed as parent and converted through the remote project view data service.
 */
using System;
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
  public class SelectRemoteProjectViewDataService
    : EntityViewDataServiceBase<SelectRemoteProjectViewData, Object>
  {
    protected override void CopyFromEntity( RiaSession session, SelectRemoteProjectViewData resultViewData, Object parentEntity, Object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      int childDepth = Math.Max(0, depth - 1);

      // Query remote project references
      IEnumerable<RemoteProject> remoteProjectReferences = new List<RemoteProject>();
      // A parent that is not an Activity leaves the empty list, giving no remote projects. An
      // Activity must have a non-null Project, since its references are read directly.
      Activity activity = parentEntity as Activity;
      if (activity != null)
      {
        remoteProjectReferences = activity.Project.RemoteProjectReferences;
      }
      resultViewData.RemoteProjects = ViewDataServiceFactory.QueryViewDataCollection<RemoteProjectViewData>(session, remoteProjectReferences, depth, filter);
    }
  }
}
