/*
 * Opens the current user's element access history for the active project in a navigation pane.
 * CanExecute and IsVisible require an active project that matches the context and an active
 * project user. QueryViewModelToProceed reuses and refreshes an existing history view model for
 * that user, or queries a new one, and Execute shows the result.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    [CommandPosition(100)]
    [CommandContext("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.ProjectViewModel")]
    [WorkspaceMenuCommand("InfoGroup", commandWeight: 5)]
    [CommandRequiredAccessRight(AccessKind.All)]
    public class ProjectViewCommandsShowElementAccessHistoryCommand
        : ProceedToNextViewCmd<ViewModel, ProjectUserElementAccessHistoryViewModel>
    {
        #region Public Methods

        #region Command Core Implementation


        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            var viewModel = QueryViewModelToProceed(contextViewModel);

            // Nothing opens when no view model was obtained, for example when no project user is
            // active.
            if (viewModel == null)
                return;

            WpfViewService.PaneService.OpenNavigationPane(viewModel, false);
        }


        public override ProjectUserElementAccessHistoryViewModel QueryViewModelToProceed(
            ViewModel contextViewModel)
        {
            var projectUser = WorkspaceService.GetActiveProjectUser();

            if (projectUser == null)
                return null;

            ProjectUserElementAccessHistoryViewModel viewModel;

            // The lookup key is the history view data type plus the project user's EntityId, so a
            // view model already created for this user is found again rather than built anew.
            if (ViewModelFactory.TryGetViewModel(
                parentViewModel: null,
                new ViewDataId(typeof(ProjectUserElementAccessHistoryViewData),
                    projectUser.EntityId
                ),
                out viewModel
            )
            )
            {
                // A reused view model is refreshed with LoadState.Partially so that reopening
                // shows current data.
                ViewModelService.RefreshViewModel(viewModel, LoadState.Partially);
                return viewModel;
            }
            else
            {
                viewModel = ViewModelService.QueryViewModel<ProjectUserElementAccessHistoryViewModel>(projectUser);

                return viewModel;
            }

        }


        public override bool CanExecute(ViewModel contextViewModel)
        {
            // The context must be the active project and a project user must be present; the null
            // check comes first so EntityId is never read from a null context.
            return contextViewModel != null && 
                WorkspaceService.IsActiveProject(contextViewModel.EntityId) && 
                WorkspaceService.GetActiveProjectUser() != null;
        }


        public override bool IsVisible(ViewModel contextViewModel)
        {
            // Visibility follows executability, so the command is hidden whenever it could not
            // run.
            return CanExecute(contextViewModel);
        }

        #endregion Command Core Implementation

        #endregion Public Methods
    }
}
