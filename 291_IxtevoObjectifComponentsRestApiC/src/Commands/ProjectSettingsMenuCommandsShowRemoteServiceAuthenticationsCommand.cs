/*
 * Opens the remote service authentications pane from the project settings menu.
 * QueryViewModelToProceed loads the pane model under a wait cursor, caches it, and sets it
 * read-only without write access. ShowView makes the workspace visible and opens it in the
 * document content host. CanExecute limits the command to administrators, while IsVisible hides it
 * when the active profile does not offer the pane.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ProfileFilter;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

// ReSharper disable once CheckNamespace
namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels.Commands {
    [CommandContext(
        "Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.ProjectSettingsMenuViewModel")]
    [CommandPosition(300)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ProjectSettingsMenuCommandsShowRemoteServiceAuthenticationsCommand
        : ProceedToNextViewCmd<ViewModel, RemoteServiceAuthenticationsPaneModel> {
        public override void Execute(ViewModel contextViewModel, object contextView) {
            base.Execute(contextViewModel, contextView);
        }

        protected override void ShowView(RemoteServiceAuthenticationsPaneModel viewModelToShow) {
            // A null model returns before the workspace is touched, so nothing is shown or made
            // visible.
            if (viewModelToShow == null) {
                return;
            }
            ApplicationService.WorkspaceIsVisible = true;
            WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToShow);
        }

        public override RemoteServiceAuthenticationsPaneModel QueryViewModelToProceed(
            ViewModel contextViewModel) {
            try {
                // Wait cursor is keyed to the context model's runtime type and always reset in the
                // finally block, including when QueryViewModel or caching throws.
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait,
                    contextViewModel.GetType());
                var model =
                    ViewModelService.QueryViewModel<RemoteServiceAuthenticationsPaneModel>(
                        contextViewModel, ViewModelQueryDepth);
                ViewModelCache.CacheViewModel(model);
                // Models whose HasWriteAccessKind is false open read-only, even though the command
                // itself needs only read access.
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
            // && binds tighter than ||: allowed when the context exists and either the active
            // database user is an administrator or the user is admin in context.
            return contextViewModel != null &&
                   (ApplicationService.ActiveDatabaseUser != null &&
                    ApplicationService.ActiveDatabaseUser.IsAdministrator ||
                    WorkspaceService.CurrentUserIsAdminInContext());
        }

        /// <summary>
        /// Visibility depends only on whether the profile makes
        /// RemoteServiceAuthenticationsPaneData available, looked up by its full type name; the
        /// context model is ignored.
        /// </summary>
        public override bool IsVisible(ViewModel contextViewModel) {
            return
                ProfileCommandFilter.IsAvailableInProfile(
                    typeof(RemoteServiceAuthenticationsPaneData).FullName);
        }
    }
}
