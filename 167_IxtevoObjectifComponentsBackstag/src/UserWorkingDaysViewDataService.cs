/*
 * Maps a User to view data holding permission flags for the session's database user, the linked
 * database user's id, initials and full name, the owner id, and the working days as a nested
 * collection. CopyFromEntity computes the flags first and then fills the data and the child
 * collection. CopyToEntity settles the database-user link before it saves the user and syncs the
 * working days. CreateEntity attaches a new user to an organization, an owning element or the
 * entity held inside a wrapper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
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
  public class UserWorkingDaysViewDataService : EntityViewDataServiceBase<UserWorkingDaysViewData, User>
  {
    protected override void CopyFromEntity(RiaSession session, UserWorkingDaysViewData resultViewData, object parentEntity, User sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      if (sourceEntity != null)
      {
        var databaseUser = session.GetDatabaseUser();
        resultViewData.IsAdministrativeMode = GetIsAdministrativeModeFromContext(session, databaseUser);
        // True when the user is linked to the same database user as the session.
        resultViewData.IsCurrentUser = sourceEntity.DatabaseUser == databaseUser;
        // Calendar editing needs an authorization granted to the session's database user that
        // names this user's database user and has the calendar flag set; when there is none, the
        // result is false.
        resultViewData.CanEditEmployeeCalendar = databaseUser.GrantedEmployeeDataAuthorizations.Any(a => a.AuthorizedForDatabaseUser == sourceEntity.DatabaseUser && a.CanEditEmployeeCalendar);
      }
      if (sourceEntity != null)
      {
        // Grandchild counts are fetched only at depth 1 and passed to the working-day query;
        // deeper levels pass null.
        GrandChildCounts childCounts = null;
        if (depth == 1)
        {
          EntityId id = EntityService.GetEntityId(session, sourceEntity);
          childCounts = GetGrandChildCounts(session, id);
        }

        if (sourceEntity.DatabaseUser != null)
        {
          resultViewData.DatabaseUserId = EntityService.GetEntityId(session, sourceEntity.DatabaseUser);
          resultViewData.DatabaseUserInitials = sourceEntity.DatabaseUser.Initials;
          resultViewData.FullName = sourceEntity.DatabaseUser.FullName;
        }
        var workingDaysItems = GetItems<WorkingDay>(session, sourceEntity.WorkingDays, nameof(User.WorkingDays), filter);
        resultViewData.WorkingDays = ViewDataServiceFactory.QueryViewDataCollection<WorkingDayViewData>(session, workingDaysItems, depth, filter, childCounts);
        if (sourceEntity.Owner != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
        }
      }
      else if (parentEntity != null)
      {
        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
      }
    }

    /// <summary>
    /// An open project in the session decides through project-user rights; otherwise the session
    /// organization decides through user rights, and with neither the result is false.
    /// </summary>
    private static bool GetIsAdministrativeModeFromContext(RiaSession session, DatabaseUser databaseUser)
    {
      Project currentProject = session.GetProjectOrDefault();
      if (currentProject != null)
      {
        return databaseUser.CanEditProjectUsers(currentProject);
      }
      else
      {
        Organization currentOrganization = session.GetOrganizationOrDefault();
        return currentOrganization != null && databaseUser.CanEditUsers(currentOrganization);
      }
    }

    protected override void CopyToEntity(RiaSession session, User targetEntity, UserWorkingDaysViewData sourceViewData)
    {
      // Compares the view's database-user id with the current link in four cases. A null id
      // unlinks. A different entity, compared ignoring version, is loaded and linked. A match that
      // also passes == updates the initials on the linked user. A match only when ignoring version
      // throws a version conflict.
      EntityId sourceEntityId = targetEntity.DatabaseUser == null ? null : EntityService.GetEntityId(session, targetEntity.DatabaseUser);
      if (sourceViewData.DatabaseUserId == null)
      {
        targetEntity.DatabaseUser = null;
      }
      else if (!sourceViewData.DatabaseUserId.EqualsIgnoreVersion(sourceEntityId))
      {
        targetEntity.DatabaseUser = EntityService.QueryEntity<DatabaseUser>(session, sourceViewData.DatabaseUserId);
      }
      else if (sourceEntityId == sourceViewData.DatabaseUserId)
      {
        // Initials from the view data are written only in this branch, when the link is unchanged.
        targetEntity.DatabaseUser.Initials = sourceViewData.DatabaseUserInitials;
        session.SaveOrUpdate(targetEntity.DatabaseUser);
      }
      else
        throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
      // The user is saved after the link is settled and before its owned working days are synced.
      session.SaveOrUpdate(targetEntity);
      ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.WorkingDays, sourceViewData.WorkingDays);
    }

    protected override bool IgnoreVersionConflicts => true;

    protected override User CreateEntity(RiaSession session, object parentEntity)
    {
      User result = null;
      if (parentEntity is Organization)
      {
        Organization organization = (Organization)parentEntity;
        result = new User();
        result.ParentOrganization = organization;
      }
      else if (parentEntity is IElement)
      {
        IElement owner = (IElement)parentEntity;
        result = new User();
        owner.AddItemToOwnedElements(result);
      }
      // Check if the parent object is wrapperd (ie encapsulated by another class)
      else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
      {
        // Recursion on the unwrapped instance; a parent that matches no branch returns null.
        result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
      }
      return result;
    }
  }
}
