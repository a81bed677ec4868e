/*
 * Assembles the project plan export dialog from up to five nested views: the project plan,
 * document settings, gantt view settings, the activity's project plan and the organization plan.
 * Each nested view is requested from the view data factory only when its source object is
 * non-null, and its property is left untouched otherwise.
 */
using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
  public class ProjectPlanExportDialogDataService
    : EntityViewDataServiceBase<ProjectPlanExportDialogData, Object>
  {
    protected override void CopyFromEntity( RiaSession session, ProjectPlanExportDialogData resultViewData, Object parentEntity, Object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      // Nested views are queried one level shallower than this dialog, clamped at zero: depth 3
      // gives 2, and depth 0 or 1 both give 0.
      int childDepth = Math.Max(0, depth - 1);

      // Query project
      Project project = null;

      // Query document settings
     Object documentSettings = null;

      // Query gantt view settings
      Object ganttViewSettings = null;

      // Query activity
      Activity resultActivity = null;

      // Query organization
      Organization organization = null;

      // The sub-queries are independent of each other, so a missing source leaves only its own
      // property unset.
      if (project != null)
      {
        resultViewData.ProjectPlan = ViewDataServiceFactory.QueryViewData<ProjectPlanViewData>(session, project, childDepth, filter);
      }
      if (documentSettings != null)
      {
        resultViewData.DocumentSettings = ViewDataServiceFactory.QueryViewData<ProjectPlanExportDocumentSettingsData>(session, documentSettings, childDepth, filter);
      }
      if (ganttViewSettings != null)
      {
        resultViewData.GanttViewSettings = ViewDataServiceFactory.QueryViewData<ProjectPlanExportGanttViewSettingsData>(session, ganttViewSettings, childDepth, filter);
      }

      if (resultActivity != null)
      {
        resultViewData.ActivityProjectPlan = ViewDataServiceFactory.QueryViewData<ActivityProjectPlanViewData>(session, resultActivity, childDepth, filter);
      }

      if (organization != null)
      {
        resultViewData.OrganizationPlan = ViewDataServiceFactory.QueryViewData<OrganizationPlanViewData>(session, organization, childDepth, filter);
      }
    }
  }
}
