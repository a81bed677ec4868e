/*
 * Provides project plan render result view data through the shared base class, copying no fields
 * from the source object.
 */
using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
  public class ProjectPlanRenderResultViewDataService
    : EntityViewDataServiceBase<ProjectPlanRenderResultViewData, Object>
  {
    /// <summary>
    /// With an empty body, the view data keeps the values it was created with.
    /// </summary>
    protected override void CopyFromEntity( RiaSession session, ProjectPlanRenderResultViewData resultViewData, Object parentEntity, Object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
    }
  }
}
