/*
 * Fills user view data from a User entity: parent organization id and name, database user id and
 * login, a display name taken from the database user's full name, and the owner id. With no
 * entity, only the owner id is set, from the parent entity.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDataServices
{
  public class UserViewDataService : EntityViewDataServiceBase<UserViewData, User>
  {
    protected override void CopyFromEntity(
      RiaSession session,
      UserViewData resultViewData,
      object parentEntity,
      User sourceEntity,
      Type entityType,
      int depth,
      IEnumerable<Filter> filter)
    {
      if (sourceEntity != null)
      {
        // Organization id and name are set only together, and only when the user belongs to an
        // organization.
        if (sourceEntity.ParentOrganization != null)
        {
          resultViewData.ParentOrganizationId = EntityService.GetEntityId(session, sourceEntity.ParentOrganization);
          resultViewData.ParentOrganizationName = sourceEntity.ParentOrganization.Name;
        }
        // Name is taken only from the database user, so a user without one leaves Name, login and
        // the database user id unset.
        if (sourceEntity.DatabaseUser != null)
        {
          resultViewData.DatabaseUserId = EntityService.GetEntityId(session, sourceEntity.DatabaseUser);
          resultViewData.DatabaseUserLogin = sourceEntity.DatabaseUser.Login;
          resultViewData.Name = sourceEntity.DatabaseUser.FullName;
        }
        // Returning here skips only the owner id; the other fields are already filled.
        if (sourceEntity.Owner == null)
          return;
        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
      }
      else
      {
        // Without a source entity or a parent, the view data is left untouched.
        if (parentEntity == null)
          return;
        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
      }
    }
  }
}
