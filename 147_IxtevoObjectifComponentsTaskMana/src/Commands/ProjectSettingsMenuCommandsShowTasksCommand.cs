/*
 * Opens the project's task configurations pane in the document host from the project settings
 * menu. QueryViewModelToProceed queries the pane for the menu context under a wait cursor that is
 * reset in finally. It then caches the pane and marks the configuration matching PreSelectedItemId
 * as selected. The goto definition command sets that id before it calls Execute.
 */
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewModels.Commands
{
    [CommandContext("Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.ProjectSettingsMenuViewModel")]
    [CommandPosition(100)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ProjectSettingsMenuCommandsShowTasksCommand :
        ProceedToNextViewCmd<ViewModel, ProjectTaskConfigurationsPaneModel>
    {
        /// <summary>
        /// When this is null, no item is preselected. Comparison with configuration ids ignores
        /// versions.
        /// </summary>
        public EntityId PreSelectedItemId { get; set; }

        protected override void ShowView(ProjectTaskConfigurationsPaneModel viewModelToShow)
        {
            ApplicationService.WorkspaceIsVisible = true;
            WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToShow);
        }

        public override ProjectTaskConfigurationsPaneModel? QueryViewModelToProceed(ViewModel contextViewModel)
        {
            try
            {
                // The finally block resets this cursor override on success and on exceptions
                // alike.
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, contextViewModel.GetType());
                ProjectTaskConfigurationsPaneModel projectTaskConfigurationsPaneModel =
                    ViewModelService.QueryViewModel<ProjectTaskConfigurationsPaneModel>(contextViewModel, ViewModelQueryDepth);
                // Caching comes before preselection, so the selected flag is set on the instance
                // that was cached.
                ViewModelCache.CacheViewModel(projectTaskConfigurationsPaneModel);

                PreSelectItem(projectTaskConfigurationsPaneModel);

                return projectTaskConfigurationsPaneModel;
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        private void PreSelectItem(ProjectTaskConfigurationsPaneModel projectTaskConfigurationsPaneModel)
        {
            if (projectTaskConfigurationsPaneModel == null || PreSelectedItemId == null)
            {
                return;
            }
            // Only the first match is selected; a null collection or no matching id changes
            // nothing.
            ObjectifTaskConfigurationViewModel? firstOrDefault = projectTaskConfigurationsPaneModel.ObjectifTaskConfigurations?.FirstOrDefault(c => PreSelectedItemId.EqualsIgnoreVersion(c.EntityId));
            if (firstOrDefault != null)
            {
                firstOrDefault.IsSelected = true;
            }
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            // Either database administrator rights or administrator rights in the current context
            // are enough.
            return ApplicationService.ActiveDatabaseUser is {IsAdministrator: true} ||
                   WorkspaceService.CurrentUserIsAdminInContext();
        }

        public override bool IsAdministrativeCommand => true;
    }
}
