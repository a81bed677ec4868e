/*
 * Opens the configurable commands pane from the project settings menu in the workspace document
 * area, for administrators. QueryViewModelToProceed builds and caches the pane model and makes it
 * read-only unless the active project's entity id grants write access. ShowView then makes the
 * workspace visible and opens the pane. CanExecute admits a database administrator or a user who
 * is admin in the current context.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    /// <summary>
    /// Shows the configurable commands pane
    /// </summary>
    [CommandPosition(100)]
    [CommandRequiredAccessRight(AccessKind.All)]
    [CommandContext("Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.ProjectSettingsMenuViewModel")]
    public class ProjectSettingsMenuCommandsShowConfigurableCommandsCommand : ProceedToNextViewCmd<ViewModel, ConfigurableCommandsPaneModel>
    {
        /// <summary>Shows View.</summary>
        /// <param name="viewModelToShow">The view model to show.</param>
        protected override void ShowView(ConfigurableCommandsPaneModel viewModelToShow)
        {
            ApplicationService.WorkspaceIsVisible = true;
            WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToShow);
        }

        /// <summary>Query view model to show.</summary>
        /// <param name="contextViewModel">The context view model.</param>
        public override ConfigurableCommandsPaneModel QueryViewModelToProceed(ViewModel contextViewModel)
        {
            try
            {
                // The wait cursor is keyed to the context model's type and is reset in finally,
                // even when the query or the project lookup throws.
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, contextViewModel.GetType());

                var dialog = ViewModelService.QueryViewModel<ConfigurableCommandsPaneModel>(contextViewModel, ViewModelQueryDepth);
                // The pane model is cached right after it is queried, before its read-only flag is
                // set.
                ViewModelCache.CacheViewModel(dialog);

                var activeProject = WorkspaceService.GetActiveProject();
                // Read-only is the fallback for any missing link: no active project, a project
                // without an entity id, or an id without write access kind.
                var isReadOnly = activeProject is null || activeProject.EntityId is null || !activeProject.EntityId.HasWriteAccessKind();

                dialog.IsReadOnly = isReadOnly;

                return dialog;
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>Determines whether this instance can execute the specified scope.</summary>
        /// <param name="contextViewModel">The context view model.</param>
        public override bool CanExecute(ViewModel contextViewModel)
            => ApplicationService.ActiveDatabaseUser is { IsAdministrator: true }
            || WorkspaceService.CurrentUserIsAdminInContext();

        /// <summary>
        /// Marks the command as administrative, alongside the admin check in CanExecute.
        /// </summary>
        public override bool IsAdministrativeCommand => true;
    }
}
