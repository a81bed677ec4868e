/*
 * Builds the cost center view data from a CostCenter entity. It copies the automatic user
 * assignment flag, the disabled flag, the name and the short name, queries the resource entries as
 * CostCenterUserEntryViewData, and records the owner's entity id. When no entity is given, it only
 * takes the owner id from the parent.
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
  public class CostCenterViewDataService : EntityViewDataServiceBase<CostCenterViewData, CostCenter>
  {
    protected override void CopyFromEntity(RiaFramework.RiaServices.RiaSession session, CostCenterViewData resultViewData, object parentEntity, CostCenter sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      if (sourceEntity != null)
      {
        GrandChildCounts grandChildCounts = null;
        // Grandchild counts are looked up only at depth 1, and deeper calls pass null to the
        // resource collection query.
        if (depth == 1)
        {
          EntityId parentId = EntityService.GetEntityId(session, sourceEntity);
          grandChildCounts = base.GetGrandChildCounts(session, parentId);
        }

        resultViewData.AssignUsersAutomatically = sourceEntity.AssignUsersAutomatically;
        resultViewData.IsDisabled = sourceEntity.IsDisabled;
        resultViewData.Name = sourceEntity.Name;
        resultViewData.ShortName = sourceEntity.ShortName;
        var costCenterResourcesQueryable = GetItems(session, sourceEntity.CostCenterResources, "CostCenterResources", filter);
        resultViewData.CostCenterResources = ViewDataServiceFactory.QueryViewDataCollection<CostCenterUserEntryViewData>(session, costCenterResourcesQueryable, depth, filter, grandChildCounts);
        if (sourceEntity.Owner != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
        }
      }
      else if (parentEntity != null)
      {
        // Reached for a new item with no source entity. If the parent is null too, nothing is set.
        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
      }
    }
  }
}
