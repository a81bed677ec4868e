using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition
{
  /// <summary>
  /// Service providing workspace functionality - switching active workspace.
  /// </summary>
  public interface IWorkspaceService
  {
    /// <summary>
    /// Activate workspace - setting correct workspace menu and active workspace.
    /// </summary>
    void InitWorkspaceMenu();

    /// <summary>
    /// Getter for the current active <see cref="ViewModel">workspace ViewModel</see>.
    /// </summary>
    /// <returns>Instance of active <see cref="ViewModel"/>.</returns>
    ViewModel GetActiveContext();

    /// <summary>
    /// Getter for the current active <see cref="ViewModel">workspace ViewModel</see> id.
    /// </summary>
    /// <returns>Id of active <see cref="ViewModel"/>.</returns>
    long GetActiveContextId();

    /// <summary>
    /// Getter for the current active <see cref="ViewModel">workspace ViewModel</see> name.
    /// </summary>
    /// <returns>Name of active <see cref="ViewModel"/>.</returns>
    string GetActiveContextName();

    /// <summary>
    /// Getter for the current active <see cref="ViewModel">organization ViewModel</see>.
    /// </summary>
    /// <returns>Instance of active <see cref="ViewModel"/>.</returns>
    ViewModel GetActiveOrganization();

    /// <summary>
    /// Getter for the <see cref="ViewModel">organization ViewModel</see> that matches the entity id that is specified.
    /// </summary>
    /// <returns>Instance of <see cref="ViewModel"/> if the <paramref name="entityId"/> represents an activated Organization; null otherwise</returns>
    ViewModel GetActiveOrganizationById(EntityId entityId);

    /// <summary>
    /// Getter for the current active <see cref="ViewModel">project ViewModel</see>.
    /// </summary>
    /// <returns>Instance of active <see cref="ViewModel"/>.</returns>
    ViewModel GetActiveProject();

    /// <summary>
    /// Project user view model of the current user in the active project.
    /// </summary>
    ViewModel GetActiveProjectUser();

    /// <summary>
    /// Getter for the <see cref="ViewModel">project ViewModel</see> that matches the entity id that is specified.
    /// </summary>
    /// <returns>Instance of <see cref="ViewModel"/> if the <paramref name="entityId"/> represents an activated Project; null otherwise</returns>
    ViewModel GetActiveProjectById(EntityId entityId);

    /// <summary>
    /// Service function to determine the available state machines for the active workspace context
    /// </summary>
    /// <returns>enumerable of available state machines</returns>
    IEnumerable<ViewModel> GetAvailableStateMachinesForActiveContext();

    /// <summary>
    /// Indicates if the specified <see cref="EntityId">entity</see> is the active organization.
    /// </summary>
    /// <param name="entityId"></param>
    /// <returns>Returns <see langword="true"> if the active organization has the specified id.</returns>
    bool IsActiveOrganization(EntityId entityId);

    /// <summary>
    /// Indicates if the specified <see cref="EntityId">entity</see> is the active project.
    /// </summary>
    /// <param name="entityId"></param>
    /// <returns>Returns <see langword="true"> if the active project has the specified id.</returns>
    bool IsActiveProject(EntityId entityId);

    /// <summary>
    /// Indicates if the specified <see cref="EntityId">entity</see> is the active context (organization, project, ...).
    /// </summary>
    /// <param name="entityId"></param>
    /// <returns>Returns <see langword="true"> if the active context has the specified id.</returns>
    bool IsInActiveContext(EntityId entityId);

    /// <summary>
    /// Updates the pending delete state for an organization
    /// </summary>
    /// <param name="currentOrganizationId"></param>
    /// <param name="isDeletePending"></param>
    void UpdatePendingDeleteStateForOrganization(EntityId currentOrganizationId, bool isDeletePending);

    /// <summary>
    /// Updates the pending delete state for an project
    /// </summary>
    /// <param name="currentProjectId"></param>
    /// <param name="isDeletePending"></param>
    void UpdatePendingDeleteStateForProject(EntityId currentProjectId, bool isDeletePending);

    /// <summary>
    /// Clears all cached active workspace contexts, for a new session.
    /// </summary>
    void ClearActiveContexts();

    /// <summary>
    /// Notifies all open panes about a potential active user change
    /// </summary>
    void RefreshActiveUser();

    /// <summary>
    /// Refreshes the whole workspace
    /// </summary>
    void RefreshWorkspace();

    /// <summary>
    /// Refreshes the backstage menu
    /// </summary>
    void RefreshBackstageMenu();

    /// <summary>
    /// Refreshes the backstage menu, optionally without refreshing the context view model for the active context
    /// </summary>
    void RefreshBackstageMenu(bool refreshContextViewModel);

    /// <summary>
    /// Tries to activiate and open a new context
    /// </summary>
    /// <param name="elementId">The element ID of the new context</param>
    /// <param name="contextViewModel">The View Model the activation should take place for</param>
    /// <param name="errorMessage">A possible occuring error message</param>
    /// <returns></returns>
    bool TryOpenContextWorkspace(EntityId elementId, out ViewModel contextViewModel, out string errorMessage);

    /// <summary>
    /// Tries to activiate and open a new context
    /// </summary>
    /// <param name="contextKind">The kind of context</param>
    /// <param name="contextId">The element ID of the new context</param>
    /// <param name="contextViewModel">The View Model the activation should take place for</param>
    /// <param name="errorMessage">A possible occuring error message</param>
    /// <returns></returns>
    bool TryOpenContextWorkspace(ContextKind contextKind, long contextId, out ViewModel contextViewModel, out string errorMessage);

    /// <summary>
    /// Opens the workspace of the project with the given id; returns whether it was opened.
    /// </summary>
    bool OpenProjectWorkspace(EntityId projectEntityId);

    /// <summary>
    /// Opens the workspace for an already loaded project view model; returns whether it was opened.
    /// </summary>
    bool OpenProjectWorkspace(ViewModel projectViewModel);

    /// <summary>
    /// Opens the workspace of the organization with the given id; returns whether it was opened.
    /// </summary>
    bool OpenOrganizationWorkspace(EntityId organizationEntityId);

    /// <summary>
    /// Opens the workspace for an already loaded organization view model; returns whether it was
    /// opened.
    /// </summary>
    bool OpenOrganizationWorkspace(ViewModel viewModel);

    /// <summary>
    /// Updates the active profile
    /// </summary>
    void UpdateActiveProfile();

    /// <summary>
    /// Changes the profile from input profile id
    /// </summary>
    void ChangeProfile(EntityId profileId);

    /// <summary>
    /// Closes the active workspace.
    /// </summary>
    void CloseWorkspace();

    /// <summary>
    /// Closes the current workspace even if contextViewModel is not yet active
    /// </summary>
    /// <param name="contextViewModel">the workspace view model that shall be closed</param>
    void CloseCurrentWorkspace(ViewModel contextViewModel);

    /// <summary>
    /// Closes the workspace with its project menu and relevant pane. Workspace, project menu and navigation pane only are relevant for closing.
    /// </summary>
    /// <param name="contextViewModel">the workspace we need to close</param>
    void CloseDeleteProjectWorkspace(ViewModel contextViewModel);

    /// <summary>
    /// Shows the navigation bar in organization workspace
    /// </summary>
    void ShowOrganizationNavigationBar();
      
    /// <summary>
    /// Refreshes the workspace layout settings
    /// </summary>
    void RefreshWorkspaceLayoutSettings();

    /// <summary>
    /// Updates the session info information in the lower right corner.
    /// </summary>
    void UpdateSessionInfo();

    /// <summary>
    /// Check if current context and user is admin.
    /// </summary>
    /// <returns></returns>
    bool CurrentUserIsAdminInContext();

    /// <summary>
    /// Check if current context is Portfolio
    /// </summary>
    /// <returns></returns>
    bool CurrentContextIsPortfolio();

    /// <summary>
    /// Check if current context is Program
    /// </summary>
    /// <returns></returns>
    bool CurrentContextIsProgram();

    /// <summary>
    /// Check if current context is Template project
    /// </summary>
    /// <returns></returns>
    bool CurrentContextIsTemplate();

    /// <summary>
    /// Check if user is project admin, and sytem is not locked.
    /// </summary>
    /// <returns></returns>
    bool CurrentUserIsProjectAdminInContext();

    /// <summary>
    /// Try to get projectKind (Project or Template) of active context
    /// </summary>
    /// <returns>true, if is working; otherwise false</returns>
    bool TryGetProjectKindOfActiveContext(out ProjectKind projectKind);

    /// <summary>
    /// Returns database user's export import rights
    /// </summary>
    ExportImportRights? GetActiveDatabaseUserExportImportRights();

    /// <summary>
    /// Returns active user's export import rights
    /// </summary>
    ExportImportRights? GetActiveUserExportImportRights();

    /// <summary>
    /// Returns active projet user's export import rights
    /// </summary>
    ExportImportRights? GetActiveProjectUserExportImportRights();

    /// <summary>
    /// Recreate stereo type cache and fires a messages to every pane
    /// </summary>
    /// <param name="executeAsync">True if cache shoud be refreshed asynchronous</param>
    void RefreshStereoTypeCache(bool executeAsync);
  }
}
