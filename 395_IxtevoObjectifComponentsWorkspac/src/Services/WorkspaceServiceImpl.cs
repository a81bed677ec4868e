/*
 * Tracks which project or organization is the active context, opens and closes their workspaces,
 * and keeps the server session and the backstage menu in step with that choice. All state is
 * shared through static services: the workspace menu, which holds the active project or
 * organization and the open lists; the application, which holds workspaces and the active profile;
 * and the session info, which is resent by ReAuthenticate after each change. Opening a context
 * runs a fixed sequence: check permission, save and close the current panes, set the active
 * context, update the session, pick a profile, create or reuse a workspace, then load a layout or
 * default panes. Getters return null or empty values when there is no menu or the workspace is
 * hidden.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.NetworkInformation;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Extensions;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Helpers;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Services
{

	/// <summary>
	/// Stateless apart from the shared application services; every method reads or writes
	/// ApplicationService, ViewModelService and the pane services, so calls from different places
	/// see the same active context.
	/// </summary>
	public class WorkspaceServiceImpl : IWorkspaceService
	{


		

		/// <summary>
		/// Replaces any existing menu with a fresh one, so a later call drops the active project,
		/// organization and open lists held by the old menu.
		/// </summary>
		public void InitWorkspaceMenu()
		{
			WorkspaceMenuViewModel workspaceMenuViewModel = new WorkspaceMenuViewModel();
			workspaceMenuViewModel.InitNew();

			ApplicationService.WorkspaceMenu = workspaceMenuViewModel;
			UpdateSessionInfo();
		}

		/// <summary>
		/// A project takes precedence over an organization; returns null when neither is active or
		/// the workspace is hidden, because both getters below return null in that case.
		/// </summary>
		public ViewModel GetActiveContext()
		{
			ViewModel activeProject = GetActiveProject();

			if (activeProject != null)
			{
				return activeProject;
			}

			ViewModel organization = GetActiveOrganization();

			if (organization != null)
			{
				return organization;
			}

			return null;
		}

		/// <summary>
		/// The entity id string is parsed as a number, e.g. Id "42" gives 42; a non-numeric id
		/// makes long.Parse throw. Zero stands for "no active context" and is tested for in
		/// IsInActiveContext.
		/// </summary>
		public long GetActiveContextId()
		{
			ViewModel activeProject = GetActiveProject();

			if (activeProject != null)
			{
				return long.Parse(activeProject.EntityId.Id);
			}

			ViewModel organization = GetActiveOrganization();

			if (organization != null)
			{
				return long.Parse(organization.EntityId.Id);
			}

			return 0;
		}

		/// <summary>
		/// Returns an empty string rather than null when there is no active context, so callers can
		/// show the result directly.
		/// </summary>
		public string GetActiveContextName()
		{
			ProjectViewModel projectViewModel = GetActiveProject() as ProjectViewModel;

			if (projectViewModel != null)
			{
				return projectViewModel.Name;
			}

			WorkspaceOrganizationViewModel organizationViewModel = GetActiveOrganization() as WorkspaceOrganizationViewModel;

			if (organizationViewModel != null)
			{
				return organizationViewModel.Name;
			}

			return string.Empty;
		}

		/// <summary>
		/// Only a definite mismatch gives false. Example: active context 5 and entity context 7
		/// gives false; entity context 0, a null entity, or no active context (0) all give true, so
		/// entities not bound to a context count as visible everywhere.
		/// </summary>
		public bool IsInActiveContext(EntityId entityId)
		{
			long activeContextId = GetActiveContextId();

			if (activeContextId != 0 &&
				entityId != null &&
				entityId.ContextId != 0 &&
				entityId.ContextId != activeContextId)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Hiding the workspace makes the organization count as inactive here even though the menu
		/// still holds it; TryOpenContextWorkspace depends on this and sets WorkspaceIsVisible
		/// before opening.
		/// </summary>
		public ViewModel GetActiveOrganization()
		{
			if (ApplicationService.WorkspaceMenu == null)
			{
				return null;
			}

			if (!ApplicationService.WorkspaceIsVisible)
			{
				return null;
			}

			return ApplicationService.WorkspaceMenu.ToWorkspaceMenuViewModel().ActiveOrganization;
		}

		/// <summary>
		/// Typed helper; the cast gives null for any other kind of view model.
		/// </summary>
		private WorkspaceOrganizationViewModel GetActiveOrganizationViewModel()
		{
			return GetActiveOrganization() as WorkspaceOrganizationViewModel;
		}

		/// <summary>
		/// Searches all open organizations, not only the active one, and ignores the visibility
		/// flag that GetActiveOrganization checks. Versions are ignored, so an older copy of the id
		/// still matches.
		/// </summary>
		public ViewModel GetActiveOrganizationById(EntityId entityId)
		{
			if (ApplicationService.WorkspaceMenu == null)
			{
				return null;
			}

			return ApplicationService.WorkspaceMenu.ToWorkspaceMenuViewModel().ActiveOrganizations.FirstOrDefault(o => o.EntityId.EqualsIgnoreVersion(entityId));
		}

		/// <summary>
		/// Same visibility rule as GetActiveOrganization: a hidden workspace reports no active
		/// project.
		/// </summary>
		public ViewModel GetActiveProject()
		{
			if (ApplicationService.WorkspaceMenu == null)
			{
				return null;
			}

			if (!ApplicationService.WorkspaceIsVisible)
			{
				return null;
			}

			return ApplicationService.WorkspaceMenu.ToWorkspaceMenuViewModel().ActiveProject;
		}

		private ProjectViewModel GetActiveProjectViewModel()
		{
			return GetActiveProject() as ProjectViewModel;
		}

		/// <summary>
		/// Null when no project is active or the project has no current project user.
		/// </summary>
		public ViewModel GetActiveProjectUser()
		{
			return GetActiveProjectViewModel()?.CurrentProjectUser;
		}

		/// <summary>
		/// Matches against every open project, ignoring version and workspace visibility.
		/// </summary>
		public ViewModel GetActiveProjectById(EntityId entityId)
		{
			if (ApplicationService.WorkspaceMenu == null)
			{
				return null;
			}

			return ApplicationService.WorkspaceMenu.ToWorkspaceMenuViewModel().ActiveProjects.FirstOrDefault(p => p.EntityId.EqualsIgnoreVersion(entityId));
		}

		/// <summary>
		/// Returns null only when the menu is missing; with a menu but no active context it returns
		/// an empty list, so callers can tell the two cases apart.
		/// </summary>
		public IEnumerable<ViewModel> GetAvailableStateMachinesForActiveContext()
		{
			if (ApplicationService.WorkspaceMenu == null)
			{
				return null;
			}

			ProjectViewModel activeProject = GetActiveProjectViewModel();

			if (activeProject != null)
			{
				return activeProject.AvailableStateMachines;
			}

			WorkspaceOrganizationViewModel activeOrganizationViewModel = GetActiveOrganizationViewModel();

			if (activeOrganizationViewModel != null)
			{
				return activeOrganizationViewModel.AvailableStateMachines;
			}

			return new List<AvailableStateMachineViewModel>();
		}

		/// <summary>
		/// Marks the matching open organization and every open organization whose hierarchical
		/// owner id starts with its value. Since a string starts with itself, the first match is
		/// included again in the loop, which has the same effect.
		/// </summary>
		public void UpdatePendingDeleteStateForOrganization(EntityId currentOrganizationId, bool isDeletePending)
		{
			if (ApplicationService.WorkspaceMenu == null)
			{
				return;
			}

			WorkspaceMenuViewModel workspaceMenuViewModel = ApplicationService.WorkspaceMenu.ToWorkspaceMenuViewModel();

			if (!workspaceMenuViewModel.ActiveOrganizations.Any())
			{
				return;
			}

			WorkspaceOrganizationViewModel activeOrganization = workspaceMenuViewModel.ActiveOrganizations.FirstOrDefault(org => org.EntityId.EqualsIgnoreVersion(currentOrganizationId));

			if (activeOrganization != null)
			{
				activeOrganization.IsDeletePending = isDeletePending;

				foreach (WorkspaceOrganizationViewModel organization in workspaceMenuViewModel.ActiveOrganizations.Where(o => o.HierarchicalOwnerId.StartsWith(activeOrganization.HierarchicalOwnerId)))
				{
					organization.IsDeletePending = isDeletePending;
				}
			}
		}

		/// <summary>
		/// Dereferences the menu without a null check, so it must only be called once the workspace
		/// menu exists.
		/// </summary>
		public void UpdatePendingDeleteStateForProject(EntityId currentProjectId, bool isDeletePending)
		{
			WorkspaceMenuViewModel workspaceMenuViewModel = ApplicationService.WorkspaceMenu.ToWorkspaceMenuViewModel();

			if (!workspaceMenuViewModel.ActiveProjects.Any())
			{
				return;
			}

			ProjectViewModel activeProject = workspaceMenuViewModel.ActiveProjects.FirstOrDefault(proj => proj.EntityId.EqualsIgnoreVersion(currentProjectId));

			if (activeProject != null)
			{
				activeProject.IsDeletePending = isDeletePending;
			}
		}

		/// <summary>
		/// Only clears the selection fields; open projects, organizations and workspaces stay in
		/// the menu and application. The active profile is cleared even if the menu is not a
		/// WorkspaceMenuViewModel.
		/// </summary>
		public void ClearActiveContexts()
		{
			if (ApplicationService.WorkspaceMenu == null)
			{
				return;
			}

			WorkspaceMenuViewModel workspaceMenuViewModel = ApplicationService.WorkspaceMenu as WorkspaceMenuViewModel;

			if (workspaceMenuViewModel != null)
			{
				workspaceMenuViewModel.ActiveOrganization = null;
				workspaceMenuViewModel.ActiveProject = null;
				workspaceMenuViewModel.ActiveWorkspaceView = null;
			}

			ApplicationService.ActiveProfile = null;
		}

		/// <summary>
		/// Reads the menu directly rather than through GetActiveOrganization, so the result does
		/// not depend on workspace visibility.
		/// </summary>
		public bool IsActiveOrganization(EntityId entityId)
		{
			if (ApplicationService.WorkspaceMenu == null)
			{
				return false;
			}

			WorkspaceMenuViewModel workspaceMenuViewModel = ApplicationService.WorkspaceMenu.ToWorkspaceMenuViewModel();

			return workspaceMenuViewModel != null && workspaceMenuViewModel.ActiveOrganization != null && workspaceMenuViewModel.ActiveOrganization.EntityId != null && workspaceMenuViewModel.ActiveOrganization.EntityId.EqualsIgnoreVersion(entityId);
		}

		/// <summary>
		/// Like IsActiveOrganization, checks the menu's ActiveProject regardless of visibility;
		/// InternalOpenProjectWorkspace uses this to detect a project that is already open.
		/// </summary>
		public bool IsActiveProject(EntityId entityId)
		{
			if (ApplicationService.WorkspaceMenu == null)
			{
				return false;
			}

			WorkspaceMenuViewModel workspaceMenuViewModel = ApplicationService.WorkspaceMenu.ToWorkspaceMenuViewModel();

			return workspaceMenuViewModel != null && workspaceMenuViewModel.ActiveProject != null && workspaceMenuViewModel.ActiveProject.EntityId != null && workspaceMenuViewModel.ActiveProject.EntityId.EqualsIgnoreVersion(entityId);
		}

		/// <summary>
		/// Reloads the user first, then compares with the session; the session is only resent when
		/// the user changed or disappeared, which avoids a server round trip when nothing changed.
		/// </summary>
		public void RefreshActiveUser()
		{
			ApplicationService.LoadActiveUser();

			ObjectifSessionInfo sessionInfo = (ObjectifSessionInfo)ViewModelService.SessionInfo;

			if (ApplicationService.ActiveUser == null || !ApplicationService.ActiveUser.EntityId.EqualsIgnoreVersion(sessionInfo.UserEntityId))
			{
				// A missing active user clears the session's user id to null before
				// re-authenticating.
				sessionInfo.UserEntityId = ApplicationService.ActiveUser != null ? ApplicationService.ActiveUser.EntityId : null;
				ViewModelService.ReAuthenticate(ViewModelService.SessionInfo);
			}
		}

		public void RefreshWorkspace()
		{
		}

		/// <summary>
		/// Refreshes the backstage menu and the context view model first, so the layout switch
		/// below reads updated project or organization settings.
		/// </summary>
		public void RefreshWorkspaceLayoutSettings()
		{
			RefreshBackstageMenu();

			// project or organization defines settings ...
			if (ApplicationService.ActiveWorkspace != null && ApplicationService.WorkspaceMenu != null)
			{
				WorkspaceViewModel workspaceViewModel = ApplicationService.ActiveWorkspace.ToWorkspaceViewModel();
				WorkspaceMenuViewModel workspaceMenuViewModel = ApplicationService.WorkspaceMenu.ToWorkspaceMenuViewModel();

				if (workspaceViewModel != null && workspaceMenuViewModel != null)
				{
					// Either the project or the organization argument may be null; the helper
					// receives both as held by the menu.
					WorkspaceLayoutHelper.LoadSwitchLayoutFromSettings(workspaceViewModel, workspaceMenuViewModel.ActiveProject, workspaceMenuViewModel.ActiveOrganization);
				}
			}
		}

		/// <summary>
		/// Convenience overload that always reloads the context view model from the server before
		/// rebuilding the menu.
		/// </summary>
		public void RefreshBackstageMenu()
		{
			RefreshBackstageMenu(true);
		}

		/// <summary>
		/// Returns early without touching the menu when there is no backstage service or menu. A
		/// project wins over an organization; with neither, the context menus are disposed and the
		/// create menu is activated.
		/// </summary>
		public void RefreshBackstageMenu(bool refreshContextViewModel)
		{
			if (BackstageService.Instance == null || ApplicationService.BackstageMenu == null)
			{
				return;
			}

			ProjectViewModel projectViewModel = GetActiveProject() as ProjectViewModel;

			if (projectViewModel != null)
			{
				if (refreshContextViewModel)
				{
					ViewModelService.RefreshViewModel(projectViewModel);
				}

				// The stereotype hierarchy comes from the cache held by the workspace menu, so
				// this assumes the menu is present whenever a project is active.
				string stereoTypeHierarchy = ApplicationService.WorkspaceMenu.GetStereoTypeHierarchyFromCache(projectViewModel.StereoTypeId.Id);
				BackstageService.InitProjectMenu(projectViewModel.EntityId, projectViewModel.OwnerEntityId, projectViewModel.ProjectKind, stereoTypeHierarchy);
			}
			else
			{
				WorkspaceOrganizationViewModel organizationViewModel = GetActiveOrganization() as WorkspaceOrganizationViewModel;

				if (organizationViewModel != null)
				{
					if (refreshContextViewModel)
					{
						ViewModelService.RefreshViewModel(organizationViewModel);
					}

					BackstageService.InitOrganizationMenu(organizationViewModel.EntityId, organizationViewModel.OwnerEntityId, organizationViewModel.OrganizationKind);
				}
				else
				{
					BackstageService.DisposeMenusForContext();
					BackstageService.ActivateCreateMenu();
				}
			}
		}

		/// <summary>
		/// Returns true when the requested context is already active or was opened, and false on a
		/// null id, refusal or exception, with errorMessage set only for exceptions. Any entity
		/// type other than project or organization matches no case, so the method returns true with
		/// contextViewModel left null.
		/// </summary>
		public bool TryOpenContextWorkspace(EntityId elementId, out ViewModel contextViewModel, out string errorMessage)
		{
			errorMessage = null;
			contextViewModel = null;

			try
			{
				if (elementId == null)
				{
					return false;
				}

				switch (elementId.EntityTypeId)
				{
					case "Ixtevo.Objectif.Components.EntityComponent.Entities.Project":
					{
						// Called before visibility is forced on, so a hidden workspace yields null
						// here and the request goes through the full open path, which itself
						// detects an already-active project.
						ViewModel workspaceProjectViewModel = WorkspaceService.GetActiveProject();

						if (workspaceProjectViewModel != null && workspaceProjectViewModel.EntityId.EqualsIgnoreVersion(elementId))
						{
							// The project is already active: the floating panes are shown again
							// and the workspace is made visible, without reloading anything.
							WpfViewService.PaneService.ShowFloatingPanes();
							ApplicationService.WorkspaceIsVisible = true;
							contextViewModel = WorkspaceService.GetActiveProject();

							return true;
						}

						// The previous visibility is kept so that every failure path below can
						// restore it.
						bool wasWorkspaceVisible = ApplicationService.WorkspaceIsVisible;
						ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));

						try
						{
							// Made visible before opening because the getters used afterwards
							// return null while the workspace is hidden.
							ApplicationService.WorkspaceIsVisible = true;

							if (!WorkspaceService.OpenProjectWorkspace(elementId))
							{
								ApplicationService.WorkspaceIsVisible = wasWorkspaceVisible;

								return false;
							}
						}
						catch (Exception exception)
						{
							errorMessage = exception.Message;
							ApplicationService.WorkspaceIsVisible = wasWorkspaceVisible;

							return false;
						}
						finally
						{
							// Runs on success, refusal and exception alike, so the wait cursor is
							// always released.
							ViewModelService.CursorService.ResetOverrideCursor();
						}

						// Read after the open so the caller gets the view model the menu now
						// holds, which may differ from any earlier copy.
						contextViewModel = WorkspaceService.GetActiveProject();

						break;
					}
					case "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization":
					{
						bool workspaceIsVisibile = ApplicationService.WorkspaceIsVisible;
						ViewModel workspaceOrganizationViewModel = WorkspaceService.GetActiveOrganization();

						// Unlike the project branch, an already-active organization does not
						// reshow the floating panes; only visibility is restored.
						if (workspaceOrganizationViewModel != null && workspaceOrganizationViewModel.EntityId.EqualsIgnoreVersion(elementId))
						{
							ApplicationService.WorkspaceIsVisible = true;
							contextViewModel = WorkspaceService.GetActiveOrganization();

							return true;
						}

						ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));

						try
						{
							ApplicationService.WorkspaceIsVisible = true;

							if (!WorkspaceService.OpenOrganizationWorkspace(elementId))
							{
								ApplicationService.WorkspaceIsVisible = workspaceIsVisibile;

								return false;
							}
						}
						catch (Exception exception)
						{
							errorMessage = exception.Message;
							ApplicationService.WorkspaceIsVisible = workspaceIsVisibile;

							return false;
						}
						finally
						{
							ViewModelService.CursorService.ResetOverrideCursor();
						}

						contextViewModel = WorkspaceService.GetActiveOrganization();

						break;
					}
				}

				return true;
			}
			catch (Exception exception)
			{
				errorMessage = exception.Message;
				contextViewModel = null;

				return false;
			}
		}

		/// <summary>
		/// Builds an entity id with version 0 from the numeric id, e.g. kind Project and id 42 give
		/// a project id with Id "42", then delegates to the id-based overload. Any other kind fails
		/// at once with an error message naming the kind.
		/// </summary>
		public bool TryOpenContextWorkspace(ContextKind contextKind, long contextId, out ViewModel contextViewModel, out string errorMessage)
		{
			EntityId contextEntityId;

			if (contextKind == ContextKind.Project)
			{
		#pragma warning disable ObjectifLib004 // Do not instantiate EntityIds directly
				contextEntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.Project", "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement", contextId.ToString(), 0);
		#pragma warning restore ObjectifLib004 // Do not instantiate EntityIds directly
			}
			else if (contextKind == ContextKind.Organization)
			{
				#pragma warning disable ObjectifLib004 // Do not instantiate EntityIds directly
				contextEntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.Organization", "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement", contextId.ToString(), 0);
				#pragma warning restore ObjectifLib004 // Do not instantiate EntityIds directly
			}
			else
			{
				contextViewModel = null;
				errorMessage = string.Format("Invalid contextKind {0}", contextKind);

				return false;
			}

			return TryOpenContextWorkspace(contextEntityId, out contextViewModel, out errorMessage);
		}

		/// <summary>
		/// Accepts only project ids. A project already in the open list is passed on without a
		/// permission check; otherwise it is loaded under a temporary session context, checked, and
		/// then opened with verification switched off because it was already done here.
		/// </summary>
		public bool OpenProjectWorkspace(EntityId projectEntityId)
		{
			if (projectEntityId?.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.Project")
			{
				return false;
			}

			// A second open while one is in progress is refused instead of queued.
			if (ApplicationService.IsLoadingProjectOrOrganization)
			{
				return false;
			}

			ProjectViewModel projectViewModel = ApplicationService.WorkspaceMenu.ToWorkspaceMenuViewModel().ActiveProjects.FirstOrDefault(cur => cur.EntityId.EqualsIgnoreVersion(projectEntityId));

			if (projectViewModel == null)
			{
				Stopwatch sw = new Stopwatch();
				#pragma warning disable ObjectifLib004 // Do not instantiate EntityIds directly
				// The session context is switched to the target project and re-authenticated so
				// that the permission check and the query run in that project's context; the
				// finally block restores the original context even when the check fails.
				EntityId originalContext = ((ObjectifSessionInfo)ViewModelService.SessionInfo).ContextEntityId;
				((ObjectifSessionInfo)ViewModelService.SessionInfo).ContextEntityId = projectEntityId;
				ViewModelService.ReAuthenticate(ViewModelService.SessionInfo);
				#pragma warning restore ObjectifLib004 // Do not instantiate EntityIds directly

				try
				{
					sw.Start();

					bool userCanOpenProject = VerifyCurrentUserCanOpenProjectOrOrganization(projectEntityId);
					OutputProvider.Instance.LogInfo("VerifyCurrentUserCanOpenProjectOrOrganization: {0}ms", sw.Elapsed.TotalMilliseconds);

					if (!userCanOpenProject)
					{
						// Returning from inside the try still runs the finally block, so the
						// session context is restored before the method exits.
						return false;
					}

					sw.Restart();
					// Can yield null; the internal open then returns false because null fails the
					// ProjectViewModel type check.
					projectViewModel = ViewModelService.QueryViewModel<ProjectViewModel>(projectEntityId, 0);
					OutputProvider.Instance.LogInfo("ViewModelService.QueryViewModel<ProjectViewModel>: {0}ms", sw.Elapsed.TotalMilliseconds);
				}
				finally
				{
					sw.Restart();
					((ObjectifSessionInfo)ViewModelService.SessionInfo).ContextEntityId = originalContext;
					ViewModelService.ReAuthenticate(ViewModelService.SessionInfo);
					OutputProvider.Instance.LogInfo("ViewModelService.ReAuthenticate: {0}ms", sw.Elapsed.TotalMilliseconds);
				}

				try
				{
					ObjectifSessionInfo sessionInfo = (ObjectifSessionInfo)ViewModelService.SessionInfo;
					// Called even when the query returned null; any exception from this block is
					// logged and swallowed, so the open still proceeds.
					UpdateSessionInfo(projectViewModel);

					#pragma warning disable ObjectifLib004 // Do not instantiate EntityIds directly
					// Runs only for ordinary projects whose session has no project user yet, in
					// which case the current database user is added to the project.
					if (projectViewModel != null && projectViewModel.ProjectKind == ProjectKind.Project && sessionInfo.ProjectUserEntityId == null)
					{
						string domainName = string.Empty;

						try
						{
							// A failure to read the machine's domain leaves the empty string, so
							// the comparison below treats the machine as outside the fixed domain.
							domainName = IPGlobalProperties.GetIPGlobalProperties().DomainName;
						}
						catch (Exception)
						{
						}

						if (!domainName.Equals("ixtevo.local", StringComparison.InvariantCultureIgnoreCase))
						{
							ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.UserService", "AddCurrentDatabaseUserToCurrentProject",
								projectViewModel, Enumerable.Empty<ViewModel>(), Enumerable.Empty<ViewModel>(), false, null);

							// Re-authenticates so the session sees the project user just created
							// on the server.
							ViewModelService.ReAuthenticate(ViewModelService.SessionInfo);
						}

					}
					#pragma warning restore ObjectifLib004 // Do not instantiate EntityIds directly
				}
				catch (Exception exception)
				{
					ErrorProvider.Instance.LogError(exception.Message, exception);
				}
			}

			return InternalOpenProjectWorkspace(projectViewModel, false);
		}

		/// <summary>
		/// Overload for an already-loaded view model; the permission check is always performed
		/// here.
		/// </summary>
		public bool OpenProjectWorkspace(ViewModel viewModel)
		{
			return InternalOpenProjectWorkspace(viewModel, true);
		}

		/// <summary>
		/// sw times the whole open and sw1 each step; both only feed the log. The loading flag is
		/// set before the current context is closed and cleared in finally, so an early false
		/// return or an exception still leaves the flag off.
		/// </summary>
		private bool InternalOpenProjectWorkspace(ViewModel viewModel, bool verifyUserCanAccessProject)
		{
			Stopwatch sw = new Stopwatch();
			Stopwatch sw1 = new Stopwatch();

			sw.Start();

			if (!(viewModel is ProjectViewModel))
			{
				return false;
			}

			if (ApplicationService.IsLoadingProjectOrOrganization)
			{
				return false;
			}

			sw1.Start();

			if (verifyUserCanAccessProject && !VerifyCurrentUserCanOpenProjectOrOrganization(viewModel))
			{
				return false;
			}

			OutputProvider.Instance.LogInfo("VerifyCurrentUserCanOpenProjectOrOrganization: {0}ms", sw1.Elapsed.TotalMilliseconds);
			sw1.Restart();

			ProjectViewModel projectViewModel = viewModel as ProjectViewModel;

			try
			{
				// Already active: only the panes, visibility and access date are updated, so an
				// already-open project is not closed and reopened.
				if (IsActiveProject(viewModel.EntityId))
				{
					WpfViewService.PaneService.ShowFloatingPanes();
					ApplicationService.WorkspaceIsVisible = true;
					projectViewModel.UpdateLastAccessDate();
					OutputProvider.Instance.LogInfo("WpfViewService.PaneService.ShowFloatingPanes if workspace is open: {0}ms", sw1.Elapsed.TotalMilliseconds);

					return true;
				}

				if (ApplicationService.VoiceAssistant != null)
				{
					ApplicationService.VoiceAssistant.Clear();
				}

				ApplicationService.IsLoadingProjectOrOrganization = true;
				sw1.Restart();
				// Saves and closes the current context's panes; if a pane refuses to close the
				// open is abandoned before the menu changes, leaving the previous context active.
				bool saveAndCloseCurrentContextOK = SaveAndCloseCurrentContext();
				OutputProvider.Instance.LogInfo("SaveAndCloseCurrentContext: {0}ms", sw1.Elapsed.TotalMilliseconds);

				if (!saveAndCloseCurrentContextOK)
				{
					return false;
				}

				sw1.Restart();
				WorkspaceMenuViewModel workspaceMenuViewModel = ApplicationService.WorkspaceMenu.ToWorkspaceMenuViewModel();
				// A lightweight query fetches only the server version; the full project is
				// refreshed only when that version is newer than the loaded one, e.g. server
				// version 8 against loaded version 7.
				ViewModel updatedViewModel = ViewModelService.QueryViewModel<EntityContextViewModel>(projectViewModel.EntityId, 0);

				if (updatedViewModel.Version > projectViewModel.EntityId.Version)
				{
					sw1.Restart();
					ViewModelService.RefreshViewModel(projectViewModel);
					OutputProvider.Instance.LogInfo("RefreshViewModel - projectViewModel: {0}ms", sw1.Elapsed.TotalMilliseconds);
					sw1.Restart();
				}

				// Project and organization are mutually exclusive in the menu: setting the project
				// clears the organization.
				workspaceMenuViewModel.ActiveProject = projectViewModel;
				workspaceMenuViewModel.ActiveOrganization = null;
				workspaceMenuViewModel.ActiveWorkspaceView = projectViewModel;

				UpdateSessionInfo(projectViewModel);
				OutputProvider.Instance.LogInfo("UpdateSessionInfo: {0}ms", sw1.Elapsed.TotalMilliseconds);
				sw1.Restart();

				workspaceMenuViewModel.AddOpenProject(projectViewModel);
				workspaceMenuViewModel.UpdateAllPropertyValues();
				OutputProvider.Instance.LogInfo("AddOpenProject & UpdateAllPropertyValues: {0}ms", sw1.Elapsed.TotalMilliseconds);
				sw1.Restart();

				projectViewModel.UpdateLastAccessDate();
				OutputProvider.Instance.LogInfo("UpdateLastAccessDate: {0}ms", sw1.Elapsed.TotalMilliseconds);
				sw1.Restart();

				//  4. Beim Laden des Context das entsprechende Profile ermitteln (Mit Projectsettings vergleichen oder Organization)
				//     Profile Setten (SetProfile)
				//     ApplicationViewModel.ActiveWorkspace setzen -> WorkspaceViewModel.CreateDefaultPanes

				ProfileViewModel activeProfile = null;
				string projectLayoutFromSettings = null;
				bool dontShowNavbarWhenOpeningProject = false;
				bool defaultNavbarBehavior = true;
				ProjectSettingsViewModel projectSettings = projectViewModel.ProjectSettings;
				bool hasProjectSettings = projectSettings != null;

				if (hasProjectSettings)
				{
					// When layout settings are not to be loaded, the navigation bar flag on the
					// settings object is forced on, so defaultNavbarBehavior becomes true and the
					// profile and layout lookup below is skipped.
					dontShowNavbarWhenOpeningProject = projectSettings.DontLoadLayoutSettingsWhenOpeningProject;

					//Overwrite navbarbehavior if projectsettings has no layout settings
					if (dontShowNavbarWhenOpeningProject == true)
					{
						projectSettings.ShowNavigationBarWhenOpeningProject = true;
					}

					defaultNavbarBehavior = projectSettings.ShowNavigationBarWhenOpeningProject;
				}

				// Layout choice: with no profiles, the settings' default layout is used; otherwise
				// the layout stored for the last profile, or for the first profile when none was
				// recorded. A last-profile id that matches no profile leaves activeProfile null
				// and is replaced by the first profile further down.
				if (!dontShowNavbarWhenOpeningProject && hasProjectSettings)
				{
					OutputProvider.Instance.LogInfo("Project has ProjectSettings...");

					if (projectViewModel.Profiles.Count == 0)
					{
						projectLayoutFromSettings = projectViewModel.ProjectSettings.DefaultLayout;
					}
					else
					{
						EntityId settingsProfileId = projectViewModel.ProjectSettings.LastProfileId;

						if (settingsProfileId != null)
						{
							activeProfile = projectViewModel.Profiles.FirstOrDefault(cur => cur.EntityId != null && cur.EntityId.EqualsIgnoreVersion(settingsProfileId));
						}
						else
						{
							activeProfile = projectViewModel.Profiles.FirstOrDefault();

							if (activeProfile != null)
							{
								settingsProfileId = activeProfile.EntityId;
							}
						}

						// Looks up the per-profile layout; if settingsProfileId is still null, the
						// ProfileId check means nothing matches and the layout stays null.
						ProfileSettingsViewModel profileSettings = projectViewModel.ProjectSettings.ProfileSettings.FirstOrDefault(cur => cur.ProfileId != null && cur.ProfileId.EqualsIgnoreVersion(settingsProfileId));

						if (profileSettings != null)
						{
							projectLayoutFromSettings = profileSettings.Layout;
						}
					}
				}

				sw1.Restart();

				if (activeProfile == null)
				{
					activeProfile = projectViewModel.Profiles.FirstOrDefault();
				}

				// Must run before OpenWorkspace, which builds or finds the workspace for the
				// profile stored here.
				SetProfile(activeProfile, projectViewModel);
				OutputProvider.Instance.LogInfo("SetProfile: {0}ms", sw1.Elapsed.TotalMilliseconds);
				sw1.Restart();

				string stereoTypeCache = ApplicationService.WorkspaceMenu.GetStereoTypeHierarchyFromCache(projectViewModel.StereoTypeId.Id);
				OutputProvider.Instance.LogInfo("GetStereoTypeHierarchyFromCache: {0}ms", sw1.Elapsed.TotalMilliseconds);
				sw1.Restart();

				BackstageService.InitProjectMenu(projectViewModel.EntityId, projectViewModel.OwnerEntityId, projectViewModel.ProjectKind, stereoTypeCache);
				OutputProvider.Instance.LogInfo("BackstageService.InitProjectMenu: {0}ms", sw1.Elapsed.TotalMilliseconds);
				sw1.Restart();

				OpenWorkspace(projectViewModel);

				OutputProvider.Instance.LogInfo("OpenWorkspace: {0}ms", sw1.Elapsed.TotalMilliseconds);
				sw1.Restart();

				// Default panes are loaded only when no saved layout for this context can be
				// restored.
				if (!WpfViewService.PaneService.LoadLayoutForContextChange())
				{
					// An ordinary project with settings but no layout string gets the default
					// arrangement: left tab group, navigation bar and guideline.
					if (projectViewModel.ProjectKind == ProjectKind.Project && 
						hasProjectSettings &&
						string.IsNullOrEmpty(projectLayoutFromSettings))
					{
						WpfViewService.PaneService.InitTabGroupPaneForLeftDockAreaSplitPane();
						ShowProjectNavigationBar();
						ShowProjectGuideline(projectViewModel);
						OutputProvider.Instance.LogInfo("Load default Panes (Guideline, NavBar): {0}ms", sw1.Elapsed.TotalMilliseconds);
						sw1.Restart();
					}
					else if (hasProjectSettings)
					{
						// Other cases with settings load the layout string, possibly null for a
						// non-standard project kind; the navigation bar is added if the layout
						// left no panes, the bar should show by default, or no layout was given,
						// unless the layout already contains it.
						WpfViewService.PaneService.LoadLayout(projectLayoutFromSettings);
						OutputProvider.Instance.LogInfo("LoadLayout(layoutFromSettings): {0}ms", sw1.Elapsed.TotalMilliseconds);
						sw1.Restart();

						if (!WpfViewService.PaneService.GetPaneViewModels<ViewModel>().Any() || defaultNavbarBehavior || string.IsNullOrEmpty(projectLayoutFromSettings))
						{
							if (!WpfViewService.PaneService.IsNavigationBarInSettings(projectLayoutFromSettings))
							{
								ShowProjectNavigationBar();
							}
							else
							{
								OutputProvider.Instance.LogInfo("GetPaneViewModels: {0}ms", sw1.Elapsed.TotalMilliseconds);
							}
						}

						sw1.Restart();
					}
					else
					{
						// No project settings at all: the same default arrangement as an ordinary
						// project with no stored layout.
						WpfViewService.PaneService.InitTabGroupPaneForLeftDockAreaSplitPane();
						ShowProjectNavigationBar();
						ShowProjectGuideline(projectViewModel);
						OutputProvider.Instance.LogInfo("Load default Panes (Guideline, NavBar): {0}ms", sw1.Elapsed.TotalMilliseconds);
						sw1.Restart();
					}
				}

				sw1.Restart();

				// Registers the new context's pane view models before clearing the temporary ones,
				// mirroring the removal done in SaveAndCloseCurrentContext.
				PaneViewModelService.AddPaneViewModelsToViewModelFactoryForActiveContext();
				OutputProvider.Instance.LogInfo("AddPaneViewModelsToViewModelFactoryForActiveContext: {0}ms", sw1.Elapsed.TotalMilliseconds);
				sw1.Restart();

				PaneViewModelService.ClearPaneViewModelsForActiveContext();
				OutputProvider.Instance.LogInfo("ClearPaneViewModelsForActiveContext: {0}ms", sw1.Elapsed.TotalMilliseconds);
				sw1.Restart();
			}
			finally
			{
				ApplicationService.IsLoadingProjectOrOrganization = false;
			}

			sw.Stop();
			OutputProvider.Instance.LogInfo("OpenProjectWorkspace: {0}ms", sw.Elapsed.TotalMilliseconds);

			return true;
		}

		/// <summary>
		/// Organization counterpart of OpenProjectWorkspace: an organization missing from the open
		/// list is checked and queried under a temporary session context that the finally block
		/// restores. Unlike the project path, no user is added to the organization.
		/// </summary>
		public bool OpenOrganizationWorkspace(EntityId organizationEntityId)
		{
			if (organizationEntityId == null || organizationEntityId.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization")
			{
				return false;
			}

			if (ApplicationService.IsLoadingProjectOrOrganization)
			{
				return false;
			}

			WorkspaceOrganizationViewModel organizationViewModel = ApplicationService.WorkspaceMenu.ToWorkspaceMenuViewModel().ActiveOrganizations.FirstOrDefault(cur => cur.EntityId.EqualsIgnoreVersion(organizationEntityId));

			if (organizationViewModel == null)
			{
				Stopwatch sw = new Stopwatch();
				#pragma warning disable ObjectifLib004 // Do not instantiate EntityIds directly
				EntityId originalContext = ((ObjectifSessionInfo)ViewModelService.SessionInfo).ContextEntityId;
				((ObjectifSessionInfo)ViewModelService.SessionInfo).ContextEntityId = organizationEntityId;
				ViewModelService.ReAuthenticate(ViewModelService.SessionInfo);
				#pragma warning restore ObjectifLib004 // Do not instantiate EntityIds directly

				try
				{
					sw.Start();

					bool userCanOpenOrganization = VerifyCurrentUserCanOpenProjectOrOrganization(organizationEntityId);
					OutputProvider.Instance.LogInfo("VerifyCurrentUserCanOpenProjectOrOrganization: {0}ms", sw.Elapsed.TotalMilliseconds);

					if (!userCanOpenOrganization)
					{
						// The finally block still restores the original session context before
						// this return completes.
						return false;
					}

					sw.Restart();
					organizationViewModel = ViewModelService.QueryViewModel<WorkspaceOrganizationViewModel>(organizationEntityId, 0);
					OutputProvider.Instance.LogInfo("ViewModelService.QueryViewModel<WorkspaceOrganizationViewModel>: {0}ms", sw.Elapsed.TotalMilliseconds);
				}
				finally
				{
					sw.Restart();
					((ObjectifSessionInfo)ViewModelService.SessionInfo).ContextEntityId = originalContext;
					ViewModelService.ReAuthenticate(ViewModelService.SessionInfo);
					OutputProvider.Instance.LogInfo("ViewModelService.ReAuthenticate: {0}ms", sw.Elapsed.TotalMilliseconds);
				}
			}

			return InternalOpenOrganizationWorkspace(organizationViewModel, false);
		}

		public bool OpenOrganizationWorkspace(ViewModel viewModel)
		{
			return InternalOpenOrganizationWorkspace(viewModel, true);
		}

		/// <summary>
		/// Follows the same sequence as InternalOpenProjectWorkspace; the permission check runs on
		/// every call here, whatever the flag says.
		/// </summary>
		private bool InternalOpenOrganizationWorkspace(ViewModel viewModel, bool verifyUserCanAccessOrganization)
		{
			if (!(viewModel is WorkspaceOrganizationViewModel))
			{
				return false;
			}

			if (ApplicationService.IsLoadingProjectOrOrganization)
			{
				return false;
			}

			if (!VerifyCurrentUserCanOpenProjectOrOrganization(viewModel))
			{
				return false;
			}

			WorkspaceOrganizationViewModel organizationViewModel = viewModel as WorkspaceOrganizationViewModel;

			try
			{
				//Ist der angeforderte Arbeitsbereich schon offen?
				if (IsActiveOrganization(viewModel.EntityId))
				{
					// Already active: only visibility and the access date change.
					ApplicationService.WorkspaceIsVisible = true;
					organizationViewModel.UpdateLastAccessDate();

					return true;
				}

				// Clean up
				if (ApplicationService.VoiceAssistant != null)
				{
					ApplicationService.VoiceAssistant.Clear();
				}

				ApplicationService.IsLoadingProjectOrOrganization = true;
				// If panes refuse to close, the method returns false while the previous context
				// stays in the menu; the finally block clears the loading flag.
				bool saveAndCloseCurrentContextOK = SaveAndCloseCurrentContext();

				if (!saveAndCloseCurrentContextOK)
				{
					return false;
				}

				WorkspaceMenuViewModel workspaceMenuViewModel = ApplicationService.WorkspaceMenu.ToWorkspaceMenuViewModel();

				//  Beim Laden des Context das entsprechende Profile ermitteln (Mit Projectsettings vergleichen oder Organization)
				//  Profile Setten (SetProfile)
				//   ApplicationViewModel.ActiveWorkspace setzen -> WorkspaceViewModel.CreateDefaultPanes
				workspaceMenuViewModel.ActiveProject = null;
				// Clears any active project so only the organization is active.
				workspaceMenuViewModel.ActiveOrganization = organizationViewModel;
				workspaceMenuViewModel.ActiveWorkspaceView = organizationViewModel;

				// With a null profile id this sets the first profile only when none is active; the
				// explicit profile choice below then sets the profile again.
				UpdateSessionAndProfile(organizationViewModel, null);

				workspaceMenuViewModel.AddOpenOrganization(organizationViewModel);
				workspaceMenuViewModel.UpdateAllPropertyValues();

				organizationViewModel.UpdateLastAccessDate();

				BackstageService.InitOrganizationMenu(organizationViewModel.EntityId, organizationViewModel.OwnerEntityId, organizationViewModel.OrganizationKind);

				ProfileViewModel activeProfile = null;
				string organizationLayoutFromSettings = null;

				// Same profile and layout selection as for projects: no profiles uses the default
				// layout, otherwise the layout of the last or first profile.
				if (organizationViewModel.OrganizationSettings != null)
				{
					if (organizationViewModel.Profiles.Count == 0)
					{
						organizationLayoutFromSettings = organizationViewModel.OrganizationSettings.DefaultLayout;
					}
					else
					{
						EntityId settingsProfileId = organizationViewModel.OrganizationSettings.LastProfileId;

						if (settingsProfileId != null)
						{
							activeProfile = organizationViewModel.Profiles.FirstOrDefault(cur => cur.EntityId != null && cur.EntityId.EqualsIgnoreVersion(settingsProfileId));
						}
						else
						{
							activeProfile = organizationViewModel.Profiles.FirstOrDefault();

							if (activeProfile != null)
							{
								settingsProfileId = activeProfile.EntityId;
							}
						}

						ProfileSettingsViewModel profileSettings = organizationViewModel.OrganizationSettings.ProfileSettings.FirstOrDefault(cur => cur.ProfileId != null && cur.ProfileId.EqualsIgnoreVersion(settingsProfileId));

						if (profileSettings != null)
						{
							organizationLayoutFromSettings = profileSettings.Layout;
						}
					}
				}

				if (activeProfile == null)
				{
					activeProfile = organizationViewModel.Profiles.FirstOrDefault();
				}

				SetProfile(activeProfile, organizationViewModel);

				OpenWorkspace(organizationViewModel);

				// A stored context-change layout wins; otherwise the settings layout is loaded and
				// the navigation bar is added only when that layout is empty.
				if (!WpfViewService.PaneService.LoadLayoutForContextChange())
				{
					if (workspaceMenuViewModel.ActiveOrganization.OrganizationSettings != null)
					{
						WpfViewService.PaneService.LoadLayout(organizationLayoutFromSettings);

						if (string.IsNullOrEmpty(organizationLayoutFromSettings))
						{
							ShowOrganizationNavigationBar(organizationViewModel);
						}
					}
					else
					{
						//Loads Guideline "Einführung" in Demo
						if (ApplicationService.ApplicationSettings.IsDemo)
						{
							// Without settings in demo mode the guideline is tried first; the
							// navigation bar is the fallback when the guideline has no chapters or
							// is switched off.
							if (!ShowProjectGuideline(organizationViewModel))
							{
								ShowOrganizationNavigationBar(organizationViewModel);
							}
						}
						else
						{
							ShowOrganizationNavigationBar(organizationViewModel);
						}
					}
				}

				PaneViewModelService.AddPaneViewModelsToViewModelFactoryForActiveContext();
				PaneViewModelService.ClearPaneViewModelsForActiveContext();
			}
			finally
			{
				ApplicationService.IsLoadingProjectOrOrganization = false;
			}

			return true;
		}

		/// <summary>
		/// Reads the application's active profile, which SetProfile has just stored, so the
		/// workspace found or created belongs to the new profile.
		/// </summary>
		private static void OpenWorkspace(ViewModel viewModel)
		{
			ApplicationService.ActiveWorkspace = GetOrCreateWorkspace(ApplicationService.Application, viewModel, ApplicationService.Application.ActiveProfile);
			ApplicationService.WorkspaceIsVisible = true;
		}

		/// <summary>
		/// Pane data, layout and settings are saved only when a context was active; closing panes
		/// always runs and can refuse, which the callers treat as cancelling the change.
		/// </summary>
		private static bool SaveAndCloseCurrentContext()
		{
			WorkspaceMenuViewModel workspaceMenuViewModel = ApplicationService.WorkspaceMenu.ToWorkspaceMenuViewModel();

			if (workspaceMenuViewModel.ActiveProject != null || workspaceMenuViewModel.ActiveOrganization != null)
			{
				WpfViewService.PaneService.SaveDataContextForContextChange();
				WpfViewService.PaneService.SaveLayoutForContextChange();
				WpfViewService.PaneService.SaveSettings();
			}

			if (!WpfViewService.PaneService.CloseDockManagerPanesForContextChange(false))
			{
				return false;
			}

			// Runs only after the panes closed, so pane view models are removed from the factory
			// only when the change goes ahead.
			PaneViewModelService.RemovePaneViewModelsFromViewModelFactoryForActiveContext();

			return true;
		}

		/// <summary>
		/// Any id that is null or not a project or organization is refused without calling the
		/// server or recording an error.
		/// </summary>
		private static bool VerifyCurrentUserCanOpenProjectOrOrganization(EntityId projectOrOrganizationEntityId)
		{
			bool isProject = true;

			switch (projectOrOrganizationEntityId?.EntityTypeId)
			{
				case "Ixtevo.Objectif.Components.EntityComponent.Entities.Project":
					break;
				case "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization":
					isProject = false;
					break;
				default:
					return false;
			}

			// A plain elements view model initialized with the id carries it to the server check,
			// because no loaded view model exists yet.
			ViewModel contextViewModel = new SimpleElementsViewModel();
			contextViewModel.Init(projectOrOrganizationEntityId, null);

			ResultViewModel executeCheckCurrentUserCanOpenProjectOrOrganization = ExecuteCheckUserCanOpenProjectOrOrganization(contextViewModel);

			if (executeCheckCurrentUserCanOpenProjectOrOrganization.BooleanResult)
			{
				return true;
			}

			string message;

			if (isProject)
			{
				// For projects the server may supply its own message key, which is localized;
				// organizations always get the generic text.
				if (!string.IsNullOrWhiteSpace(executeCheckCurrentUserCanOpenProjectOrOrganization.StringResult))
				{
					message = string.Format(LocalizationService.Localize(executeCheckCurrentUserCanOpenProjectOrOrganization.StringResult));
				}
				else
				{
					message = string.Format(LocalizationService.Localize("Workspace_Exceptions_UserNotAllowedToOpenProjectNoName"));
				}
			}
			else
			{
				message = string.Format(LocalizationService.Localize("Workspace_Exceptions_UserNotAllowedToOpenOrganizationNoName"));
			}

			// Refusals are reported through the error provider as well as by the false return, so
			// callers need not show their own message.
			ErrorProvider.Instance.AddError(new GeneralError(message, string.Empty));

			return false;
		}

		/// <summary>
		/// Same check for a loaded view model; the fallback messages include the project or
		/// organization name.
		/// </summary>
		private static bool VerifyCurrentUserCanOpenProjectOrOrganization(ViewModel projectOrOrganization)
		{
			ProjectViewModel projectViewModel = projectOrOrganization as ProjectViewModel;
			WorkspaceOrganizationViewModel organizationViewModel = projectViewModel == null ? projectOrOrganization as WorkspaceOrganizationViewModel : null;

			if (projectOrOrganization == null && projectOrOrganization == null)
			{
				return false;
			}

			ResultViewModel executeCheckCurrentUserCanOpenProjectOrOrganization = ExecuteCheckUserCanOpenProjectOrOrganization(projectOrOrganization);

			if (executeCheckCurrentUserCanOpenProjectOrOrganization.BooleanResult)
			{
				return true;
			}

			string message;

			if (projectViewModel != null)
			{
				message = string.IsNullOrWhiteSpace(executeCheckCurrentUserCanOpenProjectOrOrganization.StringResult)
					? string.Format(LocalizationService.Localize("Workspace_Exceptions_UserNotAllowedToOpenProject"), projectViewModel.Name)
					: string.Format(LocalizationService.Localize(executeCheckCurrentUserCanOpenProjectOrOrganization.StringResult));
			}
			else
			{
				message = string.Format(LocalizationService.Localize("Workspace_Exceptions_UserNotAllowedToOpenOrganization"), organizationViewModel.Name);
			}

			ErrorProvider.Instance.AddError(new GeneralError(message, string.Empty));

			return false;
		}

		/// <summary>
		/// The view model is passed both as context and as the element to check.
		/// </summary>
		private static ResultViewModel ExecuteCheckUserCanOpenProjectOrOrganization(ViewModel projectOrOrganization)
		{
			return (ResultViewModel)ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceServices.WorkspaceService", "CurrentUserCanOpenContext", projectOrOrganization, projectOrOrganization, Enumerable.Empty<ViewModel>(), false, null);
		}

		/// <summary>
		/// Session info is always updated. With no active profile, the profile given by id, or the
		/// first profile when no id is given, is set; FirstOrDefault may yield null, in which case
		/// SetProfile clears the profile.
		/// </summary>
		private static void UpdateSessionAndProfile(WorkspaceOrganizationViewModel organizationViewModel, string profileId)
		{
			UpdateSessionInfo(organizationViewModel);

			if (ApplicationService.ActiveProfile == null)
			{
				if (string.IsNullOrEmpty(profileId))
				{
					SetProfile(organizationViewModel.Profiles.FirstOrDefault(), organizationViewModel);
				}
				else
				{
					SetProfile(organizationViewModel.Profiles.FirstOrDefault(p => p.Id == profileId), organizationViewModel);
				}

			}
			else
			{
				// When a profile is already active, only re-authenticates the session just
				// updated.
				ViewModelService.ReAuthenticate(ViewModelService.SessionInfo);
			}
		}

		/// <summary>
		/// Keeps the active profile consistent with the active context's profiles: a context
		/// without profiles clears it, a missing profile becomes the first one, and a profile not
		/// in the list is replaced by the first one. A profile already in the list is left as it
		/// is.
		/// </summary>
		public void UpdateActiveProfile()
		{
			ProjectViewModel activeProject = GetActiveProjectViewModel();
			WorkspaceOrganizationViewModel activeOrganizationViewModel = GetActiveOrganizationViewModel();

			IEnumerable<ProfileViewModel> allProfiles = Enumerable.Empty<ProfileViewModel>();

			if (activeProject != null)
			{
				allProfiles = activeProject.Profiles;
			}
			else if (activeOrganizationViewModel != null)
			{
				allProfiles = activeOrganizationViewModel.Profiles;
			}

			IProfile activeProfile = ApplicationService.ActiveProfile;

			// Without an active context the list is empty, so any active profile is cleared.
			if (!allProfiles.Any() && activeProfile != null)
			{
				ChangeProfile(null);
				return;
			}

			if (activeProfile == null && allProfiles.Any())
			{
				ProfileViewModel profile = allProfiles.FirstOrDefault();
				ChangeProfile(profile.EntityId);
				return;
			}

			if (activeProfile != null && !allProfiles.Contains(activeProfile) && allProfiles.Any())
			{
				ChangeProfile(allProfiles.FirstOrDefault().EntityId);
			}
		}

		/// <summary>
		/// A null id clears the profile at once, without closing panes. Asking for the current
		/// profile again returns before anything is saved or closed. An id that matches none of the
		/// context's profiles still closes the panes and sets a null profile, and no layout is
		/// loaded.
		/// </summary>
		public void ChangeProfile(EntityId profileId)
		{
			IApplication application = ApplicationService.Application;
			ViewModel viewModel = GetActiveContext();
			ProjectViewModel projectViewModel = viewModel as ProjectViewModel;
			WorkspaceOrganizationViewModel organizationViewModel = viewModel as WorkspaceOrganizationViewModel;

			//Abbruch, weil kein ProfileId vorhanden
			if (profileId == null)
			{
				SetProfile(null, viewModel);
				return;
			}

			ProfileViewModel previousProfile = ApplicationService.ActiveProfile == null ? null : ApplicationService.ActiveProfile.ToProfileViewModel();
			ProfileViewModel profileViewModel = null;

			if (projectViewModel != null)
			{
				profileViewModel = projectViewModel.Profiles.FirstOrDefault(p => p.EntityId.EqualsIgnoreVersion(profileId));
			}
			else if (organizationViewModel != null)
			{
				profileViewModel = organizationViewModel.Profiles.FirstOrDefault(p => p.EntityId.EqualsIgnoreVersion(profileId));
			}

			//Abbruch, weil selbes Prfile nochmal gewünscht wurde
			if (previousProfile != null && previousProfile.EntityId.EqualsIgnoreVersion(profileId))
			{
				return;
			}

			// The result is ignored here, so the profile changes even when panes refuse to close.
			SaveAndCloseCurrentContext();
			OutputProvider.Instance.LogInfo("SetProfile {0}", profileViewModel == null ? "null" : profileViewModel.Name);
			
			SetProfile(profileViewModel, viewModel);


			if (profileViewModel != null)
			{
				// A stored context-change layout takes precedence; otherwise the layout the
				// context keeps for this profile is loaded, and failures are only logged.
				if (!WpfViewService.PaneService.LoadLayoutForContextChange())
				{
					string layout = string.Empty;

					if (projectViewModel != null)
					{
						layout = projectViewModel.GetLayout(profileViewModel);
					}
					else if (organizationViewModel != null)
					{
						layout = organizationViewModel.GetLayout(profileViewModel);
					}

					if (!string.IsNullOrEmpty(layout))
					{
						if (!WpfViewService.PaneService.LoadLayout(layout))
						{
							OutputProvider.Instance.LogInfo("Failed to LoadLayout for profile. LoadLayout returned false.");
						}
					}
					else
					{
						OutputProvider.Instance.LogInfo("Failed to LoadLayout for profile. ProfileLayout is null or empty.");
					}
				}

				PaneViewModelService.AddPaneViewModelsToViewModelFactoryForActiveContext();
				PaneViewModelService.ClearPaneViewModelsForActiveContext();
			}

			//Update BackstageMenu
			if (projectViewModel != null)
			{
				// Rebuilds the project backstage menu for the new profile; organizations keep
				// their current menu.
				string stereoTypeCache = application.WorkspaceMenu.GetStereoTypeHierarchyFromCache(projectViewModel.StereoTypeId.Id);

				BackstageService.InitProjectMenu(
					projectViewModel.EntityId,
					projectViewModel.OwnerEntityId,
					projectViewModel.ProjectKind,
					stereoTypeCache);
			}
		}

		/// <summary>
		/// Child view models of the profile are loaded on demand before use; a load failure is
		/// rethrown as a localized message naming the profile, and the original exception is not
		/// kept.
		/// </summary>
		private static void SetProfile(ProfileViewModel profileViewModel, ViewModel activeContextViewModel)
		{
			if (profileViewModel != null && !profileViewModel.AreLazyChildrenLoaded)
			{
				try
				{
					ViewModelService.LoadChildViewModels(profileViewModel, 32767, false);
				}
				catch
				{
					throw new Exception(LocalizationService.Localize(string.Format("_MESSAGE_|WorkspaceService_SetProfile_LoadException|{0}", profileViewModel.Name)));
				}
			}

			// Session Info
			ObjectifSessionInfo sessionInfo = (ObjectifSessionInfo)ViewModelService.SessionInfo;
			// A null profile clears both the id and the name in the session.
			sessionInfo.ProfileEntityId = profileViewModel?.EntityId;
			sessionInfo.ProfileName = profileViewModel?.Name;

			// Anwendung auf neues Profile vorbereiten
			IApplication application = ApplicationService.Application;
			WorkspaceMenuViewModel workspaceMenuViewModel = application.WorkspaceMenu.ToWorkspaceMenuViewModel();
			ApplicationService.ActiveProfile = profileViewModel;

			// Workspace
			if (activeContextViewModel != null)
			{
				// One workspace exists per pair of context and profile, so switching profile swaps
				// the active workspace rather than reusing the old one.
				IWorkspace activeWorkspace = GetOrCreateWorkspace(application, activeContextViewModel, profileViewModel);
				application.ActiveWorkspace = activeWorkspace;
			}

			// Profile Change muss bei allen Sessions bekannt gemacht werden (OponSettings wird von allen Sessions ausgelesen)
			ViewModelService.ReAuthenticate(ViewModelService.SessionInfo);
			// Refreshes the menu's bindings after the profile and workspace change.
			workspaceMenuViewModel.UpdateAllPropertyValues();
		}

		/// <summary>
		/// Copies the project, its current project user (or null) and name into the session and
		/// re-authenticates, so server calls after this run in the project context.
		/// </summary>
		private static void UpdateSessionInfo(ProjectViewModel contextViewModel)
		{
			ObjectifSessionInfo sessionInfo = (ObjectifSessionInfo)ViewModelService.SessionInfo;
			sessionInfo.ContextEntityId = contextViewModel.EntityId;
			if (contextViewModel.CurrentProjectUser != null)
			{
				sessionInfo.ProjectUserEntityId = contextViewModel.CurrentProjectUser.EntityId;
			}
			else
			{
				sessionInfo.ProjectUserEntityId = null;
			}
			sessionInfo.ContextName = contextViewModel.Name;
			sessionInfo.ClientKind = RiaServiceConnection.ClientKind;

			ViewModelService.ReAuthenticate(sessionInfo);
		}

		/// <summary>
		/// Organizations have no project user, and the session's profile fields are cleared; the
		/// profile is set again later by SetProfile.
		/// </summary>
		private static void UpdateSessionInfo(WorkspaceOrganizationViewModel organizationViewModel)
		{
			ObjectifSessionInfo sessionInfo = (ObjectifSessionInfo)ViewModelService.SessionInfo;
			sessionInfo.ContextEntityId = organizationViewModel.EntityId;

			sessionInfo.ProjectUserEntityId = null;
			sessionInfo.ContextName = organizationViewModel.Name;
			sessionInfo.ProfileEntityId = null;
			sessionInfo.ProfileName = string.Empty;
			sessionInfo.ClientKind = RiaServiceConnection.ClientKind;

			ViewModelService.ReAuthenticate(sessionInfo);
		}

		/// <summary>
		/// Only refreshes the client kind in the session and does not re-authenticate.
		/// </summary>
		public void UpdateSessionInfo()
		{
			((ObjectifSessionInfo)ViewModelService.SessionInfo).ClientKind = RiaServiceConnection.ClientKind;
		}

		/// <summary>
		/// Passing null makes CloseCurrentWorkspace clear all contexts, unlock through the log-off
		/// operation and remove every workspace; the menu is then replaced with a fresh one and
		/// context-bound caches are emptied.
		/// </summary>
		public void CloseWorkspace()
		{
			CloseCurrentWorkspace(null);
			WorkspaceMenuViewModel workspaceMenuViewModel = new WorkspaceMenuViewModel();
			workspaceMenuViewModel.InitNew();
			ApplicationService.WorkspaceMenu = workspaceMenuViewModel;

			BackstageService.DisposeMenusForContext();
			BackstageService.ActivateCreateMenu();
			DefaultFontService.ClearCache();
			TextSnippetService.ClearCache();
		}

		/// <summary>
		/// A null context closes everything. Settings are saved and dock panes closed only when the
		/// given context owns the active workspace; when it is null, that test is false, so these
		/// steps are skipped.
		/// </summary>
		public void CloseCurrentWorkspace(ViewModel contextViewModel)
		{
			bool currentWorkspaceWillBeClosed = ApplicationService.ActiveWorkspace != null &&
												ApplicationService.ActiveWorkspace.ContextEntityId != null &&
												contextViewModel != null &&
												ApplicationService.ActiveWorkspace.ContextEntityId.EqualsIgnoreVersion(contextViewModel.EntityId);

			if (currentWorkspaceWillBeClosed)
			{
				WpfViewService.PaneService.SaveSettings();
			}

			if (contextViewModel != null)
			{
				WpfViewService.PaneService.ClearContext(contextViewModel);
			}
			else
			{
				WpfViewService.PaneService.ClearAllContexts();
			}

			try
			{
				// Unlock failures are swallowed so that closing always removes the workspaces.
				if (contextViewModel != null)
				{
					ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.CoreComponent.CoreServices.LockService", "UnlockAllElementsButFiles", contextViewModel, Enumerable.Empty<ViewModel>(), Enumerable.Empty<ViewModel>(), false, null);
				}
				else
				{
					ViewModelService.ExecuteLogOffClientOperation("Ixtevo.Objectif.Components.CoreComponent.CoreServices.LockService", "UnlockAllElementsButFiles");
				}
			}
			catch
			{
			}

			if (contextViewModel != null)
			{
				RemoveWorkspaceForContext(ApplicationService.Application, contextViewModel);
			}
			else
			{
				RemoveWorkspaces(ApplicationService.Application);
			}

			if (currentWorkspaceWillBeClosed)
			{
				WpfViewService.PaneService.CloseDockManagerPanes(false);
				BackstageService.DisposeMenusForContext();
				BackstageService.ActivateCreateMenu();
			}
		}

		/// <summary>
		/// Unlike CloseCurrentWorkspace, nothing is saved or unlocked, and the dock panes and
		/// context menus are always closed.
		/// </summary>
		public void CloseDeleteProjectWorkspace(ViewModel contextViewModel)
		{
			if (contextViewModel != null)
			{
				WpfViewService.PaneService.ClearContext(contextViewModel);
			}
			else
			{
				WpfViewService.PaneService.ClearAllContexts();
			}

			if (contextViewModel != null)
			{
				RemoveWorkspaceForContext(ApplicationService.Application, contextViewModel);
			}
			else
			{
				RemoveWorkspaces(ApplicationService.Application);
			}

			WpfViewService.PaneService.CloseDockManagerPanes(false);
			BackstageService.DisposeMenusForContext();
			BackstageService.ActivateCreateMenu();
		}

		/// <summary>
		/// Reuses the workspace whose context view model and profile both compare equal with ==;
		/// otherwise creates one with default panes and registers it. A null profile is a valid
		/// key, so a context can have a workspace without a profile.
		/// </summary>
		private static IWorkspace GetOrCreateWorkspace(IApplication applicationViewModel, ViewModel projectOrOrganization, IProfile activeProfile)
		{
			IWorkspace workspace = applicationViewModel.ActiveWorkspaces.FirstOrDefault(ws => ws.ToWorkspaceViewModel().ContextViewModel == projectOrOrganization && ws.ToWorkspaceViewModel().Profile == activeProfile);

			if (workspace == null)
			{
				WorkspaceViewModel wsViewModel = new WorkspaceViewModel();
				wsViewModel.InitNew(projectOrOrganization.EntityId);

				wsViewModel.ContextEntityId = projectOrOrganization.EntityId;
				wsViewModel.ContextViewModel = projectOrOrganization;
				wsViewModel.Profile = activeProfile;
				wsViewModel.CreateDefaultPanes();

				workspace = wsViewModel;

				applicationViewModel.AddActiveWorkspace(workspace);
			}

			return workspace;
		}

		/// <summary>
		/// The matches are copied to a list first so removing workspaces does not change the
		/// sequence being enumerated; the active workspace is cleared before it is removed.
		/// </summary>
		private static void RemoveWorkspaceForContext(IApplication applicationViewModel, ViewModel projectOrOrganization)
		{
			foreach (IWorkspace workspaceViewModel in applicationViewModel.ActiveWorkspaces.Where(ws => projectOrOrganization.EntityId.EqualsIgnoreVersion(ws.ContextEntityId)).ToList())
			{
				if (applicationViewModel.ActiveWorkspace == workspaceViewModel)
				{
					applicationViewModel.ActiveWorkspace = null;
				}

				applicationViewModel.RemoveActiveWorkspace(workspaceViewModel);
			}
		}

		private static void RemoveWorkspaces(IApplication applicationViewModel)
		{
			applicationViewModel.ActiveWorkspace = null;
			applicationViewModel.ClearActiveWorkspaces();
		}

		public void ShowOrganizationNavigationBar()
		{
			ShowOrganizationNavigationBar(GetActiveOrganization() as WorkspaceOrganizationViewModel);
		}

		/// <summary>
		/// Passes the active project to the ProjectViewModel overload, which opens the project
		/// navigation pane; nothing happens when no project is active.
		/// </summary>
		public void ShowProjectNavigationBar()
		{
			ShowOrganizationNavigationBar(GetActiveProject() as ProjectViewModel);
		}

		/// <summary>
		/// The navigation bar is queried from the server for the organization; a null result opens
		/// nothing.
		/// </summary>
		public void ShowOrganizationNavigationBar(WorkspaceOrganizationViewModel organizationViewModel)
		{
			if (organizationViewModel == null)
			{
				return;
			}

			ViewModel navigationBarViewModel = ViewModelService.QueryViewModel("Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceServices.NavigationBarService", "QueryOrganizationNavigationBar", organizationViewModel, Enumerable.Empty<ViewModel>(), Enumerable.Empty<RiaFramework.RiaFilter.Filter>(), true);

			if (navigationBarViewModel == null)
			{
				return;
			}

			WpfViewService.PaneService.OpenNavigationPane(navigationBarViewModel, false);
		}

		public void ShowOrganizationNavigationBar(ProjectViewModel projectViewModel)
		{
			if (projectViewModel == null)
			{
				return;
			}

			WpfViewService.PaneService.OpenProjectNavigationPane(projectViewModel);
		}

		/// <summary>
		/// Opens the guideline pane, if the given view model is a project or organization 
		/// view model and the guideline has chapters.
		/// </summary>
		/// 
		/// <param name="projectOrOrganizationViewModel">The project or organization view model.</param>
		/// 
		/// <returns>True, if the guideline pane is opened; otherwise, false.</returns>
		private bool ShowProjectGuideline(ViewModel projectOrOrganizationViewModel)
		{
			// Any other view model type, or a null one, returns false without a server call.
			if (!(projectOrOrganizationViewModel is ProjectViewModel) && !(projectOrOrganizationViewModel is WorkspaceOrganizationViewModel))
			{
				return false;
			}

			ProfileViewModel profile = ApplicationService.ActiveProfile == null ? null : ApplicationService.ActiveProfile.ToProfileViewModel();

			//Check if Guideline is deactivated
			ProfileComponentViewModel guidelineComponent = profile == null ? null : profile.ProfileComponents.FirstOrDefault(c => c.ComponentNamespace == "Ixtevo.Objectif.Components.GuidelineComponent");
			// The guideline is skipped only when the profile lists the guideline component as
			// inactive; without a profile or without that component it is tried.
			if (guidelineComponent != null && !guidelineComponent.IsActive)
			{
				return false;
			}

			//Check if Chapters exist
			ViewModel guidelineViewModel = ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.GuidelineComponent.GuidelineServices.GuidelineService", "GetGuidelinePane", projectOrOrganizationViewModel, Enumerable.Empty<ViewModel>(), Enumerable.Empty<RiaFramework.RiaFilter.Filter>(), Enumerable.Empty<ViewModel>(), false, null);

			// Opened only when the server returns a pane that has at least one chapter, so an
			// empty guideline leaves room for the navigation bar fallback.
			if (guidelineViewModel != null && HasChapters(guidelineViewModel))
			{
				WpfViewService.PaneService.OpenNavigationPane(guidelineViewModel, false);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Checks if the given guideline view model has chapters.
		/// </summary>
		/// 
		/// <param name="guidelineViewModel">The guideline view model.</param>
		/// 
		/// <returns>True, if the guideline has chapters; otherwise, false.</returns>
		private bool HasChapters(ViewModel guidelineViewModel)
		{
			// The Chapters property is read by reflection; a missing property or a value that is
			// not an IList counts as no chapters.
			if (guidelineViewModel == null)
			{
				return false;
			}

			System.Reflection.PropertyInfo property = guidelineViewModel.GetType().GetProperty("Chapters");

			if (property == null)
			{
				return false;
			}

			System.Collections.IList list = property.GetValue(guidelineViewModel, null) as System.Collections.IList;

			return list != null && list.Count > 0;
		}

		/// <summary>
		/// The organization is checked first; a project answers only when no organization is
		/// active.
		/// </summary>
		public bool CurrentUserIsAdminInContext()
		{
			WorkspaceOrganizationViewModel organization = GetActiveOrganization() as WorkspaceOrganizationViewModel;

			if (organization != null)
			{
				return organization.CurrentUserIsAdminInContext;
			}

			ProjectViewModel project = GetActiveProject() as ProjectViewModel;

			return project != null && project.CurrentUserIsAdminInContext;
		}

		/// <summary>
		/// Only projects are checked; an active organization always gives false.
		/// </summary>
		public bool CurrentContextIsPortfolio()
		{
			return IsOfStereoType(GetActiveProject(), "Portfolio");
		}

		public bool CurrentContextIsProgram()
		{
			return IsOfStereoType(GetActiveProject(), "Program");
		}

		/// <summary>
		/// A project decides by its project kind; otherwise an organization decides by its
		/// organization kind.
		/// </summary>
		public bool CurrentContextIsTemplate()
		{
			ProjectViewModel project = GetActiveProject() as ProjectViewModel;

			if (project != null)
			{
				return project.ProjectKind == ProjectKind.TemplateProject;
			}

			WorkspaceOrganizationViewModel organization = GetActiveOrganization() as WorkspaceOrganizationViewModel;

			return organization != null && organization.OrganizationKind == OrganizationKind.TemplateOrganization;
		}

		public bool CurrentUserIsProjectAdminInContext()
		{
			ProjectViewModel project = GetActiveProject() as ProjectViewModel;

			return project != null && project.CurrentUserIsProjectAdministrator;
		}

		/// <summary>
		/// Reports true only for an active project; projectKind stays None otherwise.
		/// </summary>
		public bool TryGetProjectKindOfActiveContext(out ProjectKind projectKind)
		{
			projectKind = ProjectKind.None;

			ProjectViewModel project = GetActiveProject() as ProjectViewModel;

			if (project != null)
			{
				projectKind = project.ProjectKind;
				return true;
			}
			
			return false;
		}

		/// <summary>
		/// The cached hierarchy is split on '|' and must contain the name exactly, e.g.
		/// "Base|Program" matches "Program" but "Programs" does not. A missing stereotype or cache
		/// entry gives false.
		/// </summary>
		private static bool IsOfStereoType(ViewModel viewModel, string stereoTypeName)
		{
			if (viewModel == null || viewModel.EntityId == null || string.IsNullOrEmpty(viewModel.EntityId.StereoTypeId))
			{
				return false;
			}

			string stereoTypes = ApplicationService.WorkspaceMenu.GetStereoTypeHierarchyFromCache(viewModel.EntityId.StereoTypeId);

			if (stereoTypes == null)
			{
				return false;
			}

			return stereoTypes.Split('|').Contains(stereoTypeName);
		}

		/// <summary>
		/// Refreshes every pane of the active workspace. Each pane's content is refreshed with its
		/// loaded children, except content that has no entity id or is already refreshing.
		/// </summary>
		public static void RefreshActivePanes()
		{
			if (ApplicationService.Application == null)
			{
				return;
			}

			WorkspaceViewModel workspaceViewModel = ApplicationService.Application.ActiveWorkspace as WorkspaceViewModel;

			if (workspaceViewModel == null)
			{
				return;
			}

			foreach (WorkspacePaneContentViewModel pane in workspaceViewModel.GetAllWorkspacePaneContents())
			{
				if (pane.Content != null)
				{
					//HINT:    Refreshing the messenger pane is convenient when it lost its connection to the messenger channel

					if (pane.Content.GetType().FullName == "Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewModels.MessengerViewModel")
					{
						// The messenger pane is refreshed and then replaced by the application's
						// current messenger view model rather than reloaded.
						pane.Content.Refresh(false);
						pane.Content = ApplicationService.Messenger.ToViewModel();
					} 
					else if (pane.Content.EntityId != null && !pane.Content.IsRefreshing)
					{
						ViewModelService.RefreshViewModelsWithAllLoadedChildren(new[] { pane.Content });
					}
				}
			}
		}

		/// <summary>
		/// Null when there is no active database user, so callers can tell "no user" from a user
		/// with no rights.
		/// </summary>
		public ExportImportRights? GetActiveDatabaseUserExportImportRights()
		{
			IActiveDatabaseUser activeDatabaseUser = ApplicationService.ActiveDatabaseUser;

			if (activeDatabaseUser == null)
			{
				return null;
			}

			return activeDatabaseUser.ExportImportRights;
		}

		/// <summary>
		/// Null when no user is active.
		/// </summary>
		public ExportImportRights? GetActiveUserExportImportRights()
		{
			IActiveUser activeUser = ApplicationService.ActiveUser;

			if (activeUser == null)
			{
				return null;
			}

			return activeUser.ExportImportRights;
		}

		/// <summary>
		/// Null when there is no active project or its project user is not a
		/// CurrentProjectUserViewModel.
		/// </summary>
		public ExportImportRights? GetActiveProjectUserExportImportRights()
		{
			CurrentProjectUserViewModel activeProjectUser = GetActiveProjectUser() as CurrentProjectUserViewModel;

			if (activeProjectUser == null)
			{
				return null;
			}

			return activeProjectUser.ExportImportRights;
		}

		/// <summary>
		/// Refreshes the stereotype cache of the active project, or of the active organization when
		/// no project is active; with neither it does nothing. Refresh errors are swallowed.
		/// </summary>
		public void RefreshStereoTypeCache(bool executeAsync)
		{
			IEnumerable<CachedStereoTypeViewModel> stereoTypeViewModel = null;

			ProjectViewModel projectViewModel = GetActiveProject() as ProjectViewModel;

			if (projectViewModel != null)
			{
				stereoTypeViewModel = projectViewModel.StereoTypeCache;
			}
			else
			{
				WorkspaceOrganizationViewModel organizationViewModel = GetActiveOrganization() as WorkspaceOrganizationViewModel;

				if (organizationViewModel != null)
				{
					stereoTypeViewModel = organizationViewModel.StereoTypeCache;
				}
			}

			if (stereoTypeViewModel == null)
			{
				return;
			}

			try
			{
				ViewModelService.RefreshViewModelsWithAllLoadedChildren(stereoTypeViewModel, executeAsync);
			}
			catch
			{
				//HINT: Should not be called out of an organization or project context, possibly on login screen. It's ok ... ;)
			}
		}
	}
}
