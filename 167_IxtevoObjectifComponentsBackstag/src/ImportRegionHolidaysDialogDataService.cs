/*
 * Fills the holiday import dialog data with two collections: the selected holidays as
 * WorkingDayViewData and the projects as SelectProjectsProjectViewData. Both are queried from
 * newly created empty lists with the given depth and filter, and neither the source entity nor the
 * parent is read.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
  public class ImportRegionHolidaysDialogDataService : EntityViewDataServiceBase<ImportRegionHolidaysDialogData, Object>
  {
    protected override void CopyFromEntity(RiaFramework.RiaServices.RiaSession session, ImportRegionHolidaysDialogData resultViewData, object parentEntity, Object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      IEnumerable<WorkingDay> selectedHolidaysQueryable = new List<WorkingDay>();
      resultViewData.SelectedHolidays = ViewDataServiceFactory.QueryViewDataCollection<WorkingDayViewData>(session, selectedHolidaysQueryable, depth, filter);
      // Projects are queried the same way as the holidays, without grandchild counts.
      IEnumerable<Project> projectsQueryable = new List<Project>();
      resultViewData.Projects = ViewDataServiceFactory.QueryViewDataCollection<SelectProjectsProjectViewData>(session, projectsQueryable, depth, filter);
    }
  }
}
