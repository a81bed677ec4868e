/*
 * Rebuilds a workspace's pane tree from a serialized layout string stored on the active project
 * or, when there is none, on the active organization. Both public loaders pick the string using
 * the same precedence. They parse it into WorkspaceLayoutSettings, remove every existing pane, and
 * then create panes recursively in ascending Position order together with their contents, caching
 * each new view model. LoadSwitchLayoutFromSettings also reads a stored previous layout. When one
 * exists, it moves all designer content from that layout into the current layout's designer
 * splitter before building, and on the desktop client it drops the OutlookBar pane. An empty or
 * unparseable layout leaves the existing panes untouched because clearing happens only after a
 * layout object exists.
 */
using System;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Extensions;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Services;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Settings;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Constants = Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.Constants;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Helpers
{
    public static class WorkspaceLayoutHelper
    {
        /// <summary>
        /// The project wins over the organization. Inside either one, an active profile's layout is
        /// used when there is an active profile. Otherwise the default layout is used only if no
        /// profiles are defined, so with profiles but no active profile nothing is loaded.
        /// </summary>
        public static void LoadLayoutFromSettings(WorkspaceViewModel contextViewModel, ProjectViewModel activeProject, WorkspaceOrganizationViewModel activeOrganization)
        {
            string layoutSettings = null;
            if (activeProject != null)
            {
                if (ApplicationService.ActiveProfile != null)
                {
                    layoutSettings = activeProject.GetLayout(ApplicationService.ActiveProfile.ToViewModel());
                }
                else if (activeProject.ProjectSettings != null && activeProject.Profiles.Count == 0)
                {
                    layoutSettings = activeProject.ProjectSettings.DefaultLayout;
                }
            }
            else if (activeOrganization != null)
            {
                if (ApplicationService.ActiveProfile != null)
                {
                    layoutSettings = activeOrganization.GetLayout(ApplicationService.ActiveProfile.ToViewModel());
                }
                else if (activeOrganization.OrganizationSettings != null && activeOrganization.Profiles.Count == 0)
                {
                    layoutSettings = activeOrganization.OrganizationSettings.DefaultLayout;
                }
            }

            // A missing or whitespace layout returns before ClearLayout, so the current panes stay
            // as they are.
            if (string.IsNullOrWhiteSpace(layoutSettings))
                return;

            var workspaceLayoutSettings = WorkspaceLayoutSettings.CreateFromSerializedString(layoutSettings);
            // A null parse result also returns before anything is cleared.
            if (workspaceLayoutSettings == null)
                return;

            ClearLayout(contextViewModel);

            // Top-level panes are created in ascending Position order; nested panes are ordered
            // the same way inside CreatePaneFromSettings.
            foreach (var workspacePaneSettings in workspaceLayoutSettings.WorkspacePanes.OrderBy(p => p.Position))
                // Recursive creation through each child pane of designer, contents and its children 
                CreatePaneFromSettings(contextViewModel, workspacePaneSettings);
        }

        /// <summary>
        /// Layouts are chosen with the same precedence as LoadLayoutFromSettings, but the previous
        /// layout is read from the same source as the current one.
        /// </summary>
        public static void LoadSwitchLayoutFromSettings(WorkspaceViewModel contextViewModel, ProjectViewModel activeProject, WorkspaceOrganizationViewModel activeOrganization)
        {
            string currentLayoutSettings = null;
            string previousLayoutSettings = null;
            if (activeProject != null)
            {
                if (ApplicationService.ActiveProfile != null)
                {
                    currentLayoutSettings = activeProject.GetLayout(ApplicationService.ActiveProfile.ToViewModel());
                    previousLayoutSettings = activeProject.GetPreviousLayout(ApplicationService.ActiveProfile.ToViewModel());
                }
                else if (activeProject.ProjectSettings != null && activeProject.Profiles.Count == 0)
                {
                    currentLayoutSettings = activeProject.ProjectSettings.DefaultLayout;
                    previousLayoutSettings = activeProject.ProjectSettings.DefaultPreviousLayout;
                }
            }
            else if (activeOrganization != null)
            {
                if (ApplicationService.ActiveProfile != null)
                {
                    currentLayoutSettings = activeOrganization.GetLayout(ApplicationService.ActiveProfile.ToViewModel());
                    previousLayoutSettings = activeOrganization.GetPreviousLayout(ApplicationService.ActiveProfile.ToViewModel());
                }
                else if (activeOrganization.OrganizationSettings != null && activeOrganization.Profiles.Count == 0)
                {
                    currentLayoutSettings = activeOrganization.OrganizationSettings.DefaultLayout;
                    previousLayoutSettings = activeOrganization.OrganizationSettings.DefaultPreviousLayout;
                }
            }

            // When the current layout is empty, the previous layout takes its place. When both are
            // empty, the method returns and leaves the panes unchanged.
            if (string.IsNullOrWhiteSpace(currentLayoutSettings))
            {
                if (string.IsNullOrWhiteSpace(previousLayoutSettings))
                    return;

                // If there is no current layout, use the stored previous layout
                currentLayoutSettings = previousLayoutSettings;
            }

            var currentLayoutSettingsObject = WorkspaceLayoutSettings.CreateFromSerializedString(currentLayoutSettings);

            // Merging runs whenever a previous layout exists, including when the current string
            // was replaced by it above. In that case the layout's designer content is merged with
            // itself.
            if (!string.IsNullOrWhiteSpace(previousLayoutSettings))
            {

                // On the desktop client kind, the first OutlookBar pane is dropped from the
                // current layout before the designer content is replaced.
                if (RiaServiceConnection.ClientKind == ClientKind.Client)
                {
                    var workspacePaneSettings = currentLayoutSettingsObject.WorkspacePanes.FirstOrDefault(pane => pane.PaneKind == Constants.WorkspacePaneKind.OutlookBar);
                    currentLayoutSettingsObject.WorkspacePanes.Remove(workspacePaneSettings);
                }

                var previousLayoutSettingsObject = WorkspaceLayoutSettings.CreateFromSerializedString(previousLayoutSettings);

                // The returned object is the same current layout instance, modified in place.
                currentLayoutSettingsObject = ReplaceContentWithPreviousContent(currentLayoutSettingsObject, previousLayoutSettingsObject);
            }

            var workspaceLayoutSettings = currentLayoutSettingsObject;
            if (workspaceLayoutSettings == null)
                return;

            ClearLayout(contextViewModel);

            foreach (var workspacePaneSettings in workspaceLayoutSettings.WorkspacePanes.OrderBy(p => p.Position))
                // Recursive creation through each child pane of designer, contents and its children 
                CreatePaneFromSettings(contextViewModel, workspacePaneSettings);
        }


        /// <summary>
        /// The panes are copied with ToList first because RemovePane changes WorkspacePanes, which
        /// would invalidate an enumeration over the live collection.
        /// </summary>
        private static void ClearLayout(WorkspaceViewModel workspaceViewModel)
        {
            foreach (var workspacePaneViewModel in workspaceViewModel.WorkspacePanes.ToList())
                workspaceViewModel.RemovePane(workspacePaneViewModel);
        }


        /// <summary>
        /// The parent must be the workspace itself or another pane; any other view model throws
        /// ArgumentException. Child panes are created before this pane's contents, and both are
        /// attached to the new pane.
        /// </summary>
        private static WorkspacePaneViewModel CreatePaneFromSettings(ViewModel parentViewModel, WorkspacePaneSettings paneSettings)
        {
            WorkspacePaneViewModel workspacePaneViewModel;
            if (parentViewModel is WorkspaceViewModel)
                workspacePaneViewModel = ((WorkspaceViewModel)parentViewModel).CreateWorkspacePane(paneSettings.PaneKind);
            else if (parentViewModel is WorkspacePaneViewModel)
                workspacePaneViewModel = ((WorkspacePaneViewModel)parentViewModel).CreateWorkspacePane(paneSettings.PaneKind);
            else
                throw new ArgumentException("ViewModel must be WorkspaceViewModel or WorkspacePaneViewModel", nameof(parentViewModel));

            // Cache this viewmodel on client side locally to match up the server id below
            ViewModelCache.CacheViewModel(workspacePaneViewModel);

            // Settings holds the same paneSettings object, so the ActiveContentInstanceId rewrite
            // below is also visible through workspacePaneViewModel.Settings.
            workspacePaneViewModel.Position = paneSettings.Position;
            workspacePaneViewModel.SplitterOrientation = paneSettings.SplitterOrientation;
            workspacePaneViewModel.Settings = paneSettings;

            // Recursion for Child Panes (Splitter or Designer)
            foreach (var childPaneSettings in paneSettings.WorkspacePanes.OrderBy(p => p.Position))
                CreatePaneFromSettings(workspacePaneViewModel, childPaneSettings);

            // Pane contents go into the same pane
            foreach (var paneContentSettings in paneSettings.WorkspacePaneContents)
            {
                // When a content's saved instance id equals the pane's saved active id, the active
                // id is replaced by the new view model's InstanceId. The settings then point at
                // the freshly created content instead of the old one.
                var workspacePaneContentViewModel = CreatePaneContentFromSettings(workspacePaneViewModel, paneContentSettings);
                if (workspacePaneContentViewModel != null &&
                    paneContentSettings.PaneContentInstanceId == paneSettings.ActiveContentInstanceId)
                {
                    // Sets the correct id for this pane's ActiveContentId
                    paneSettings.ActiveContentInstanceId = workspacePaneContentViewModel.InstanceId;
                }
            }
            // Only the recursive calls return into a pane. The top-level callers ignore the
            // returned value.
            return workspacePaneViewModel;
        }

        /// <summary>
        /// The content type name is set only when a serialization id is present and SerializationId
        /// can parse a type name from it. Otherwise the value set by CreatePaneContent is kept.
        /// </summary>
        private static WorkspacePaneContentViewModel CreatePaneContentFromSettings(WorkspacePaneViewModel paneViewModel, WorkspacePaneContentSettings paneContentSettings)
        {
            var workspacePaneContentViewModel = paneViewModel.CreatePaneContent();

            var serializationId = paneContentSettings.ContentViewSerializationId;
            if (!string.IsNullOrEmpty(serializationId))
            {
                string typeFullName;
                if (SerializationId.TryParseViewModelTypeFullName(serializationId, out typeFullName))
                {
                    workspacePaneContentViewModel.ContentViewModelTypeFullName = typeFullName;
                }
            }

            workspacePaneContentViewModel.Name = paneContentSettings.Name;
            workspacePaneContentViewModel.StereoTypeHierarchy = paneContentSettings.StereoTypeHierarchy;
            workspacePaneContentViewModel.Settings = paneContentSettings;

            /* Cache this viewmodel on client side locally to match up the server id below */
            ViewModelCache.CacheViewModel(workspacePaneContentViewModel);

            return workspacePaneContentViewModel;
        }


        /// <summary>
        /// Moves every content of the previous layout's designer splitter into the current layout's
        /// designer splitter and removes that splitter's child panes. For example, previous child
        /// panes A (active 5, contents a1, a2) and B (active 7, contents b1) yield one splitter
        /// with active 5 and contents [a1, a2, b1]. The current layout is returned unchanged when
        /// either designer pane or the previous splitter is missing.
        /// </summary>
        private static WorkspaceLayoutSettings ReplaceContentWithPreviousContent(WorkspaceLayoutSettings workspaceLayoutSettings, WorkspaceLayoutSettings previousWorkspaceLayoutSettings)
        {
            var previousWorkspaceLayoutContents = new System.Collections.Generic.List<WorkspacePaneContentSettings>();
            // The active id starts at 0 and is taken from the first pane visited. Later panes
            // overwrite it only while it is still 0, so a null picked first is kept.
            long? previousActiveContentInstance = 0;
            var previousWorkspaceLayoutDesignerPane = previousWorkspaceLayoutSettings.WorkspacePanes.FirstOrDefault(p => p.PaneKind == Constants.WorkspacePaneKind.WorkspacePaneDesigner);

            if (previousWorkspaceLayoutDesignerPane != null)
            {
                // This takes the first Splitter child of the previous designer pane; only that
                // splitter is read.
                var previousWorkspaceLayoutPane = previousWorkspaceLayoutDesignerPane.WorkspacePanes.FindAll(p => p.PaneKind == Constants.WorkspacePaneKind.Splitter).ToList().FirstOrDefault();

                if (previousWorkspaceLayoutPane != null)
                {
                    if (previousWorkspaceLayoutPane.WorkspacePanes.Count > 0)
                    {
                        // Contents are gathered at most two levels below the splitter. A child
                        // with its own children contributes only its grandchildren's contents, and
                        // a leaf child contributes its own contents.
                        foreach (var previousPane in previousWorkspaceLayoutPane.WorkspacePanes)
                        {
                            if (previousPane.WorkspacePanes.Count > 0)
                            {
                                foreach (var previousChildPane in previousPane.WorkspacePanes)
                                {
                                    if (previousActiveContentInstance == 0)
                                    {
                                        previousActiveContentInstance = previousChildPane.ActiveContentInstanceId;
                                    }

                                    previousWorkspaceLayoutContents.AddRange(previousChildPane.WorkspacePaneContents);
                                }
                            }

                            else
                            {
                                if (previousActiveContentInstance == 0)
                                {
                                    previousActiveContentInstance = previousPane.ActiveContentInstanceId;
                                }

                                previousWorkspaceLayoutContents.AddRange(previousPane.WorkspacePaneContents);
                            }

                        }
                    }
                    else
                    {
                        previousActiveContentInstance = previousWorkspaceLayoutPane.ActiveContentInstanceId;
                        // A splitter without children hands over its own content list object
                        // rather than a new list, so both layouts then share that list.
                        previousWorkspaceLayoutContents = previousWorkspaceLayoutPane.WorkspacePaneContents;
                    }

                    var workspaceLayoutPanes = workspaceLayoutSettings.WorkspacePanes.FirstOrDefault(p => p.PaneKind == Constants.WorkspacePaneKind.WorkspacePaneDesigner);

                    if (workspaceLayoutPanes != null)
                    {
                        // Only the first Splitter child of the current designer pane receives the
                        // previous content.
                        var workspaceLayoutDesignerPane = workspaceLayoutPanes.WorkspacePanes.FirstOrDefault(p => p.PaneKind == Constants.WorkspacePaneKind.Splitter);
                        if (workspaceLayoutDesignerPane != null)
                        {
                            if (workspaceLayoutDesignerPane.WorkspacePanes.Count > 0)
                            {
                                // The child panes are removed so the splitter holds the gathered
                                // contents directly.
                                workspaceLayoutDesignerPane.WorkspacePanes.Clear();
                            }

                            workspaceLayoutDesignerPane.ActiveContentInstanceId = previousActiveContentInstance;
                            workspaceLayoutDesignerPane.WorkspacePaneContents = previousWorkspaceLayoutContents;
                        }
                    }
                }
            }

            return workspaceLayoutSettings;
        }
    }
}
