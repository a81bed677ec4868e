/*
 * Fills gantt view settings for the project plan export, nesting the further gantt view settings
 * as a child view when a GanttViewSettings object is available.
 */
using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
  public class ProjectPlanExportGanttViewSettingsDataService
    : EntityViewDataServiceBase<ProjectPlanExportGanttViewSettingsData, Object>
  {
    protected override void CopyFromEntity( RiaSession session, ProjectPlanExportGanttViewSettingsData resultViewData, Object parentEntity, Object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      int childDepth = Math.Max(0, depth - 1);

      // Query gantt view settings
      GanttViewSettings ganttViewSettings = null;
      // Without a settings object, FurtherSettings stays as constructed. With one, it is queried
      // at childDepth, one level below this view and never below zero.
      if (ganttViewSettings != null)
      {
        resultViewData.FurtherSettings = ViewDataServiceFactory.QueryViewData<GanttViewSettingsData>(session, ganttViewSettings, childDepth, filter);
      }
    }
  }
}
