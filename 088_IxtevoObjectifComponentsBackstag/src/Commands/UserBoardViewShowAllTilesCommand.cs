/*
 * Switches the backstage from the user board to the list of available tiles. The flag-based
 * Execute asks the user board service for its available tile items. It accepts the result only
 * when it is a UserBoardAvailableTilesViewModel. It then shows that view model, sets the board
 * editing state and caches it. UserBoardAvailableTilesViewShowUserBoardCommand returns to the
 * board from this view.
 */
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(200), CommandRequiredAccessRight(AccessKind.Read)]
    public class UserBoardViewShowAllTilesCommand : ExecuteCmd<UserBoardViewModel>
    {
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.UserBoardService"; }
        }

        protected override string OperationId
        {
            get { return "ListAvailableTileItems"; }
        }

        protected override System.Collections.Generic.List<ViewModel> GetViewModelsToRefresh(
            UserBoardViewModel contextViewModel)
        {
            return new System.Collections.Generic.List<ViewModel>() {contextViewModel};
        }

        protected override bool GetExecuteAsync(UserBoardViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(UserBoardViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        public override ViewModel Execute(UserBoardViewModel contextViewModel, bool executeAsync)
        {
            // No masterdata types are marked as affected.
            var entityIdsOfAffectedMasterdataTypes = Enumerable.Empty<ViewModel>();
            // The `as` cast gives null both for a null result and for a view model of another
            // type.
            var result =
                ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, contextViewModel,
                    entityIdsOfAffectedMasterdataTypes, executeAsync) as UserBoardAvailableTilesViewModel;
            // With a null result, the backstage content, the editing flag and the cache are all
            // left unchanged.
            if (result != null)
            {
                ApplicationService.Backstage.BackstageContent = result;
                // The editing flag is set only together with showing the tiles list.
                ApplicationService.Backstage.IsEditingUserBoard = true;
                ViewModelCache.CacheViewModel(result);
            }

            // The caller gets the tiles view model, or null when none was accepted.
            return result;
        }
    }
}
