/*
 * Removes a tile from the user board through the user board service's DeleteTile operation. Both
 * the refresh list and the return value of the flag-based Execute are the board that contains the
 * tile, not the tile itself. That board is found by walking up the parent chain.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(900), CommandRequiredAccessRight(AccessKind.Read), IsSessionContextIndependent]
    public class UserBoardTileViewHideTileCommand : ExecuteCmd<UserBoardTileViewModel>
    {
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.UserBoardService"; }
        }

        protected override string OperationId
        {
            get { return "DeleteTile"; }
        }

        protected override bool GetExecuteAsync(UserBoardTileViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }
        
        public override bool CanExecute(UserBoardTileViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        public override void Execute(UserBoardTileViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        protected override System.Collections.Generic.List<ViewModel> GetViewModelsToRefresh(
            UserBoardTileViewModel contextViewModel)
        {
            // When the tile has no board ancestor, the list holds a single null entry.
            return new System.Collections.Generic.List<ViewModel>() {GetParentUserBoardViewModel(contextViewModel)};
        }

        public override ViewModel Execute(UserBoardTileViewModel contextViewModel, bool executeAsync)
        {
            // The base result is discarded, and the containing board is returned instead.
            base.Execute(contextViewModel, executeAsync);

            return GetParentUserBoardViewModel(contextViewModel);
        }

        /// <summary>
        /// Returns the nearest UserBoardViewModel, starting with the given view model itself. It
        /// returns null when no view model on the parent chain is a board.
        /// </summary>
        private UserBoardViewModel GetParentUserBoardViewModel(ViewModel viewModel)
        {
            // The walk ends after the top view model, whose ParentViewModel is null.
            for (var curr = viewModel; curr != null; curr = curr.ParentViewModel)
            {
                var board = curr as UserBoardViewModel;
                if (board != null) return board;
            }

            return null;
        }
    }
}
