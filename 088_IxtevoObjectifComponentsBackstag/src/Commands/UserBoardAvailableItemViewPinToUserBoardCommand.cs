/*
 * Pins an available item to the user board through the user board service's PinTileToUserBoard
 * operation. The view-based Execute hands off to the base class. The overridden Execute with an
 * async flag makes the service call itself and returns its result. Only the item's own view model
 * is listed for refresh.
 */
using System.Linq;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(500), CommandRequiredAccessRight(AccessKind.Read)]
    public class UserBoardAvailableItemViewPinToUserBoardCommand : ExecuteCmd<UserBoardAvailableItemViewModel>
    {
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.UserBoardService"; }
        }

        protected override string OperationId
        {
            get { return "PinTileToUserBoard"; }
        }

        protected override System.Collections.Generic.List<ViewModel> GetViewModelsToRefresh(
            UserBoardAvailableItemViewModel contextViewModel)
        {
            // The refresh list holds only the item, not the board that contains it.
            return new System.Collections.Generic.List<ViewModel>() {contextViewModel};
        }

        protected override bool GetExecuteAsync(UserBoardAvailableItemViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(UserBoardAvailableItemViewModel contextViewModel, object contextView)
        {
            // The shown code does not say how the base class reaches the overload below.
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// The item view model is passed as both the context and the input of the operation, and
        /// the async flag is passed through unchanged.
        /// </summary>
        public override ViewModel Execute(UserBoardAvailableItemViewModel contextViewModel, bool executeAsync)
        {
            // No masterdata types are reported as affected by pinning.
            var entityIdsOfAffectedMasterdataTypes = Enumerable.Empty<ViewModel>();
            return ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, contextViewModel,
                entityIdsOfAffectedMasterdataTypes, executeAsync);
        }
    }
}
