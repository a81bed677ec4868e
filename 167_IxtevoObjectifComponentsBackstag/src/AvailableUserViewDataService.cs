/*
 * Maps User entities to view data for users, flattening related objects into ids and display
 * values. These are the parent organization's id and name, and the linked database user's id,
 * login and full name, which also fills Name. Writing back only saves the user. A new user is
 * created under an organization, under another element, or under the entity a wrapper holds.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
  /// <summary>
  /// The EntityViewDataService service class of the AvailableUserViewData ViewData class 
  /// </summary>
  public class AvailableUserViewDataService : EntityViewDataServiceBase<AvailableUserViewData, User>
  {
    /// <inheritdoc/>
    protected override void CopyFromEntity(RiaSession session, AvailableUserViewData resultViewData, Object parentEntity, User sourceEntity, System.Type entityType, Int32 depth, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
    {
      if (sourceEntity != null)
      {
        // Each related object is read only when it is present, so a user without an organization
        // or a database user leaves those fields unset.
        if (sourceEntity.ParentOrganization != null)
        {
          resultViewData.ParentOrganizationId = EntityService.GetEntityId(session, sourceEntity.ParentOrganization);
          resultViewData.ParentOrganizationName = sourceEntity.ParentOrganization.Name;
        }
        if (sourceEntity.DatabaseUser != null)
        {
          resultViewData.DatabaseUserId = EntityService.GetEntityId(session, sourceEntity.DatabaseUser);
          resultViewData.DatabaseUserLogin = sourceEntity.DatabaseUser.Login;
          resultViewData.Name = sourceEntity.DatabaseUser.FullName;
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
      }
    }
    
    /// <inheritdoc/>
    protected override void CopyToEntity(RiaSession session, User targetEntity, AvailableUserViewData sourceViewData)
    {		

      // No view data fields are copied onto the user here; it is only passed to the session to be
      // saved.
      session.SaveOrUpdate(targetEntity);
    }

    /// <inheritdoc/>
    protected override User CreateEntity(RiaSession session, Object parentEntity)
    {
      User item = null;
          // This is tested before IElement, so a parent that matches both is linked through
          // ParentOrganization rather than added to owned elements.
          if (parentEntity is Organization)
      {
        Organization parentEntity_DomainEntity = (Organization)parentEntity;
        item = new User();
 
        item.ParentOrganization = parentEntity_DomainEntity;
      }
          else if (parentEntity is IElement)
      {
        IElement parentEntity_DomainEntity = (IElement)parentEntity;
        item = new User();
 
        parentEntity_DomainEntity.AddItemToOwnedElements(item);
      }
      else if (typeof(RiaFramework.RiaServices.IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
      {
        // Recurses with the wrapped instance, which then goes through the same type checks. A null
        // parent fails on GetType, and a parent that matches no branch returns null.
        item = CreateEntity(session, ((RiaFramework.RiaServices.IDomainEntityWrapper)parentEntity).GetInstance());
      }

      return item;
    }
		
				
  }
}
