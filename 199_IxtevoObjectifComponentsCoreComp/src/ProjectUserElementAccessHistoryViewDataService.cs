/*
 * Builds view data for a ProjectUser that nests the user's ElementAccessHistory as child view data
 * one level shallower than the requested depth. When a user is present, the history is queried
 * through the factory along with grandchild counts fetched at depth 1. When there is no user, the
 * owner id comes from the parent, and an initial history view data is created from the parent
 * through InitViewData.
 */
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
  public class ProjectUserElementAccessHistoryViewDataService : EntityViewDataServiceBase<ProjectUserElementAccessHistoryViewData, ProjectUser>
  {
    protected override void CopyFromEntity(RiaSession session, ProjectUserElementAccessHistoryViewData resultViewData, object parentEntity, ProjectUser sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      // Child depth is depth minus one, clamped at zero: depth 2 gives 1, while depth 1 and depth
      // 0 both give 0 for the nested history.
      int childDepth = Math.Max(0, depth - 1);

      object anchestor = parentEntity;

      if (sourceEntity != null)
      {
        GrandChildCounts grandChildCounts = null;
        if (depth == 1)
        {
          EntityId ownerId = EntityService.GetEntityId(session, sourceEntity);
          grandChildCounts = GetGrandChildCounts(session, ownerId);
        }

        if (sourceEntity.ElementAccessHistory != null)
        {
          resultViewData.ElementAccessHistory = ViewDataServiceFactory.QueryViewData<ElementAccessHistoryViewData>(session, sourceEntity.ElementAccessHistory, childDepth, filter, grandChildCounts);
        }

        if (sourceEntity.Owner != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
        }
      }
      else
      {
        if (parentEntity != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
        }
        resultViewData.ElementAccessHistory = ViewDataServiceFactory.InitViewData<ElementAccessHistoryViewData>(session, anchestor, childDepth, filter);
      }

    }
  }
}
