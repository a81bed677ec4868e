/*
 * Moves projects or child organizations under a target organization and serves the organization
 * browser view data, with ExecuteCommand routing each operation id to one handler. Both move
 * handlers first check every selected item: rights in the old and new parent, name clashes and,
 * for organizations, cycles. Only then do they reassign parents and save, so a rejected item stops
 * the batch before any entity is changed. After an organization move, the resource pool
 * memberships of every user in the moved subtrees are rechecked against the new ancestry, and both
 * moves end by refreshing the hierarchy caches.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.CoreComponent.CoreServices.AccessScope;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.AccessScope;
using Ixtevo.RiaFramework.RiaServices.ContextServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserServices
{
  public class OrganizationBrowerService : IModelService
  {
    public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity,
      IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
    {
      ViewData result = null;

      // Ids are matched with case-sensitive string equality; an id not listed here throws instead
      // of returning null.
      if (operationId == "MoveProjectToOrganization")
      {
        result = MoveProjectToOrganization(session, contextEntity, inputViewDatas, filter);
      }
      else if (operationId == "MoveOrganizationToOrganization")
      {
        result = MoveOrganizationToOrganization(session, contextEntity, inputViewDatas, filter);
      }
      else if (operationId == "QueryOrganizationBrowserViewData")
      {
        result = QueryOrganizationBrowserViewData(session, contextEntity, inputViewDatas, filter);
      }
      else
        throw new Exception(string.Format("Unknown operation id: {0}", operationId));

      return result;
    }

    public ViewData MoveProjectToOrganization(RiaSession session, object contextEntity,
      IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
    {
      // The target comes from contextEntity and the items to move come from inputViewDatas; an
      // empty selection is rejected rather than treated as a no-op.
      Organization targetOrganization = contextEntity as Organization;
      if (targetOrganization == null)
      {
        throw new ArgumentException("contextEntity must be Organization");
      }
      if (inputViewDatas.Count() == 0)
      {
        throw new ArgumentOutOfRangeException("inputViewDatas");
      }
      DatabaseUser user = session.GetDatabaseUser();
      // Admin rights in the target are checked once and reused for every project in the loop.
      bool isAdminInTarget = user.IsAdminInContext(targetOrganization);
      List<Project> projects = new List<Project>();
      foreach (ViewData inputViewData in inputViewDatas)
      {
        Project curProject = EntityService.QueryEntity<Project>(session, inputViewData.EntityId);
        // Missing projects and projects already under the target are skipped, so they neither fail
        // the batch nor get saved again.
        if (curProject == null || curProject.ParentOrganization == targetOrganization)
          continue;
        // A move needs admin rights in both the project's current organization and the target;
        // failing either throws a message-key string carrying the login and both organization
        // names.
        if (!user.IsAdminInContext(curProject.ParentOrganization) || !isAdminInTarget)
        {
          throw new InvalidOperationException(string.Format(
            "_MESSAGE_|OrganizationBrowserComponent_Exceptions_UserHasInsufficientRightsToMoveProject|{0}|{1}|{2}",
            user.Login, curProject.ParentOrganization.Name, targetOrganization.Name));
        }
        // Names are compared by exact string equality, and only against projects already in the
        // target.
        if (targetOrganization.Projects.Any(cur => cur.Name == curProject.Name))
        {
          throw new InvalidOperationException(string.Format(
            "_MESSAGE_|CreateSystemService_Exceptions_ProjectNameAlreadyExists|{0}|{1}",
            curProject.Name, targetOrganization.Name));
        }
        projects.Add(curProject);
      }
      // Parents change only after every selected project has passed the checks above.
      foreach (Project project in projects)
      {
        project.ParentOrganization = targetOrganization;
        session.SaveOrUpdate(project);
      }
      RefreshCacheAfterMove(session, targetOrganization);
      return null;
    }

    public ViewData MoveOrganizationToOrganization(RiaSession session, object contextEntity,
      IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
    {
      Organization targetOrganization = contextEntity as Organization;
      if (targetOrganization == null)
      {
        throw new ArgumentException("contextEntity must be Organization");
      }
      if (inputViewDatas.Count() == 0)
      {
        throw new ArgumentOutOfRangeException("inputViewDatas");
      }
      DatabaseUser user = session.GetDatabaseUser();
      bool isAdminInTarget = user.IsAdminInContext(targetOrganization);
      List<Organization> organizations = new List<Organization>();
      foreach (ViewData inputViewData in inputViewDatas)
      {
        Organization curOrg = EntityService.QueryEntity<Organization>(session, inputViewData.EntityId);
        // Organizations with no parent are skipped, so a root organization is never moved by this
        // command.
        if (curOrg == null || curOrg.ParentOrganization == targetOrganization ||
            curOrg.ParentOrganization == null)
          continue;
        // An organization cannot be placed under itself or one of its own descendants.
        if (IsParentOrganization(curOrg, targetOrganization))
        {
          throw new InvalidOperationException(string.Format(
            "Organization {0} cannot be moved under itself or its descendant {1}",
            curOrg.Name, targetOrganization.Name));
        }
        if (!user.IsAdminInContext(curOrg.ParentOrganization) || !isAdminInTarget)
        {
          throw new InvalidOperationException(string.Format(
            "_MESSAGE_|OrganizationBrowserComponent_Exceptions_UserHasInsufficientRightsToMoveOrganization|{0}|{1}|{2}",
            user.Login, curOrg.ParentOrganization.Name, targetOrganization.Name));
        }
        if (targetOrganization.ChildOrganizations.Any(cur => cur.Name == curOrg.Name))
        {
          throw new InvalidOperationException(string.Format(
            "_MESSAGE_|CreateOrganizationService_Exceptions_OrganizationNameAlreadyExists|{0}|{1}",
            curOrg.Name, targetOrganization.Name));
        }
        organizations.Add(curOrg);
      }

      foreach (Organization organization in organizations)
      {
        organization.ParentOrganization = targetOrganization;
        session.SaveOrUpdate(organization);
      }

      // Resource pools are rechecked after the parents change, because that check walks the new
      // ancestor chain.
      VerifyResourcePoolUsers(organizations);
      RefreshCacheAfterMove(session, targetOrganization);
      return null;
    }

    private void VerifyResourcePoolUsers(IEnumerable<Organization> organizations)
    {
      // processedUsers keeps a user who turns up in more than one moved subtree from being checked
      // twice.
      List<User> processedUsers = new List<User>();
      foreach (var organization in organizations)
      {
        foreach (User user in GetHierarchyUsers(organization))
        {
          if (processedUsers.Contains(user))
            continue;
          RemoveInvalidResourcePoolUsers(user);
          processedUsers.Add(user);
        }
      }
    }

    private void RemoveInvalidResourcePoolUsers(User user)
    {
      if (user == null)
        return;
      // A membership is kept only if its pool's organization is the user's organization or one of
      // its ancestors; a pool with no organization fails this test, and Remove is called on it.
      foreach (ResourcePoolUser rpu in user.ResourcePoolUsers)
      {
        if (!IsParentOrganization(rpu.ResourcePool.ParentOrganization, user.ParentOrganization))
          rpu.Remove(); 
      }
    }

    /// <summary>
    /// Returns the organization's own users followed, recursively and depth first, by those of
    /// every descendant, as one flat list; null yields an empty sequence.
    /// </summary>
    private IEnumerable<User> GetHierarchyUsers(Organization organization)
    {
      if (organization == null)
        return Enumerable.Empty<User>();
      var users = new List<User>();
      users.AddRange(organization.Users);
      foreach (var childOrganization in organization.ChildOrganizations)
      {
        users.AddRange(GetHierarchyUsers(childOrganization));
      }
      return users;
    }

    /// <summary>
    /// Walks upward from childOrganization and reports whether parentOrganization is met, with the
    /// child itself included. With A above B above C, (A, C) visits C, then B, then A and returns
    /// true, while (C, A) visits A, reaches null and returns false.
    /// </summary>
    private bool IsParentOrganization(Organization parentOrganization, Organization childOrganization)
    {
      for (Organization org = childOrganization; org != null; org = org.ParentOrganization)
      {
        if (org == parentOrganization)
          return true;
      }
      return false;
    }

    public ViewData QueryOrganizationBrowserViewData(RiaSession session, object contextEntity,
      IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
    {
      // The selection is not used; the browser data is queried for the context entity with the
      // filter and the fixed argument 1.
      return ViewDataServiceFactory.QueryViewData<OrganizationBrowserViewData>(session, contextEntity, 1, filter);
    }

    private static void RefreshCacheAfterMove(RiaSession session, Organization targetOrganization)
    {
      // If the session holds no "RefreshElementHierarchyAccessScope" data, the whole access cache
      // is refreshed at once. Once that data exists (checked again after the refresh), it is
      // pointed at the target organization with CreateForContextAndHierarchy set.
      if (AccessScope.ElementHierarchyAccessScope != null)
      {
        HierarchyAccessCacheContext context;
        if (!session.TryGetExtendedSessionData("RefreshElementHierarchyAccessScope", out context))
        {
          AccessScope.ElementHierarchyAccessScope.RefreshCache();
        }
        // If the data is still absent the method returns here, so the context-service refresh
        // below is not reached.
        if (!session.TryGetExtendedSessionData("RefreshElementHierarchyAccessScope", out context))
          return;

        context.CacheContext = targetOrganization;
        context.CreateForContextAndHierarchy = true;
      }
      if (RiaContextService.ElementHierarchyContextService != null)
      {
        RiaContextService.ElementHierarchyContextService.RefreshCache();
      }
    }

  }
}
