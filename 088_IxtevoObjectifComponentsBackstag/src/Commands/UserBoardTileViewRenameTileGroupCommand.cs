/*
 * Renames a tile group on the user board through the update-with-dialog base command, changing
 * only where the dialog comes from and how its result is applied.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;

using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandRequiredAccessRightAttribute(AccessKind.Write)]
    [CommandPositionAttribute(1600)]
    [IsSessionContextIndependent]
    public class UserBoardTileViewRenameTileGroupCommand : UpdateViewWithDialogCmd<UserBoardTileViewModel, RenameTileGroupDialogModel>
    {
        protected override bool GetExecuteAsync(UserBoardTileViewModel contextViewModel, RenameTileGroupDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override RenameTileGroupDialogModel QueryDialog(UserBoardTileViewModel contextViewModel)
        {
            // The dialog is queried against the tile's parent view model, not against the tile
            // itself.
            return ViewModelService.QueryViewModel<RenameTileGroupDialogModel>(contextViewModel.ParentViewModel);
        }

        public override void UpdateDialogModel(UserBoardTileViewModel contextViewModel, RenameTileGroupDialogModel dialogModel, bool executeAsync)
        {
            // The dialog instance is removed from the factory before the update is run.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
            // The update and result query target the tile's top-most view model rather than the
            // tile.
            ViewModelService.UpdateViewModelAndQueryResult(contextViewModel.TopMostViewModel, dialogModel, executeAsync);
        }

        public override void Execute(UserBoardTileViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
