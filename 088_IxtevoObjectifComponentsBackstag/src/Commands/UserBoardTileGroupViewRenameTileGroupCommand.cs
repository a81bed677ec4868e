/*
 * Renames a user-board tile group through a dialog. The dialog model is queried for the tile
 * group, and the update is sent for the tile group's top-most view model.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(300)]
    public class UserBoardTileGroupViewRenameTileGroupCommand: UpdateViewWithDialogCmd<UserBoardTileGroupViewModel, RenameTileGroupDialogModel>
    {
        protected override bool GetExecuteAsync(UserBoardTileGroupViewModel contextViewModel, RenameTileGroupDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }
        public override RenameTileGroupDialogModel QueryDialog(UserBoardTileGroupViewModel contextViewModel)
        {
            // The dialog model is queried with the tile group view model as its context.
            return ViewModelService.QueryViewModel<RenameTileGroupDialogModel>(contextViewModel);
        }

        public override void UpdateDialogModel(UserBoardTileGroupViewModel contextViewModel, RenameTileGroupDialogModel dialogModel, bool executeAsync)
        {
            // The dialog instance is removed from the view model factory before the update is sent
            // for the top-most view model together with the dialog model.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel);
            ViewModelService.UpdateViewModelAndQueryResult(contextViewModel.TopMostViewModel, dialogModel, executeAsync);
        }

        public override void Execute(UserBoardTileGroupViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
