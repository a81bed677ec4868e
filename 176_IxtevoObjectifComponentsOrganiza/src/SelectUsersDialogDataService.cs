/*
 * Builds the select-users dialog data for an organization. The data holds the organization's name
 * and owner id, plus the users of that organization and of all its descendant organizations.
 * GetChildUsers gathers those users recursively, and the view data factory turns them into
 * UserViewData using the same depth and filter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDataServices
{
  public class SelectUsersDialogDataService : EntityViewDataServiceBase<SelectUsersDialogData, Organization>
  {
    protected override void CopyFromEntity(
      RiaSession session,
      SelectUsersDialogData resultViewData,
      object parentEntity,
      Organization sourceEntity,
      Type entityType,
      int depth,
      IEnumerable<Filter> filter)
    {
      // Users are gathered before the null check because GetChildUsers returns an empty sequence
      // for a null organization.
      IEnumerable<User> users = this.GetChildUsers(sourceEntity);
      if (sourceEntity != null)
      {
        if (depth == 1)
        {
          EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
          this.GetGrandChildCounts(session, entityId);
        }
        resultViewData.Name = sourceEntity.Name;
        if (sourceEntity.Owner != null)
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
      }
      else if (parentEntity != null)
        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
      // This runs even without a source entity, and then gives an empty user collection.
      resultViewData.Users = ViewDataServiceFactory.QueryViewDataCollection<UserViewData>(session, users, depth, filter);
    }

    /// <summary>
    /// Depth-first: an organization's own users come before those of each child, in child order,
    /// and a user listed in several organizations appears once per listing.
    /// </summary>
    private IEnumerable<User> GetChildUsers(Organization organization)
    {
      if (organization == null)
        return Enumerable.Empty<User>();
      List<User> users = new List<User>();
      users.AddRange(organization.Users);
      foreach (Organization childOrganization in organization.ChildOrganizations)
        users.AddRange(this.GetChildUsers(childOrganization));
      return users;
    }
  }
}
