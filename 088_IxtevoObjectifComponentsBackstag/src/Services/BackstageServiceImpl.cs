/*
 * Builds and switches the backstage menus and loads the backstage content, working on the shared
 * state held by ApplicationService. Each menu method converts ApplicationService.BackstageMenu to
 * a BackstageMenuViewModel, attaches newly initialized menu view models and sets ActiveMenu;
 * initializing the project menu clears the organization menu and the other way round.
 * LoadUserBoard chooses the dashboard or the user board from the application settings and fetches
 * content through named service operations. A Deleted subscription on a loaded dashboard reloads
 * the board through BackstageService. LoadLastOrSelectedContext opens a project or organization
 * workspace chosen from the settings, setting WorkspaceIsVisible around the attempt.
 */
using System;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Services
{
    public class BackstageServiceImpl : IBackstageService
    {
        #region IBackstageService Implementation

        /// <summary>
        /// Only picks which existing menu is active: database or organization admins get the create
        /// menu and everyone else the system menu. Nothing changes when the conversion yields null.
        /// </summary>
        public void ActivateCreateMenu()
        {
            BackstageMenuViewModel backstageMenuViewModel = ApplicationService.BackstageMenu.ToBackstageMenuViewModel();

            if (backstageMenuViewModel == null)
            {
                return;
            }

            if (ApplicationService.IsActiveUserDatabaseOrOrgAdmin)
            {
                backstageMenuViewModel.ActiveMenu = backstageMenuViewModel.CreateMenu;
            }
            else
            {
                backstageMenuViewModel.ActiveMenu = backstageMenuViewModel.SystemMenu;
            }
        }

        /// <summary>
        /// Clears both context menus while leaving the system menu and ActiveMenu as they are.
        /// </summary>
        public void DisposeMenusForContext()
        {
            var bsmvm = ApplicationService.BackstageMenu.ToBackstageMenuViewModel();
            bsmvm.ProjectMenu = null;
            bsmvm.OrganizationMenu = null;
        }

        /// <summary>
        /// Makes an organization the context. The project menu is cleared first, then the
        /// organization menu is stored before the settings, import, export and share submenus are
        /// attached through the OrganizationMenu property, so that assignment must come first.
        /// Every menu gets the same entity id, owner id and backstage menu through Init, and the
        /// organization menu is activated last.
        /// </summary>
        public void InitOrganizationMenu(EntityId entityId, EntityId ownerEntityId, OrganizationKind organizationKind)
        {
            BackstageMenuViewModel backstageMenuViewModel = ApplicationService.BackstageMenu.ToBackstageMenuViewModel();
            backstageMenuViewModel.ProjectMenu = null;

            // OrganizationKind is set in the initializer, so it is already in place when Init
            // runs.
            OrganizationMenuViewModel organizationMenuViewModel = new OrganizationMenuViewModel{OrganizationKind = organizationKind};
            organizationMenuViewModel.Init(entityId, ownerEntityId, backstageMenuViewModel);
            backstageMenuViewModel.OrganizationMenu = organizationMenuViewModel;

            OrganizationSettingsMenuViewModel organizationSettingsMenuViewModel = new OrganizationSettingsMenuViewModel();
            organizationSettingsMenuViewModel.Init(entityId, ownerEntityId, backstageMenuViewModel);
            backstageMenuViewModel.OrganizationMenu.OrganizationSettingsMenu = organizationSettingsMenuViewModel;

            OrganizationImportMenuViewModel organizationImportMenuViewModel = new OrganizationImportMenuViewModel();
            organizationImportMenuViewModel.Init(entityId, ownerEntityId, backstageMenuViewModel);
            backstageMenuViewModel.OrganizationMenu.OrganizationImportMenu = organizationImportMenuViewModel;

            OrganizationExportMenuViewModel organizationExportMenuViewModel = new OrganizationExportMenuViewModel();
            organizationExportMenuViewModel.Init(entityId, ownerEntityId, backstageMenuViewModel);
            backstageMenuViewModel.OrganizationMenu.OrganizationExportMenu = organizationExportMenuViewModel;

            OrganizationShareMenuViewModel organizationShareMenuViewModel = new OrganizationShareMenuViewModel();
            organizationShareMenuViewModel.Init(entityId, ownerEntityId, backstageMenuViewModel);
            backstageMenuViewModel.OrganizationMenu.OrganizationShareMenu = organizationShareMenuViewModel;

            backstageMenuViewModel.ActiveMenu = backstageMenuViewModel.OrganizationMenu;
        }

        /// <summary>
        /// Project counterpart of InitOrganizationMenu: the organization menu is cleared, and the
        /// project menu is stored before its settings, import, export, share and revision submenus
        /// are attached through the ProjectMenu property, then activated. The stereotype hierarchy
        /// string goes to the project menu and to the revision menu.
        /// </summary>
        public void InitProjectMenu(EntityId entityId, EntityId ownerEntityId, ProjectKind projectKind, string projectStereoTypeHierarchy)
        {
            BackstageMenuViewModel backstageMenuViewModel = ApplicationService.BackstageMenu.ToBackstageMenuViewModel();
            backstageMenuViewModel.OrganizationMenu = null;

            ProjectMenuViewModel projectMenuViewModel = new ProjectMenuViewModel{ProjectKind = projectKind, StereoTypeHierarchy = projectStereoTypeHierarchy};
            projectMenuViewModel.Init(entityId, ownerEntityId, backstageMenuViewModel);
            backstageMenuViewModel.ProjectMenu = projectMenuViewModel;

            ProjectSettingsMenuViewModel projectSettingsMenuViewModel = new ProjectSettingsMenuViewModel();
            projectSettingsMenuViewModel.Init(entityId, ownerEntityId, backstageMenuViewModel);
            backstageMenuViewModel.ProjectMenu.ProjectSettingsMenu = projectSettingsMenuViewModel;

            ProjectImportMenuViewModel projectImportMenuViewModel = new ProjectImportMenuViewModel();
            projectImportMenuViewModel.Init(entityId, ownerEntityId, backstageMenuViewModel);
            backstageMenuViewModel.ProjectMenu.ProjectImportMenu = projectImportMenuViewModel;

            ProjectExportMenuViewModel projectExportMenuViewModel = new ProjectExportMenuViewModel();
            projectExportMenuViewModel.Init(entityId, ownerEntityId, backstageMenuViewModel);
            backstageMenuViewModel.ProjectMenu.ProjectExportMenu = projectExportMenuViewModel;

            ProjectShareMenuViewModel projectShareMenuViewModel = new ProjectShareMenuViewModel();
            projectShareMenuViewModel.Init(entityId, ownerEntityId, backstageMenuViewModel);
            backstageMenuViewModel.ProjectMenu.ProjectShareMenu = projectShareMenuViewModel;

            // The revision menu is the only submenu that also receives the stereotype hierarchy.
            ProjectRevisionMenuViewModel projectRevisionMenuViewModel = new ProjectRevisionMenuViewModel{StereoTypeHierarchy = projectStereoTypeHierarchy};
            projectRevisionMenuViewModel.Init(entityId, ownerEntityId, backstageMenuViewModel);
            backstageMenuViewModel.ProjectMenu.ProjectRevisionMenu = projectRevisionMenuViewModel;

            backstageMenuViewModel.ActiveMenu = backstageMenuViewModel.ProjectMenu;
        }

        /// <summary>
        /// The system menu for the given id is built with its settings menu attached, then
        /// activated; the context menus stay as they are.
        /// </summary>
        public void InitSystemMenu(EntityId entityId, EntityId ownerEntityId)
        {
            BackstageMenuViewModel backstageMenuViewModel = ApplicationService.BackstageMenu.ToBackstageMenuViewModel();

            SystemMenuViewModel systemMenuViewModel = new SystemMenuViewModel();
            systemMenuViewModel.Init(entityId, ownerEntityId, backstageMenuViewModel);
            // SystemMenu must be assigned here, because the settings menu below is attached
            // through it.
            backstageMenuViewModel.SystemMenu = systemMenuViewModel;

            SystemSettingsMenuViewModel systemSettingsMenuViewModel = new SystemSettingsMenuViewModel();
            systemSettingsMenuViewModel.Init(entityId, ownerEntityId, backstageMenuViewModel);
            backstageMenuViewModel.SystemMenu.SystemSettingsMenu = systemSettingsMenuViewModel;

            backstageMenuViewModel.ActiveMenu = backstageMenuViewModel.SystemMenu;
        }

        /// <summary>
        /// Fills the backstage content according to BackstageContentKind: ShowDashBoard loads the
        /// dashboard, while ShowDefault and ShowUserBoard load the user board. Any other kind
        /// leaves the content unchanged. A wait cursor is forced for the whole load and reset in
        /// finally, so it is restored even when loading throws. Exceptions are reported to
        /// ErrorProvider instead of reaching the caller.
        /// </summary>
        public void LoadUserBoard()
        {
            Ixtevo.RiaFramework.RiaViewModel.ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));

            try
            {
                switch (ApplicationService.ApplicationSettings.BackstageContentSettings.BackstageContentKind)
                {
                    case BackstageContentKind.ShowDashBoard:

                        LoadDashBoardContent();

                        break;

                    case BackstageContentKind.ShowDefault:
                    case BackstageContentKind.ShowUserBoard:

                        LoadUserBoardContent();

                        break;
                }
            }
            catch (Exception exc)
            {
                ErrorProvider.Instance.AddError(exc);
            }
            finally
            {
                Ixtevo.RiaFramework.RiaViewModel.ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>
        /// Calls the GetUserBoard operation of the user board service, named by type string, with
        /// the application view model, and puts the result in place of the current backstage
        /// content.
        /// </summary>
        private void LoadUserBoardContent()
        {
            ApplicationService.Backstage.BackstageContent = RiaFramework.RiaViewModel.ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.UserBoardService", "GetUserBoard", ApplicationService.Application.ToViewModel());
        }

        private void LoadDashBoardContent()
        {
            // With no configured dashboard id, the user board is shown instead.
            if (ApplicationService.ApplicationSettings.BackstageContentSettings.ContentDashBoardId == null)
            {
                LoadUserBoardContent();

                return;
            }

            // Skips the load when the shown content is already this dashboard: content must exist,
            // must not be an endpoint selection, must have an id, and that id must match the
            // configured one ignoring version. For example, ids for the same dashboard at versions
            // 2 and 1 count as equal, so nothing is reloaded.
            if (ApplicationService.Backstage.BackstageContent != null && ApplicationService.Backstage.BackstageContent is not EndpointSelectionViewModel && ApplicationService.Backstage.BackstageContent.EntityId != null && EntityId.AreEqualIgnoreVersion(ApplicationService.ApplicationSettings.BackstageContentSettings.ContentDashBoardId, ApplicationService.Backstage.BackstageContent.EntityId))
            {
                return;
            }

            // The dashboard is fetched by its configured id through the reporting dashboard
            // service operation.
            ViewModel contextViewModel = Ixtevo.RiaFramework.RiaViewModel.ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoardService", "QueryBackstageContentDashboard", ApplicationService.Application.ToViewModel(), ApplicationService.ApplicationSettings.BackstageContentSettings.ContentDashBoardId);

            ApplicationService.Backstage.BackstageContent = null; //To ensure dispose of old

            ApplicationService.Backstage.BackstageContent = contextViewModel;

            // When this dashboard raises Deleted, BackstageContent_Deleted decides whether to
            // reload.
            contextViewModel.Deleted += BackstageContent_Deleted;
        }

        /// <summary>
        /// Acts only if the sender is still the current backstage content, so a dashboard that has
        /// already been replaced is ignored. Settings are reloaded before LoadUserBoard, so the
        /// content kind and dashboard id it reads are current, and the board is reloaded only while
        /// the workspace is hidden. Exceptions here are caught and dropped, unlike in
        /// LoadUserBoard, which reports them.
        /// </summary>
        private void BackstageContent_Deleted(object sender, EventArgs e)
        {
            try
            {
                if (sender is ViewModel vm && ApplicationService.Backstage.BackstageContent == vm)
                {
                    ApplicationService.LoadApplicationSettings();

                    if (!ApplicationService.WorkspaceIsVisible)
                    {
                        BackstageService.LoadUserBoard();
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Opens a context after login according to OpenContextKind: the last opened context,
        /// fetched from the workspace service, or the configured OpenContextIdAfterLogin. Other
        /// kinds, a null id, or an id already shown as backstage content open nothing. Only project
        /// and organization entity types are opened; any other type is ignored.
        /// </summary>
        public void LoadLastOrSelectedContext()
        {
            EntityId contextId = null;

            switch (ApplicationService.ApplicationSettings.BackstageContentSettings.OpenContextKind)
            {
                case OpenContextKind.ShowLastOpened:

                    contextId = GetLastOpenedContextId();

                    break;

                case OpenContextKind.ShowSelectedContext:

                    contextId = ApplicationService.ApplicationSettings.BackstageContentSettings.OpenContextIdAfterLogin;

                    break;
            }

            if (contextId == null)
            {
                return;
            }

            // Same already-shown test as in LoadDashBoardContent, comparing ids without version.
            if (ApplicationService.Backstage.BackstageContent != null && ApplicationService.Backstage.BackstageContent is not EndpointSelectionViewModel && ApplicationService.Backstage.BackstageContent.EntityId != null && EntityId.AreEqualIgnoreVersion(contextId, ApplicationService.Backstage.BackstageContent.EntityId))
            {
                return;
            }

            if (contextId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Project")
            {
                Ixtevo.RiaFramework.RiaViewModel.ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(UserBoardTileViewModel));

                try
                {
                    // The workspace is made visible before the open and hidden again if
                    // OpenProjectWorkspace returns false, so visibility matches the outcome.
                    ApplicationService.WorkspaceIsVisible = true;

                    if (!WorkspaceService.OpenProjectWorkspace(contextId))
                    {
                        ApplicationService.WorkspaceIsVisible = false;
                    }
                }
                finally
                {
                    // The cursor is reset even if opening throws; the exception itself is not
                    // caught here and reaches the caller.
                    Ixtevo.RiaFramework.RiaViewModel.ViewModelService.CursorService.ResetOverrideCursor();
                }
            }
            else if (contextId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization")
            {
                Ixtevo.RiaFramework.RiaViewModel.ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(UserBoardTileViewModel));

                try
                {
                    // Same visible-then-revert pattern as the project branch, using
                    // OpenOrganizationWorkspace.
                    ApplicationService.WorkspaceIsVisible = true;

                    if (!WorkspaceService.OpenOrganizationWorkspace(contextId))
                    {
                        ApplicationService.WorkspaceIsVisible = false;
                    }
                }
                finally
                {
                    Ixtevo.RiaFramework.RiaViewModel.ViewModelService.CursorService.ResetOverrideCursor();
                }
            }
        }

        /// <summary>
        /// Asks the workspace service operation for the last opened context and returns its
        /// EntityId. When the operation returns null this is null too, which the caller treats as
        /// nothing to open.
        /// </summary>
        private EntityId GetLastOpenedContextId()
        {
            var lastOpenedContextId = Ixtevo.RiaFramework.RiaViewModel.ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceServices.WorkspaceService", "GetLastOpenedContextId", ApplicationService.Application.ToViewModel());

            return lastOpenedContextId?.EntityId;
        }

        #endregion
    }
}
