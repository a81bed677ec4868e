/*
 * Maps DatabaseUser entities to and from the small view data used for lists of users to choose
 * from, which carries only the login, the full name and the owner's id. CopyFromEntity reads an
 * existing user, or for a new row takes the owner id from the parent. CopyToEntity writes the
 * login and name back and hands the user to the session to save. CreateEntity makes a new user
 * owned by an element parent, unwrapping wrapped parents first.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
  /// <summary>
  /// The EntityViewDataService service class of the AvailableDatabaseUserViewData ViewData class 
  /// </summary>
  public class AvailableDatabaseUserViewDataService : EntityViewDataServiceBase<AvailableDatabaseUserViewData, DatabaseUser>
  {
    /// <inheritdoc/>
    protected override void CopyFromEntity(RiaSession session, AvailableDatabaseUserViewData resultViewData, Object parentEntity, DatabaseUser sourceEntity, System.Type entityType, Int32 depth, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
    {
      // A null source means the view data is being set up for a new item, so only the owner id can
      // be filled, taken from the parent.
      if (sourceEntity != null)
      {
        resultViewData.Login = sourceEntity.Login;
        resultViewData.FullName = sourceEntity.FullName;
 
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
      }
    }
    
    /// <inheritdoc/>
    protected override void CopyToEntity(RiaSession session, DatabaseUser targetEntity, AvailableDatabaseUserViewData sourceViewData)
    {		
      targetEntity.Login = sourceViewData.Login;
      targetEntity.FullName = sourceViewData.FullName;


      session.SaveOrUpdate(targetEntity);
    }

    /// <inheritdoc/>
    protected override DatabaseUser CreateEntity(RiaSession session, Object parentEntity)
    {
      DatabaseUser item = null;
          // parentEntity must not be null, because a null parent fails the IElement test and
          // GetType is then called on it. A parent that is neither an element nor a wrapper yields
          // null.
          if (parentEntity is IElement)
      {
        IElement parentEntity_DomainEntity = (IElement)parentEntity;
        item = new DatabaseUser();
 
        parentEntity_DomainEntity.AddItemToOwnedElements(item);
      }
      else if (typeof(RiaFramework.RiaServices.IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
      {
        item = CreateEntity(session, ((RiaFramework.RiaServices.IDomainEntityWrapper)parentEntity).GetInstance());
      }

      return item;
    }
		
  }
}
