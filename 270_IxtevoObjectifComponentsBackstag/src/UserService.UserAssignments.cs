/*
 * Server-side operations for managing users in projects and organizations: splitting a user's
 * availability across project groups, editing and deleting project users, looking up the active
 * user, moving a user to another organization and assigning a user to projects. Each public
 * operation receives the session, a context entity and input view data, and reads the caller
 * through session.GetDatabaseUser. When the caller lacks rights, it throws an exception whose text
 * is a message key plus the caller's login. Changes are written with session.SaveOrUpdate or the
 * entities' Remove calls. A move uses the same pool-membership test as CanMoveUserToOrganization,
 * removes the failing memberships, reparents the user, then rebuilds hierarchy access and records
 * a cache context in extended session data.
 */
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageServices
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
  using Ixtevo.Objectif.Components.CoreComponent.CoreServices.AccessScope;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
  using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
  using Ixtevo.Objectif.Components.EntityComponent.Entities;
  using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
  using Ixtevo.RiaFramework.RiaFilter;
  using Ixtevo.RiaFramework.RiaServiceInterface;
  using Ixtevo.RiaFramework.RiaServices;
  using Ixtevo.RiaFramework.RiaServices.AccessScope;
  using Ixtevo.RiaFramework.RiaViewData;

  /// <summary>
  /// This class represents the service to handle users
  /// </summary>
  public partial class UserService : IModelService
  {
    /// <summary>
    /// Walks every group and every listed member in the dialog and caps each member's share. It
    /// then either updates the member's existing membership in that group or creates a new one,
    /// saves all collected memberships, and touches the project users whose memberships were
    /// updated. It returns the joined lowering messages, or null when no share was changed.
    /// </summary>
    public ViewData AddProjectUsersToGroup(RiaSession session, object contextEntity, ProjectGroupMemberAvailabilitiesDialogData inputViewData, IEnumerable<Filter> filter)
    {
      var inputDialog = inputViewData;

      if (inputDialog == null)
      {
        throw new InvalidOperationException("Context Entity must be ProjectGroupMemberAvailabilitiesDialog");
      }

      var project = (Project)contextEntity;
      var databaseUser = session.GetDatabaseUser();
      // The caller must be an admin in the context of the project passed as context entity before
      // any membership is read or written.
      if (databaseUser.IsAdminInContext(project) == false)
      {
        throw new Exception(string.Format("_MESSAGE_|CoreComponent_Exceptions_UserHasInsufficientRightsForOperation|{0}", databaseUser.Login));
      }

      var messages = new List<string>();

      // Get Import-data from ViewData
      var newProjectGroupMemberships = new List<ProjectGroupMember>();
      var updatedMembers = new List<ProjectUser>();

      foreach (var group in inputDialog.ProjectGroups.Items)
      {
        foreach (var userAvailability in group.ProjectGroupMembers.Items)
        {
          var userToAdd = EntityService.QueryEntity<ProjectUser>(session, userAvailability.MemberProjectUser.EntityId);
          // A member belonging to another project is refused with the same rights message, so a
          // dialog cannot attach users from other projects.
          if (userToAdd != null && userToAdd.Project != project)
          {
            throw new Exception(string.Format("_MESSAGE_|CoreComponent_Exceptions_UserHasInsufficientRightsForOperation|{0}", databaseUser.Login));
          }

          // Calculate highest available value to check if to many availiability are added in the view
          var totalUserAvailabilityInOtherGroups =
            (1 - userToAdd.MemberOfGroup.Where(
                        m => inputDialog.ProjectGroups.Items.Any(m2 => m2.Id == m.ProjectGroup.ElementId) == false)
                          .Sum(
                        m => m.RelativeAvailability)) / inputDialog.ProjectGroups.Items.Count;

          // Calculate maximum availability value in group
          var availabilityInGroup = Math.Min(userAvailability.RelativeAvailability / inputDialog.ProjectGroups.Items.Count, totalUserAvailabilityInOtherGroups);

          // Display message if availability was too high for add in group
          if (Math.Round(availabilityInGroup * inputDialog.ProjectGroups.Items.Count, 2) != Math.Round(userAvailability.RelativeAvailability, 2))
          {
            // The requested share is divided evenly over all groups in the dialog and capped by
            // what the user has left outside them. Example: two dialog groups, 0.4 already used in
            // other groups, 0.8 requested. The remainder is (1 - 0.4) / 2 = 0.3, the request gives
            // 0.8 / 2 = 0.4, and the minimum is 0.3. Then 0.3 * 2 = 0.6 differs from 0.8 after
            // rounding to two decimals, so the message carries 30 and 80.
            messages.Add(string.Format("_MESSAGE_|ProjectGroupMember_Messages_RelativeAvailabilityLowered|{0}|{1}|{2}", userToAdd.User.DatabaseUser.Login, availabilityInGroup * 100, userAvailability.RelativeAvailability * 100));
          }

          // Membership is matched by the group's element id against the dialog group's Id; a match
          // takes the update path, otherwise a new membership may be created.
          if (userToAdd.MemberOfGroup.Any(m => m.ProjectGroup.ElementId == group.Id))
          {
            // If user was already member of group, update availability value. Don't show message
            var projectGroupMember = EntityService.QueryEntity<ProjectGroupMember>(session, userAvailability.EntityId);
            if (projectGroupMember == null || projectGroupMember.MemberProjectUser != userToAdd)
            {
              throw new Exception(string.Format("_MESSAGE_|CoreComponent_Exceptions_UserHasInsufficientRightsForOperation|{0}", databaseUser.Login));
            }

            // The existing membership gets the capped per-group share, not the raw requested
            // value.
            projectGroupMember.RelativeAvailability = availabilityInGroup;
            
            // Add Project group member to list for save
            if (newProjectGroupMemberships.Any(member => member.Id == projectGroupMember.Id) == false)
            {
              // Checking Id keeps one membership entity from being queued twice when it appears
              // under several dialog entries.
              newProjectGroupMemberships.Add(projectGroupMember);
            }

            // Add user to list for updating otherwise added members are not displayed
            if (updatedMembers.Any(user => user.Id == userToAdd.Id) == false)
            {
              // Each project user is queued once so it is touched a single time after saving.
              updatedMembers.Add(userToAdd);
            }
          }
          else
          {
            // The group entity is loaded from the dialog group's EntityId so the new membership
            // can be attached to it.
            var projectGroup = EntityService.QueryEntity<ProjectGroup>(session, group.EntityId);

            // The share drops below zero when the user's availability outside the dialog's groups
            // already exceeds 1, or when the requested value is negative; either case aborts the
            // whole operation before anything is saved.
            if (availabilityInGroup < 0 || availabilityInGroup > 1)
            {
              throw new ArgumentException("relativeAvailabilityToAssign must be between 0 and 1");
            }
            
            // A membership is created only when the group has none for this user yet, so re-adding
            // an existing member does not duplicate it.
            if (userToAdd != null && projectGroup.ChildProjectGroupMembers.All(projectGroupMember => projectGroupMember.MemberProjectUser != userToAdd))
            {
              var newProjectGroupMember = new ProjectGroupMember { ProjectGroup = projectGroup, MemberProjectUser = userToAdd, RelativeAvailability = availabilityInGroup };

              // Add Project group member to list for save
              if (newProjectGroupMemberships.Any(member => member.Id == newProjectGroupMember.Id) == false)
              {
                newProjectGroupMemberships.Add(newProjectGroupMember);
              }
            }
          }
        }
      }

      // Use Distinct to avoid saving the same duplicate object multiple times in the list
      foreach (var projectGroupMember in newProjectGroupMemberships.Distinct())
      {
        // Saving happens only after all groups were processed, so an exception thrown in the loop
        // leaves nothing saved by this method.
        session.SaveOrUpdate(projectGroupMember);
      }

      foreach (var projectUser in updatedMembers.Distinct())
      {
        // Touch runs after the memberships are saved, once per distinct updated project user.
        projectUser.Touch();
      }

      if (messages.Any() == false)
      {
        // Returning null signals that every requested share was applied unchanged.
        return null;
      }

      // Messages are joined with '#', e.g. two lowered users give "msgA#msgB".
      var result = new ResultViewData { StringResult = String.Join("#", messages) };

      return result;
    }

    /// <summary>
    /// Updates <see cref="ProjectUser"/> properties in "Project Users"-tab
    /// </summary>
    /// <param name="session">Current working session</param>
    /// <param name="contextEntity">Context entity</param>
    /// <param name="inputViewDatas">Input view datas</param>
    /// <param name="filter">No Filter</param>
    /// <returns>Always null</returns>
    public ViewData UpdateProjectUser(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
    {
      var projectUser = (ProjectUser)contextEntity;

      var databaseUser = session.GetDatabaseUser();
      // Access is allowed either for a caller who may edit the project's users or for the caller
      // editing their own project user.
      if (databaseUser.CanEditProjectUsers(projectUser.Project) == false && projectUser.User.DatabaseUser != databaseUser)
      {
        throw new Exception(string.Format("_MESSAGE_|CoreComponent_Exceptions_UserHasInsufficientRightsForOperation|{0}", databaseUser.Login));
      }

      // Only the first input view data is used; it must be a ProjectUserDialogData or the cast
      // throws.
      var dialog = ((ProjectUserDialogData)inputViewDatas.First());
      ViewDataServiceFactory.UpdateViewData(session, projectUser, dialog);
      
      return null;
    }

    /// <summary>
    /// Gets the active user of the current database user
    /// </summary>
    /// <param name="session">Current working session</param>
    /// <param name="contextEntity">Context entity</param>
    /// <param name="inputViewDatas">Input view datas</param>
    /// <param name="filter">No Filter</param>
    /// <returns>View data with user to Log in</returns>
    public ViewData QueryActiveUser(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
    {
      var currentDatabaseUser = session.GetDatabaseUser();

      // The first organization user of the caller is taken as the active user; a caller with none
      // gets null.
      if (currentDatabaseUser.OrganizationUsers.Count > 0)
      {
        return ViewDataServiceFactory.QueryViewData<ActiveUserViewData>(session, currentDatabaseUser.OrganizationUsers.First(), 0);
      }

      return null;
    }

    /// <summary>
    /// Moves the user given as context entity to the organization identified by the single input
    /// view data; nothing changes when the target is the current parent.
    /// </summary>
    public ViewData MoveUserToOrganization(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
    {
      var userToMove = contextEntity as User;
      if (userToMove == null)
      {
        throw new ArgumentException("contextEntity must be User");
      }

      // Exactly one view data is accepted, as it names the target organization.
      if (inputViewDatas.Count() != 1)
      {
        throw new ArgumentOutOfRangeException("inputViewDatas");
      }

      var targetOrganization = EntityService.QueryEntity<Organization>(session, inputViewDatas.FirstOrDefault().EntityId);
      if (targetOrganization != userToMove.ParentOrganization)
      {
        var currentUser = session.GetDatabaseUser();
        // The caller must be admin in both the target and the current organization.
        if (currentUser.IsAdminInContext(targetOrganization) == false ||
            currentUser.IsAdminInContext(userToMove.ParentOrganization) == false)
        {
          throw new Exception(string.Format("_MESSAGE_|CoreComponent_Exceptions_UserHasInsufficientRightsForOperation|{0}", currentUser.Login));
        }

        // ToList collects the failing pool memberships first, so the Remove calls do not run while
        // the lazy iterator is still walking the user's pool memberships.
        foreach (var memberOfPool in GetInvalidResourcePoolUsers(targetOrganization, userToMove.ResourcePoolUsers).ToList())
        {
          memberOfPool.Remove();
        }

        userToMove.ParentOrganization = targetOrganization;
        session.SaveOrUpdate(userToMove);

        // Rights are rebuilt only after the new parent organization has been saved.
        this.UpdateRightsOnMove(session, userToMove, targetOrganization);
      }

      return null;
    }

    /// <summary>
    /// Removes every hierarchy access entry of the moved user, refreshes the access-scope caches
    /// for the target's topmost organization, and stores that organization in the session under a
    /// fixed key with CreateForContextAndHierarchy set.
    /// </summary>
    private void UpdateRightsOnMove(RiaSession session, User userToMove, Organization targetOrganization)
    {
      foreach (var oldHierarchyAccess in userToMove.ElementHierarchyAccess)
      {
        oldHierarchyAccess.Remove();
      }
      
      var topmostOrganization = targetOrganization.GetTopmostOrganization();

      AccessScope.ElementHierarchyAccessScope.RefreshCache();
      AccessScope.StateAccessScope.RefreshCache(topmostOrganization);

      HierarchyAccessCacheContext hierarchyAccessCacheContext;
      // An entry already stored under the key is reused and overwritten, so only the latest
      // topmost organization is kept.
      if (session.TryGetExtendedSessionData("RefreshElementHierarchyAccessScope", out hierarchyAccessCacheContext))
      {
        hierarchyAccessCacheContext.CacheContext = topmostOrganization;
        hierarchyAccessCacheContext.CreateForContextAndHierarchy = true;
      }
      else
      {
        hierarchyAccessCacheContext = new HierarchyAccessCacheContext() { CacheContext = topmostOrganization, CreateForContextAndHierarchy = true };
        session.SetExtendedSessionData("RefreshElementHierarchyAccessScope", hierarchyAccessCacheContext);
      }
    }

    /// <summary>
    /// Runs the same argument checks as MoveUserToOrganization but changes nothing. It returns true
    /// when the target is the current parent or when none of the user's pool memberships would
    /// become invalid.
    /// </summary>
    public ViewData CanMoveUserToOrganization(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
    {
      var userToMove = contextEntity as User;
      if (userToMove == null)
      {
        throw new ArgumentException("contextEntity must be User");
      }

      if (inputViewDatas.Count() != 1)
      {
        throw new ArgumentOutOfRangeException("inputViewDatas");
      }

      var targetOrganization = EntityService.QueryEntity<Organization>(session, inputViewDatas.FirstOrDefault().EntityId);
      var resourcesCanBeMoved = true;
      if (targetOrganization != userToMove.ParentOrganization)
      {
        resourcesCanBeMoved = this.GetInvalidResourcePoolUsers(targetOrganization, userToMove.ResourcePoolUsers).Count() == 0;
      }

      return new ResultViewData { BooleanResult = resourcesCanBeMoved };
    }

    /// <summary>
    /// Lazily yields each pool membership whose pool's organization is neither the target nor one
    /// of its ancestors.
    /// </summary>
    private IEnumerable<ResourcePoolUser> GetInvalidResourcePoolUsers(Organization targetOrganization, IEnumerable<ResourcePoolUser> resourcePoolUsers)
    {
      foreach (var resourcePoolUser in resourcePoolUsers)
      {
        if (IsParentOrganization(resourcePoolUser.ResourcePool.ParentOrganization, targetOrganization) == false)
        {
          yield return resourcePoolUser;
        }
      }
    }

    /// <summary>
    /// Walks from the child up through ParentOrganization until null. Example: for C under B under
    /// A, passing A with child C returns true. An organization counts as its own parent, and a null
    /// child returns false.
    /// </summary>
    private bool IsParentOrganization(Organization parentOrganization, Organization childOrganization)
    {
      for (var org = childOrganization; org != null; org = org.ParentOrganization)
      {
        if (org == parentOrganization)
        {
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Deletes selected <see cref="ProjectUser"/>s in "Project Users"-tab
    /// </summary>
    /// <param name="session">Current working session</param>
    /// <param name="contextEntity">Context entity</param>
    /// <param name="inputViewDatas">Input view datas</param>
    /// <param name="filter">No Filter</param>
    /// <returns>Result view data with an empty warning message</returns>
    public ViewData DeleteProjectUsers(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
    {
      if (session == null)
      {
        // The session is checked explicitly because it is needed to resolve the caller and every
        // entity.
        throw new ArgumentNullException("session");
      }

      var databaseUser = session.GetDatabaseUser();
      var warningMessages = string.Empty;
      foreach (var inViewData in inputViewDatas)
      {
        if (inViewData.EntityId == null)
        {
            // Entries without an entity id are skipped silently.
            continue;
        }

        var projectUser = EntityService.QueryEntity<ProjectUser>(session, inViewData.EntityId);
        if (projectUser == null)
        {
            // Project users that no longer exist are skipped without error.
            continue;
        }

        var project = projectUser.Project;
        if (project == null || project.IsDeleted)
        {
          // A missing or deleted project is reported as a concurrent deletion rather than as a
          // rights failure.
          throw new MultiUserException(MultiUserExceptionKind.EntityDeleted);
        }

        if (databaseUser.CanEditProjectUsers(project) == false)
        {
          throw new Exception(string.Format("_MESSAGE_|CoreComponent_Exceptions_UserHasInsufficientRightsForOperation|{0}", databaseUser.Login));
        }

        // remove all deleted users from groups
        foreach (var memberOfGroup in projectUser.MemberOfGroup)
        {
          // Group memberships are removed before the project user itself.
          memberOfGroup.Remove();
        }

        // The database user is read before Remove so the user board can still be refreshed after
        // the project user is gone.
        var newRefernceUser = projectUser.User.DatabaseUser;
        projectUser.Remove();

        DatabaseUserService.RefreshUserBoard(session, newRefernceUser);
      }

      // return warning message
      var result = new ResultViewData
      {
        StringResult = warningMessages
      };

      // The result always carries the warning string, which starts empty and is not changed in the
      // loop.
      return result;
    }

    /// <summary>
    /// Creates view data for <see cref="ExistingOrganizationUsersViewData"/>
    /// </summary>
    /// <param name="session">Current working session</param>
    /// <param name="contextEntity">Context entity</param>
    /// <param name="inputViewDatas">Input view datas</param>
    /// <param name="filter">No Filter</param>
    /// <returns>View data instance of <see cref="ExistingOrganizationUsersViewData"/></returns>
    public ViewData GetExistingOrganizationUsers(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
    {
      // The view data is built without a context entity and with 0 as the third argument.
      return ViewDataServiceFactory.QueryViewData<ExistingOrganizationUsersViewData>(session, null, 0);
    }

    /// <summary>
    /// Assigns a user to the specified projects.
    /// </summary>
    /// <param name="session">Current working session</param>
    /// <param name="contextEntity">The <see cref="User"/>.</param>
    /// <param name="inputViewDatas">The selected projects.</param>
    /// <param name="filter">Filters (Not used)</param>
    /// <returns>A null viewdata</returns>
    public ViewData AssignUserToProjects(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
    {
      User user = contextEntity as User;
      if (user == null)
      {
        throw new ArgumentException("contextEntity must be User");
      }

      if (inputViewDatas == null)
      {
        throw new ArgumentNullException("inputViewDatas");
      }

      if (!inputViewDatas.Any())
      {
        throw new ArgumentOutOfRangeException("inputViewDatas");
      }

      // Select is lazy, so each project is queried inside the loop. Projects before one that fails
      // the admin check already get their project user before the exception is thrown.
      IEnumerable<Project> projects = inputViewDatas.Select(proj => EntityService.QueryEntity<Project>(session, proj.EntityId));

      var databaseUser = session.GetDatabaseUser();
      foreach (Project project in projects)
      {
        if (!databaseUser.IsAdminInContext(project))
        {
          throw new Exception(string.Format("_MESSAGE_|CoreComponent_Exceptions_UserHasInsufficientRightsForOperation|{0}", databaseUser.Login));
        }

        // A project user is created only when the project has none for this user, so repeated
        // assignment is harmless.
        if (project.ProjectUsers.All(projUser => projUser.User != user))
        {
          // The new project user's admin flag is taken from the user's IsAdministrator value.
          CreateProjectUser(session, project, user, user.IsAdministrator);
        }
      }

      return null;
    }
  }
}
