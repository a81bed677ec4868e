/*
 * Fills the cost center list view data by querying CostCenterViewData items from a newly created
 * empty list with the given depth and filter. The source entity, parent and entity type are not
 * read.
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
  public class CostCentersViewDataService : EntityViewDataServiceBase<CostCentersViewData, Object>
  {
    protected override void CopyFromEntity(RiaFramework.RiaServices.RiaSession session, CostCentersViewData resultViewData, object parentEntity, Object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      // No grandchild counts are passed to this query.
      IEnumerable<CostCenter> costCentersQueryable = new List<CostCenter>();
      resultViewData.CostCenters = ViewDataServiceFactory.QueryViewDataCollection<CostCenterViewData>(session, costCentersQueryable, depth, filter);
    }
  }
}
