/*
 * Rebuilds the workspace's pane tree from a stored layout string. Init takes the string from the
 * active project, or else from the active organization. It uses the layout for the active profile
 * when one is set, and otherwise the default layout only when no profiles exist. After the string
 * deserializes, the current top-level panes are removed. CreatePaneFromSettings then recreates
 * each pane and its sub-panes recursively in Position order and caches every pane and pane content
 * it creates.
 */
using System;
using System.Linq;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Extensions;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Settings;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Extensions;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
    /// <summary>
    /// This <see cref="Ixtevo.RiaFramework.RiaViewModel.Commands.ViewModelCommand{T}"/> loads the layout from settings.
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.Write)]
    [CommandPosition(600)]
    public class WorkspaceViewLoadLayoutFromSettingsCommand : ViewModelCommand<WorkspaceViewModel>
    {
        /// <inheritdoc/>
        public override void Execute(WorkspaceViewModel contextViewModel, object contextView)
        {
            Init(contextViewModel, contextView);
        }

        /// <summary>
        /// This method loads the layout from settings.
        /// </summary>
        /// <param name="contextViewModel">The contents of this <see cref="Ixtevo.RiaFramework.RiaViewModel.Commands.ViewModelCommand{T}"/></param>
        /// <param name="contextView">The context view</param>
        public void Init(WorkspaceViewModel contextViewModel, object contextView)
        {
            var workspaceMenu = ApplicationService.WorkspaceMenu.ToWorkspaceMenuViewModel();

            // A workspace menu that converts to null ends the command with the layout unchanged.
            if (workspaceMenu == null) return;

            string serializedString = null;

            // The project takes precedence: when ActiveProject is set, the organization is never
            // consulted, even if the project yields no layout.
            if (workspaceMenu.ActiveProject != null)
            {
                if (ApplicationService.ActiveProfile != null)
                {
                    serializedString = workspaceMenu.ActiveProject.GetLayout(ApplicationService.ActiveProfile.ToViewModel());
                }
                else if (workspaceMenu.ActiveProject.ProjectSettings != null &&
                    workspaceMenu.ActiveProject.Profiles.Count == 0)
                {
                    // With profiles defined but none active, serializedString stays null and the
                    // method returns at the blank check below.
                    serializedString = workspaceMenu.ActiveProject.ProjectSettings.DefaultLayout;
                }
            }
            else if (workspaceMenu.ActiveOrganization != null)
            {
                if (ApplicationService.ActiveProfile != null)
                {
                    serializedString = workspaceMenu.ActiveOrganization.GetLayout(ApplicationService.ActiveProfile.ToViewModel());
                }
                else if (workspaceMenu.ActiveOrganization.OrganizationSettings != null &&
                    workspaceMenu.ActiveOrganization.Profiles.Count == 0)
                {
                    serializedString = workspaceMenu.ActiveOrganization.OrganizationSettings.DefaultLayout;
                }
            }

            // The checks before ClearLayout mean a missing, blank or unparsable layout leaves the
            // current panes in place instead of an empty workspace.
            if (string.IsNullOrWhiteSpace(serializedString)) return;

            var workspaceLayoutSettings = WorkspaceLayoutSettings.CreateFromSerializedString(serializedString);

            if (workspaceLayoutSettings == null) return;

            ClearLayout(contextViewModel);

            foreach (var paneSettings in workspaceLayoutSettings.WorkspacePanes.OrderBy(p => p.Position))
            {
                CreatePaneFromSettings(contextViewModel, paneSettings);
            }
        }

        private void ClearLayout(WorkspaceViewModel workspaceViewModel)
        {
            // ToList snapshots the panes first, so the loop does not enumerate the collection
            // RemovePane may modify.
            foreach (var workspacePaneViewModel in workspaceViewModel.WorkspacePanes.ToList())
            {
                workspaceViewModel.RemovePane(workspacePaneViewModel);
            }
        }

        /// <summary>
        /// The recursion only ever passes a WorkspaceViewModel or WorkspacePaneViewModel, so the
        /// exception is reached only by other callers.
        /// </summary>
        private WorkspacePaneViewModel CreatePaneFromSettings(ViewModel parentViewModel, WorkspacePaneSettings paneSettings)
        {
            WorkspacePaneViewModel workspacePaneViewModel;

            if (parentViewModel is WorkspaceViewModel workspaceViewModel)
            {
                workspacePaneViewModel = workspaceViewModel.CreateWorkspacePane(paneSettings.PaneKind);
            }
            else if (parentViewModel is WorkspacePaneViewModel workspacePaneViewModelParent)
            {
                workspacePaneViewModel = workspacePaneViewModelParent.CreateWorkspacePane(paneSettings.PaneKind);
            }
            else
            {
                throw new ArgumentException("ViewModel must be WorkspaceViewModel or WorkspacePaneViewModel", nameof(parentViewModel));
            }

            ViewModelCache.CacheViewModel(workspacePaneViewModel);

            workspacePaneViewModel.Position = paneSettings.Position;
            workspacePaneViewModel.SplitterOrientation = paneSettings.SplitterOrientation;
            workspacePaneViewModel.Settings = paneSettings;

            // Sub-panes are built before this pane's contents, each sorted by Position, so the
            // nesting matches the saved tree.
            foreach (var subPaneSettings in paneSettings.WorkspacePanes.OrderBy(p => p.Position))
            {
                CreatePaneFromSettings(workspacePaneViewModel, subPaneSettings);
            }

            foreach (var paneContentSettings in paneSettings.WorkspacePaneContents)
            {
                var workspacePaneContentViewModel = CreatePaneContentFromSettings(workspacePaneViewModel, paneContentSettings);

                //restore the active pane content view model instance id

                if (workspacePaneContentViewModel != null && paneContentSettings.PaneContentInstanceId == paneSettings.ActiveContentInstanceId)
                {
                    // A restored content gets a fresh InstanceId, so the stored active id is
                    // replaced with the new one. For example, if the saved active id matches the
                    // second content, the setting ends up holding that content's new id.
                    // paneSettings is the same object assigned to Settings above, so the pane sees
                    // the updated id.
                    paneSettings.ActiveContentInstanceId = workspacePaneContentViewModel.InstanceId;
                }
            }

            return workspacePaneViewModel;
        }

        private WorkspacePaneContentViewModel CreatePaneContentFromSettings(WorkspacePaneViewModel paneViewModel, WorkspacePaneContentSettings paneContentSettings)
        {
            // The content view model is null here: the pane content holds only name, stereotype
            // hierarchy and settings. Run in that state, WorkspaceViewRemoveInvalidContentsCommand
            // would treat it as invalid and remove it.
            var workspacePaneContentViewModel = paneViewModel.CreatePaneContent(null);

            workspacePaneContentViewModel.Name = paneContentSettings.Name;
            workspacePaneContentViewModel.StereoTypeHierarchy = paneContentSettings.StereoTypeHierarchy;

            workspacePaneContentViewModel.Settings = paneContentSettings;
            // Caching comes after Settings is assigned, so the cached instance already carries its
            // settings.
            ViewModelCache.CacheViewModel(workspacePaneContentViewModel);

            return workspacePaneContentViewModel;
        }
    }
}
