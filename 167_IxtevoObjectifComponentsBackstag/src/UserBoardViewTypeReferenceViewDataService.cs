/*
 * Copies a view type reference into view data: its view type UUID and, as owner, the parent
 * entity's id. Both branches set the owner from the parent when one is given, so a null reference
 * differs only in leaving ViewTypeUuid untouched.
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
  public class UserBoardViewTypeReferenceViewDataService : EntityViewDataServiceBase<UserBoardViewTypeReferenceViewData, ViewTypeReference>
  {
    protected override void CopyFromEntity(RiaSession session, UserBoardViewTypeReferenceViewData resultViewData, object parentEntity, ViewTypeReference sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      if (sourceEntity != null)
      {
      	resultViewData.ViewTypeUuid = sourceEntity.ViewTypeUuid;
		// Unlike the other services here, the owner comes from the parent, not from a property of
		// the source entity.
		if	(parentEntity != null)
		{
		  resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
		}
      }
      else if (parentEntity != null)
      {
      	resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
      }
    }
  }
}
