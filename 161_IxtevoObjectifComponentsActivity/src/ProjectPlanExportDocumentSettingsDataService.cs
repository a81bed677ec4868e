/*
 * Fills the export document settings with page size presets by converting a collection of source
 * objects through the page size view data service.
 */
using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
  public class ProjectPlanExportDocumentSettingsDataService
    : EntityViewDataServiceBase<ProjectPlanExportDocumentSettingsData, Object>
  {
    protected override void CopyFromEntity( RiaSession session, ProjectPlanExportDocumentSettingsData resultViewData, Object parentEntity, Object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      int childDepth = Math.Max(0, depth - 1);

      // Query page size presets
      IEnumerable<Object> pageSizes = new List<object>();
      // The collection starts as an empty list, so the presets receive the factory's result for no
      // items. It is converted at the full depth, not childDepth.
      resultViewData.PageSizePresets = ViewDataServiceFactory.QueryViewDataCollection<ProjectPlanExportPageSizeViewData>(session, pageSizes, depth, filter);
    }
  }
}
