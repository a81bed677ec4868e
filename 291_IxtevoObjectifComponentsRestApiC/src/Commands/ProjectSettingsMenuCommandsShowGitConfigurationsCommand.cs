/*
 * Opens the Git configurations pane from the project settings menu. QueryViewModelToProceed loads
 * the pane model under a wait cursor, caches it, and makes it read-only when the user lacks write
 * access. ShowView then makes the workspace visible and opens the model in the document content
 * host.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

// ReSharper disable once CheckNamespace
namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels.Commands {
    [CommandContext("Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.ProjectSettingsMenuViewModel")]
    [CommandPosition(100)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ProjectSettingsMenuCommandsShowGitConfigurationsCommand :
        ProceedToNextViewCmd<ViewModel, GitConfigurationsPaneModel> {
        protected override void ShowView(GitConfigurationsPaneModel viewModelToShow) {
            ApplicationService.WorkspaceIsVisible = true;
            WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToShow);
        }

        public override GitConfigurationsPaneModel QueryViewModelToProceed(ViewModel contextViewModel) {
            try {
                // The finally block resets the cursor even when the query or caching throws, so
                // the wait cursor cannot stick.
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, contextViewModel.GetType());
                var model = ViewModelService.QueryViewModel<GitConfigurationsPaneModel>(contextViewModel, ViewModelQueryDepth);
                ViewModelCache.CacheViewModel(model);
                if (!model.HasWriteAccessKind) {
                    model.IsReadOnly = true;
                }
                return model;
            }
            finally {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
        public override bool CanExecute(ViewModel contextViewModel) {
            // Because && binds tighter than ||, this reads as: context non-null and (active user
            // exists and is administrator, or user is admin in context). Example: no active
            // database user but admin in context gives true.
            return contextViewModel != null &&
                   (ApplicationService.ActiveDatabaseUser != null && ApplicationService.ActiveDatabaseUser.IsAdministrator ||
                    WorkspaceService.CurrentUserIsAdminInContext());
        }
    }
}
