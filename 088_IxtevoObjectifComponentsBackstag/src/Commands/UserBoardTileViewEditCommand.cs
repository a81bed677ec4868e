/*
 * Edits a user board tile through a dialog, then copies the tile's custom color to a matching
 * active project in the workspace menu. UpdateDialogModel removes the dialog model from the
 * factory and sends it through UpdateViewModelAndQueryResult on the top-most view model. It then
 * calls UserBoardService's "UpdateTileCustomColor". If that call returns project settings,
 * CustomColor is copied to the active project whose EntityId equals the tile's ElementId, and that
 * project is refreshed. IsVisible hides the command for task and task-list tiles; the command
 * needs read access.
 */
using RiaAccessScopes = Ixtevo.RiaFramework.RiaAccessScopes;
using System.Linq;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.Constants;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(2400)]
    [CommandRequiredAccessRight(RiaAccessScopes.AccessKind.Read)]
    [IsSessionContextIndependent]
    public class UserBoardTileViewEditCommand : UpdateViewWithDialogCmd<UserBoardTileViewModel, UserBoardTileDialogModel>
    {
        protected override bool GetExecuteAsync(UserBoardTileViewModel contextViewModel, UserBoardTileDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }
        public override void Execute(UserBoardTileViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        /// <inheritdoc />
        public override void UpdateDialogModel(UserBoardTileViewModel contextViewModel, UserBoardTileDialogModel dialogModel, bool executeAsync)
        {
            ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);

            // Display Dialog to edit user board tile.
            ViewModelService.UpdateViewModelAndQueryResult(contextViewModel.TopMostViewModel, dialogModel, executeAsync);

            // The result is cast with `as`, so a null result or any other type skips the color
            // update entirely.
            var projectSettings = ViewModelService.ExecuteOperation(
                    "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.UserBoardService",
                    "UpdateTileCustomColor", contextViewModel, contextViewModel, Enumerable.Empty<ViewModel>(), executeAsync)
                as ProjectSettingsViewModel;

            if (projectSettings != null)
            {
                // Get Project(Offline, KanBan, ...) from WorkspaceMenu ActiveProjects collection.
                if (ApplicationService.WorkspaceMenu is WorkspaceMenuViewModel workspaceMenu)
                {
                    // Matches the tile's ElementId against project EntityIds; when no active
                    // project matches, nothing changes and nothing is refreshed.
                    var projectViewModel = workspaceMenu.ActiveProjects.FirstOrDefault(p => p.EntityId == contextViewModel.ElementId);

                    if (projectViewModel != null)
                    {
                        // Update project settings CustomColor.
                        projectViewModel.ProjectSettings.CustomColor = projectSettings.CustomColor;

                        // Refresh project view.
                        ViewModelService.RefreshViewModel(projectViewModel);
                    }
                }
            }
        }

        public override bool IsVisible(UserBoardTileViewModel contextViewModel)
        {
            // Null is checked before ContentKind is read, and hides the command.
            if (contextViewModel == null)
            {
                return false;
            }

            if (contextViewModel.ContentKind == UserBoardTileContentKind.Task || contextViewModel.ContentKind == UserBoardTileContentKind.TaskList)
            {
                // edit tile not available for this content kind.
                return false;
            }

            // For all other content kinds, visibility follows the base rules.
            return base.IsVisible(contextViewModel);
        }
    }
}
