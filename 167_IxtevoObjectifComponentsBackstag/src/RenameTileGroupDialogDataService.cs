/*
 * Backs a dialog that renames a user-board tile group: the name is read from and written to the
 * group's Instance. The owner id points at the group's UserBoard or, when there is no group, at
 * the parent. CreateEntity makes a new group through its session-taking constructor and hangs it
 * on a user board, an owning element or the entity held inside a wrapper.
 */
using System;
using System.Collections.Generic;
using NHibernate.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
  public class RenameTileGroupDialogDataService : EntityViewDataServiceBase<RenameTileGroupDialogData, UserBoardTileGroup>
  {
    protected override void CopyFromEntity(RiaSession session, RenameTileGroupDialogData resultViewData, object parentEntity, UserBoardTileGroup sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      if (sourceEntity != null)
      {
        resultViewData.Name = sourceEntity.Instance.Name;
        if (sourceEntity.UserBoard != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.UserBoard);
        }
      }
      else if (parentEntity != null)
      {
        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
      }
    }

    protected override void CopyToEntity(RiaSession session, UserBoardTileGroup targetEntity, RenameTileGroupDialogData sourceViewData)
    {
      // The name is stored on Instance, not on the tile group itself, and the group is then saved
      // through the session.
      targetEntity.Instance.Name = sourceViewData.Name;
      session.SaveOrUpdate(targetEntity);
    }

    protected override UserBoardTileGroup CreateEntity(RiaSession session, object parentEntity)
    {
      UserBoardTileGroup result = null;
      // A UserBoard parent links the new group to that board, while an IElement parent becomes the
      // parent of the group's Instance instead.
      if (parentEntity is UserBoard)
      {
        UserBoard userBoard = (UserBoard)parentEntity;
        result = new UserBoardTileGroup(session);
        result.UserBoard = userBoard;
      }
      else if (parentEntity is IElement)
      {
        IElement owner = (IElement)parentEntity;
        result = new UserBoardTileGroup(session);
        result.Instance.Parent = owner;
      }
      // Check if the parent object is wrapperd (ie encapsulated by another class)
      else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
      {
        // Wrapped parents are unwrapped and resolved by recursion; for example, a wrapper around a
        // UserBoard ends in the first branch.
        result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
      }
      return result;
    }
  }
}
