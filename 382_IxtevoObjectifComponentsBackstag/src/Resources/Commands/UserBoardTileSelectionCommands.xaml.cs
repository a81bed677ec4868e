/*
 * Exposes two static background commands that pin a user board tile and remove it. Each is built
 * once on first access. Its handler runs the matching pin or unpin command object on the item view
 * model and returns the same instance. Its predicate disables it while that shared instance is
 * still working.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Resources.Commands
{
    /// <summary>
    /// Holds only static members, so every binding shares the same two command instances and their
    /// busy state.
    /// </summary>
    public class  UserBoardTileSelectionCommands
    {
        #region ExecuteTilePinToUserBoardCommand

        private static AsyncBackgroundCommand<UserBoardAvailableItemViewModel, UserBoardAvailableItemViewModel> _executeTilePinToUserBoardCommand;

        /// <summary>
        /// The execute to pin a tile command of the view.
        /// </summary>
        public static AsyncBackgroundCommand<UserBoardAvailableItemViewModel, UserBoardAvailableItemViewModel> ExecuteTilePinToUserBoardCommand
        {
            get
            {
                // Built on first read and cached. The predicate reads IsWorking through this same
                // property, so it always refers to the cached instance.
                return _executeTilePinToUserBoardCommand ?? (_executeTilePinToUserBoardCommand = new AsyncBackgroundCommand<UserBoardAvailableItemViewModel, UserBoardAvailableItemViewModel>(
                    ExecuteTilePinToUserBoardCommandHandler, ExecuteTilePinToUserBoardCommandCompleted,
                    CanExecuteTilePinToUserBoardCommandPredicate));
            }
        }

        private static UserBoardAvailableItemViewModel ExecuteTilePinToUserBoardCommandHandler(
            UserBoardAvailableItemViewModel viewModel)
        {
            // The pin command object is created per run and given the item view model, with null
            // as its second argument.
            new UserBoardAvailableItemViewPinToUserBoardCommand().Execute(viewModel, null);

            return viewModel;
        }

        private static void ExecuteTilePinToUserBoardCommandCompleted(UserBoardAvailableItemViewModel viewModel)
        {
            var hasErrors = ExecuteTilePinToUserBoardCommand.HasErrors;
        }

        private static bool CanExecuteTilePinToUserBoardCommandPredicate(UserBoardAvailableItemViewModel arg)
        {
            // Disables pinning while a pin run is in progress. The argument is ignored.
            return !ExecuteTilePinToUserBoardCommand.IsWorking;
        }

        #endregion

        #region ExecuteTileRemoveFromUserBoardCommand

        private static AsyncBackgroundCommand<UserBoardAvailableItemViewModel, UserBoardAvailableItemViewModel> _executeTileRemoveFromUserBoardCommand;

        /// <summary>
        /// The execute to remove a tile from the user board command of the view.
        /// </summary>
        public static AsyncBackgroundCommand<UserBoardAvailableItemViewModel, UserBoardAvailableItemViewModel>
            ExecuteTileRemoveFromUserBoardCommand
        {
            get
            {
                // Same lazy caching as the pin command, with separate storage, so pin and remove
                // have independent busy states.
                return _executeTileRemoveFromUserBoardCommand ?? (_executeTileRemoveFromUserBoardCommand = new AsyncBackgroundCommand<UserBoardAvailableItemViewModel, UserBoardAvailableItemViewModel>(
                    ExecuteTileRemoveFromUserBoardCommandHandler, ExecuteTileRemoveFromUserBoardCommandCompleted,
                    CanExecuteTileRemoveFromUserBoardCommandPredicate));
            }
        }

        private static UserBoardAvailableItemViewModel ExecuteTileRemoveFromUserBoardCommandHandler(
            UserBoardAvailableItemViewModel viewModel)
        {
            // The unpin command object is created per run, the same way as for pinning.
            new UserBoardAvailableItemViewUnpinFromUserBoardCommand().Execute(viewModel, null);

            return viewModel;
        }

        private static void ExecuteTileRemoveFromUserBoardCommandCompleted(
            UserBoardAvailableItemViewModel obj)
        {
            var hasErrors = ExecuteTileRemoveFromUserBoardCommand.HasErrors;
        }

        private static bool CanExecuteTileRemoveFromUserBoardCommandPredicate(UserBoardAvailableItemViewModel arg)
        {
            // Disables removal only while a remove run is in progress. A running pin does not
            // block it.
            return !ExecuteTileRemoveFromUserBoardCommand.IsWorking;
        }

        #endregion
    }
}
