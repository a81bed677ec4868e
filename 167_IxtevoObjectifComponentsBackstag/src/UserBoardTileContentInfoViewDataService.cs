/*
 * Copies a cached tile content entry into view data: its view type UUID and, as owner, the id of
 * the user board tile it belongs to. With no cache entry, the parent entity's id is used as owner
 * instead, and ViewTypeUuid is left as it was.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
  public class UserBoardTileContentInfoViewDataService : EntityViewDataServiceBase<UserBoardTileContentInfoViewData, UserBoardTileContentCache>
  {
    protected override void CopyFromEntity(RiaSession session, UserBoardTileContentInfoViewData resultViewData, object parentEntity, UserBoardTileContentCache sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      if (sourceEntity != null)
      {
      	resultViewData.ViewTypeUuid = sourceEntity.ViewTypeUuid;
		// A cache entry without a tile leaves OwnerEntityId unset.
		if	(sourceEntity.UserBoardTile != null)
		{
		  resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.UserBoardTile);
		}
      }
      else if (parentEntity != null)
      {
      	resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
      }
    }
  }
}
