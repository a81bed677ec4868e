using System;
using System.Collections.Generic;
using System.DirectoryServices.ActiveDirectory;
using System.Linq;
using log4net;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.ActiveDirectoryImport;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.AccessScope;
using Ixtevo.RiaFramework.RiaServices.ContextServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Criterion = NHibernate.Criterion;
using Ixtevo.RiaFramework.RiaServicesNHibernate;


namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageServices
{
  /// <summary>
  /// Provides operations working with users.
  /// </summary>
  public partial class UserService : IModelService
  {
    /// <summary>
    /// Drops all selected project users in the group for copying the assignments.
    /// </summary>
    /// <param name="session">The current session.</param>
    /// <param name="contextEntity">The context, the dropping has been performed in, usually the target group.</param>
    /// <param name="inputViewDatas">The view data(s) selected for the dropping.</param>
    /// <param name="filter">The filter for users to be included into the view data.</param>
    /// <returns>null</returns>
    public ViewData DropMembersOnGroupForCopy(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
    {
      // Only the first view data is read; the dialog data carries the target group as its first
      // project group and the dropped members inside that group.
      var groupMemberAvailabilitiesDialogData = inputViewDatas.First() as ProjectGroupMemberAvailabilitiesDialogData;
      if (groupMemberAvailabilitiesDialogData == null)
      {
        throw new ArgumentException(String.Format("inputViewData must be of type '{0}'", typeof(ProjectGroupMemberAvailabilitiesDialogData).Name), "inputViewDatas");
      }
      // The target group comes from the dialog data, not from contextEntity, although the
      // exception below names contextEntity.
      var targetGroup = EntityService.QueryEntity<ProjectGroup>(session, groupMemberAvailabilitiesDialogData.ProjectGroups.Items.First().EntityId);
      if (targetGroup == null)
      {
        throw new ArgumentException(String.Format("contextEntity must be of type '{0}'", typeof(ProjectGroup).Name), "contextEntity");
      }
      var currentDatabaseUser = session.GetDatabaseUser();
      // Only administrators in the target group's project may copy members into it.
      if (!currentDatabaseUser.IsAdminInContext(targetGroup.Project))
      {
        throw new Exception(String.Format("_MESSAGE_|CoreComponent_Exceptions_UserHasInsufficientRightsForOperation|{0}", currentDatabaseUser.Login));
      }

      // Dropped items are either project users or project groups; users are added first through
      // the normal add path with a fresh dialog data that holds just the target group and those
      // users.
      var projectUsersSelected = groupMemberAvailabilitiesDialogData.ProjectGroups.Items.First().ProjectGroupMembers.Items
          .Where(m => m.MemberProjectUser != null).ToList();
      if (projectUsersSelected.Any())
      {
        var groupMemberAvailabilitiesDialogToAddProjectUsers = new ProjectGroupMemberAvailabilitiesDialogData();
        groupMemberAvailabilitiesDialogToAddProjectUsers.ProjectGroups = new ViewDataCollection<ProjectGroupContextViewData>();
        groupMemberAvailabilitiesDialogToAddProjectUsers.ProjectGroups.Add(
          ViewDataServiceFactory.QueryViewData<ProjectGroupContextViewData>(session, targetGroup, 0));
        groupMemberAvailabilitiesDialogToAddProjectUsers.ProjectGroups.Items.Single()
          .ProjectGroupMembers = new ViewDataCollection<ProjectGroupMemberAvailabilityViewData>(projectUsersSelected);
        AddProjectUsersToGroup(session, session.GetProject(), groupMemberAvailabilitiesDialogToAddProjectUsers, filter);
      }

      var projectGroupsSelecteded = groupMemberAvailabilitiesDialogData.ProjectGroups.Items.First().ProjectGroupMembers.Items
          .Where(m => m.MemberProjectGroup != null).ToList();
      // When no groups were dropped, the work for users is already done and nothing else is
      // returned.
      if (!projectGroupsSelecteded.Any())
      {
        return null;
      }

      // Dropped groups that are not assignable to the target group, for example because of the
      // group hierarchy or its system groups, are silently skipped by comparing their ids as
      // strings.
      var assignableProjectGroups = GetAssignableProjectGroupsForGroup(session.GetProject(), targetGroup, GetAssignedSystemGroups(targetGroup));
      var assignableGroups = projectGroupsSelecteded
          .Where(m => assignableProjectGroups.Any(g => g.Id.ToString() == m.MemberProjectGroup.EntityId.Id))
          .Select(m => new AssignableGroupViewData { EntityId = m.MemberProjectGroup.EntityId, RelativeAvailability = m.RelativeAvailability });

      // The dropped relative availability is kept for each assigned group; an empty filter is
      // passed so that the caller's user filter does not restrict the assignment.
      AssignGroupsToGroup(session, targetGroup, assignableGroups, Enumerable.Empty<Filter>());
      return null;
    }

    /// <summary>
    /// Adds the current database user to the current project or the project that is provided as context.
    /// </summary>
    /// <param name="session">The current session.</param>
    /// <param name="contextEntity">The project used when the session has no current project.</param>
    /// <param name="inputViewDatas">The view data(s) selected for the operation.</param>
    /// <param name="filter">The filter for users to be included into the view data.</param>
    /// <returns>null</returns>
    public ViewData AddCurrentDatabaseUserToCurrentProject(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
    {
      var project = session.GetProjectOrDefault() ?? contextEntity as Project;

      if (project == null)
      {
        return null;
      }

      var databaseUser = session.GetDatabaseUserOrDefault();

      var user = session.GetUserOrDefault() ?? databaseUser.OrganizationUsers.FirstOrDefault();

      // Already a member, either through the session's project user or a project user of this
      // project that belongs to the same database user, so nothing is created and the caches stay
      // untouched.
      if ((session.GetProjectUserOrDefault() ?? project.ProjectUsers.FirstOrDefault(pu => pu.User.DatabaseUser == databaseUser)) != null)
      {
        return null;
      }

      // With no user from the session and no organization user, a new user is created under the
      // project's topmost organization and saved before the project user refers to it.
      if (user == null)
      {
        var globalOrganization = project.GetTopmostOrganization();
        string defaultRoot;
        DatabaseUserService.LoadDefaultUserSettings(session, out defaultRoot);
        user = new User { IsAdministrator = false, DefaultRootPath = defaultRoot, Name = string.Empty };
        user.StereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(User));
        user.DatabaseUser = databaseUser;
        user.ParentOrganization = globalOrganization;
        user.ExportImportRights = ExportImportRights.All;
        DatabaseUserService.SetDefaultCalendar(user);
        session.SaveOrUpdate(user);
      }

      CreateProjectUser(session, project, user, false);

      // The caches are refreshed after the new project user exists so that hierarchy and
      // stereotype access reflect the new membership within this request.
      RiaContextService.ElementHierarchyContextService.RefreshCache();
      AccessScope.ElementHierarchyAccessScope.RefreshCache();
      AccessScope.StereoTypeAccessScope.RefreshCache();

      return null;
    }

    /// <summary>
    /// Opens the browse dialog for FunctionalScopes to assign existing functional scopes to another (master) functional scope.
    /// The dialog lists the functional scopes below the context element that match the filter.
    /// </summary>
    /// <param name="session">The RiaSession.</param>
    /// <param name="contextEntity">The current context, usually the functional scope where the operation has been triggered.</param>
    /// <param name="inputViewDatas">Any viewdatas which've been selected prior to the operation, is null in this case.</param>
    /// <param name="filter">filters from UI.</param>
    /// <returns>View data representing browse dialog for search for assignable functional scopes.</returns>
    public ViewData BrowseAssignableFunctionalScopes(
      RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
    {
      var viewData = new AssignableFunctionalScopesDialogData();
      var contextElement = contextEntity != null
          ? contextEntity.CastToIElement().GetElementContext(session, session.GetContext())
          : session.GetContext();
      var assignableFunctionalScopes = this.QueryFunctionalScopes(session, contextElement, filter);
      viewData.FunctionalScopes = ViewDataServiceFactory.QueryViewDataCollection<AssignableFunctionalScopeViewData>(
        session, assignableFunctionalScopes, 0, filter);

      return viewData;
    }

    /// <summary>
    /// Queries all FunctionalScopes below the specified context element, restricted by filter.
    /// </summary>
    /// <param name="session">The RiaSession.</param>
    /// <param name="contextElement">The context element.</param>
    /// <param name="filter">The UI filters used as restriction.</param>
    /// <returns>The FunctionalScope search results.</returns>
    private IEnumerable<FunctionalScope> QueryFunctionalScopes(RiaSession session, IElement contextElement, IEnumerable<Filter> filter)
    {
      IList<FunctionalScope> elementsQueryResult = session.GetNHibernateSession()
                                                          .CreateCriteria<FunctionalScope>()
                                                          .Add(Criterion.Restrictions.Like(
                                                            "HierarchicalOwnerId", contextElement.HierarchicalOwnerId + "_%"))
                                                          .List<FunctionalScope>();

      return FilterService.GetItems(session, elementsQueryResult, "*", filter);
    }

    /// <summary>
    /// Queries the users in the Active Directory for the current Database and adds the Active Directory users
    /// to the project groups of the selected project or of all projects of the organization given as context.
    /// </summary>
    /// <param name="session">The current session.</param>
    /// <param name="contextEntity">The selected entity. This can either be a project or an organization</param>
    /// <param name="inputViewDatas">The selected project.</param>
    /// <param name="filter">The selected filters.</param>
    /// <returns>null</returns>
    public ViewData AddActiveDirectoryUsersToProjectGroup(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
    {
      // Both collections are filled by the domain user lookups across all projects; the first one
      // later decides which database users get disabled.
      var domainUsersSyncedWithDatabaseUser = new List<DomainUserInfo>();
      var databaseUserByEmail = new Dictionary<string, List<DomainUserInfo>>();

      // Without a discoverable domain controller in the forest's root domain nothing is queried or
      // changed, and no accounts are disabled.
      if (Forest.GetCurrentForest().RootDomain.FindAllDiscoverableDomainControllers().Count < 1)
      {
        return null;
      }
      // The database user list and its organization users are loaded once and shared by every
      // project, so users created for one project can be reused for the next.
      var databaseUsers = DatabaseUserService.GetDatabaseUsers(session, true);
      var organizationUsers = databaseUsers.SelectMany(u => u.OrganizationUsers).ToList();

      var projectGroupViewData = inputViewDatas.FirstOrDefault() as ProjectUsersViewData;
      Organization currentOrganization;
      var projects = this.GetOrgProjectsOrCurrentProject(session, contextEntity, projectGroupViewData, out currentOrganization);
      foreach (var project in projects)
      {
        if (project.ProjectGroups != null)
        {
          var projectGroupsWithMembersToAdd = new Dictionary<ProjectGroup, IEnumerable<ProjectUser>>();
          var foundDomainUsers = new List<DomainUserInfo>();
          var projectGroupsWithDomainUserToAdd = DomainUserService.GetDomainUsersAssignedToProjectGroups(project.ProjectGroups, domainUsersSyncedWithDatabaseUser, databaseUserByEmail);
          if (projectGroupsWithDomainUserToAdd != null && projectGroupsWithDomainUserToAdd.Keys.Any())
          {
            // Only the domain users of the current project are collected; an already present user
            // is not added twice.
            foundDomainUsers.AddRange(projectGroupsWithDomainUserToAdd.SelectMany(kvp => kvp.Value).Where(domainUser => !foundDomainUsers.Contains(domainUser)));
            var projectGroupsProjectUserToAdd =
              DomainUserService.ConvertDomainUsersToProjectUsers(
                CreateDatabaseOrganizationAndProjectUsers(session, currentOrganization, project, foundDomainUsers, databaseUsers, organizationUsers),
                projectGroupsWithDomainUserToAdd);
            // The dictionary is empty at this point, so every group from the conversion is copied.
            projectGroupsWithMembersToAdd = projectGroupsProjectUserToAdd
              .Where(kvp => !projectGroupsWithMembersToAdd.ContainsKey(kvp.Key))
              .ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
            var projectGroupMembersToAdd = CreateProjectGroupMembersByProjectUsersToAdd(projectGroupsWithMembersToAdd, projectGroupsWithDomainUserToAdd);
            foreach (var newMember in projectGroupMembersToAdd)
            {
              session.SaveOrUpdate(newMember);
              _logger.InfoFormat("Member {0} added to group {1}.", newMember.MemberProjectUser.User.DatabaseUser.FullName, newMember.ProjectGroup.Name);
            }
          }
        }
      }

      // Disabling runs once after all projects, only when at least one domain user was matched
      // with a database user.
      if (domainUsersSyncedWithDatabaseUser.Any())
      {
        DatabaseUserService.DisableDatabaseUsersWithDisabledDomainUsers(session, databaseUsers, domainUsersSyncedWithDatabaseUser);
      }
      return null;
    }

    /// <summary>
    /// A task configuration tied to a project yields just that project; one tied to an organization
    /// yields every project of that organization and of all its descendant organizations. Any other
    /// context requires the project view data to be non-null.
    /// </summary>
    private List<Project> GetOrgProjectsOrCurrentProject(RiaSession session, object contextEntity, ProjectUsersViewData projectViewData, out Organization currentOrganization)
    {
      var assignedProjects = new List<Project>();
      var projectGroups = contextEntity as ObjectifTaskConfiguration;
      currentOrganization = null;

      if (projectGroups != null)
      {
        if (projectGroups.Project != null)
        {
          assignedProjects.Add(projectGroups.Project);
        }
        else
        {
          currentOrganization = projectGroups.Organization;
        }
      }
      else
      {
        assignedProjects.Add(EntityService.QueryEntity<Project>(session, projectViewData.EntityId));
      }

      if (currentOrganization != null)
      {
        assignedProjects.AddRange(currentOrganization.Projects);
        GetChildOrganizationProjects(currentOrganization.ChildOrganizations, assignedProjects);
      }

      return assignedProjects;
    }

    /// <summary>
    /// Walks the organization tree depth first and appends projects in place; a project reachable
    /// through several paths would be listed again.
    /// </summary>
    private void GetChildOrganizationProjects(IList<Organization> childOrganizations, List<Project> projects)
    {
      foreach (var childOrganization in childOrganizations)
      {
        projects.AddRange(childOrganization.Projects);
        GetChildOrganizationProjects(childOrganization.ChildOrganizations, projects);
      }
    }
  }
}
