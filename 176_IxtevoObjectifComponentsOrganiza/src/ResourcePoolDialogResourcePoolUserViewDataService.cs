/*
 * Maps resource pool members between their entity, their revision and the resource pool dialog's
 * view data. A member links a User, which may link a DatabaseUser, and the view data flattens both
 * into ids, the administrator flag and the full name. CopyToEntity either relinks the member to
 * another user or edits that user and its database user in place. In-place edits are checked
 * against entity versions and are rejected with a MultiUserException when they conflict. Each
 * changed object is saved, inner objects before outer ones.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDataServices
{
  public class ResourcePoolDialogResourcePoolUserViewDataService : EntityAndRevisionViewDataServiceBase<ResourcePoolDialogResourcePoolUserViewData, ResourcePoolUser, ResourcePoolUserRevision>
  {
    protected override void CopyFromEntity(
      RiaSession session,
      ResourcePoolDialogResourcePoolUserViewData resultViewData,
      object parentEntity,
      ResourcePoolUser sourceEntity,
      Type entityType,
      int depth,
      IEnumerable<Filter> filter)
    {
      // With no source entity, only the owner id is filled in, taken from the parent entity, for a
      // member not yet created.
      if (sourceEntity != null)
      {
        resultViewData.RelativeAvailability = sourceEntity.RelativeAvailability;
        if (sourceEntity.StereoType != null)
        {
          resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
          resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
        }
        if (sourceEntity.User != null)
        {
          resultViewData.UserId = EntityService.GetEntityId(session, sourceEntity.User);
          resultViewData.UserIsAdministrator = sourceEntity.User.IsAdministrator;
          // UserFullName comes from the database user, so a user without one leaves the name and
          // database user id unset.
          if (sourceEntity.User.DatabaseUser != null)
          {
            resultViewData.DatabaseUserId = EntityService.GetEntityId(session, sourceEntity.User.DatabaseUser);
            resultViewData.UserFullName = sourceEntity.User.DatabaseUser.FullName;
          }
        }
        if (sourceEntity.Owner == null)
          return;
        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
      }
      else
      {
        if (parentEntity == null)
          return;
        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
      }
    }

    protected override void CopyToEntity(
      RiaSession session,
      ResourcePoolUser targetEntity,
      ResourcePoolDialogResourcePoolUserViewData sourceViewData)
    {
      if (targetEntity.StereoType == null)
        targetEntity.StereoType = session.GetGlobalStereoTypeByType(typeof(ResourcePoolUser));
      // When the view data names a user but no database user, the database user id is filled in
      // from the stored user. This changes the incoming view data, so the later comparison sees
      // the user's current database user instead of treating it as cleared.
      if (sourceViewData.UserId != null && sourceViewData.DatabaseUserId == null)
      {
        User user = session.QueryEntity<User>(sourceViewData.UserId);
        if (user != null)
          sourceViewData.DatabaseUserId = EntityService.GetEntityId(session, user.DatabaseUser);
      }
      targetEntity.RelativeAvailability = sourceViewData.RelativeAvailability;
      // Id of the currently linked user, or null, used to tell whether the view data switches to
      // another user.
      EntityId entityId = targetEntity.User == null ? null : EntityService.GetEntityId(session, targetEntity.User);
      // There are three cases. No user id clears the link. A different user, compared while
      // ignoring version, is looked up and linked without touching its details. The same user has
      // its administrator flag and database user edited in place.
      if (sourceViewData.UserId == null)
      {
        targetEntity.User = null;
      }
      else if (!sourceViewData.UserId.EqualsIgnoreVersion(entityId))
      {
        targetEntity.User = session.QueryEntity<User>(sourceViewData.UserId);
      }
      else
      {
        // EqualsIgnoreVersion has already matched, so if == still fails the ids differ only in
        // what that comparison ignores, and the edit is rejected with an EntityVersionConflict
        // instead of overwriting the user.
        if (entityId == sourceViewData.UserId)
        {
          targetEntity.User.IsAdministrator = sourceViewData.UserIsAdministrator;
          EntityId databaseUserId = targetEntity.User.DatabaseUser == null ? null : EntityService.GetEntityId(session, targetEntity.User.DatabaseUser);
          if (sourceViewData.DatabaseUserId == null)
          {
            targetEntity.User.DatabaseUser = null;
          }
          else if (!sourceViewData.DatabaseUserId.EqualsIgnoreVersion(databaseUserId))
          {
            targetEntity.User.DatabaseUser = session.QueryEntity<DatabaseUser>(sourceViewData.DatabaseUserId);
          }
          else
          {
            if (databaseUserId == sourceViewData.DatabaseUserId)
            {
              targetEntity.User.DatabaseUser.FullName = sourceViewData.UserFullName;
              session.SaveOrUpdate(targetEntity.User.DatabaseUser);
            }
            else
              throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
          }
          // The user is saved after its database user and before the pool member.
          session.SaveOrUpdate(targetEntity.User);
        }
        else
          throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
      }
      session.SaveOrUpdate(targetEntity);
    }

    protected override ResourcePoolUser CreateEntity(
      RiaSession session,
      object parentEntity,
      ResourcePoolDialogResourcePoolUserViewData sourceViewData)
    {
      // The base creation picks the parent link. A stereotype and an empty name are then always
      // set, so a view-data-driven create never leaves them null.
      ResourcePoolUser entity = this.CreateEntity(session, parentEntity);
      entity.StereoType = session.GetGlobalStereoTypeByType(typeof(ResourcePoolUser));
      entity.Name = string.Empty;
      return entity;
    }

    protected override ResourcePoolUser CreateEntity(RiaSession session, object parentEntity)
    {
      ResourcePoolUser entity = null;
      // A ResourcePool parent is linked through the member's ResourcePool property; any other
      // IElement takes it as an owned element.
      if (parentEntity is ResourcePool)
      {
        ResourcePool resourcePool = (ResourcePool) parentEntity;
        entity = new ResourcePoolUser();
        entity.ResourcePool = resourcePool;
      }
      else if (parentEntity is IElement)
      {
        IElement element = (IElement) parentEntity;
        entity = new ResourcePoolUser();
        element.AddItemToOwnedElements(entity);
      }
      else if (typeof (IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
        entity = this.CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
      return entity;
    }

    protected override void CopyFromEntityRevision(
      RiaSession session,
      ResourcePoolDialogResourcePoolUserViewData resultViewData,
      object parentEntity,
      ResourcePoolUserRevision sourceEntity,
      int depth,
      IEnumerable<Filter> filter)
    {
      // A revision has no owner here, so OwnerEntityId is never set on this path.
      if (!(sourceEntity != null))
        return;
      resultViewData.RelativeAvailability = sourceEntity.RelativeAvailability;
      if (sourceEntity.StereoType != null)
      {
        resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
        resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
      }
      // Each missing link ends the copy, leaving the fields below it unset; the stereotype fields
      // are already filled.
      if (sourceEntity.User == null)
        return;
      resultViewData.UserId = EntityService.GetEntityId(session, sourceEntity.User);
      resultViewData.UserIsAdministrator = sourceEntity.User.IsAdministrator;
      if (sourceEntity.User.DatabaseUser == null)
        return;
      resultViewData.DatabaseUserId = EntityService.GetEntityId(session, sourceEntity.User.DatabaseUser);
      resultViewData.UserFullName = sourceEntity.User.DatabaseUser.FullName;
    }
  }
}
