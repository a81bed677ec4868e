/*
 * Returns from the available-tiles view to the user board. Execute reads the async setting and
 * passes it to the flag-based overload, discarding its return value. That overload reloads the
 * board through BackstageService and returns the resulting backstage content. The service and
 * operation ids declared here are not used by either Execute.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(100), CommandRequiredAccessRight(AccessKind.Read)]
    public class UserBoardAvailableTilesViewShowUserBoardCommand : ExecuteCmd<UserBoardAvailableTilesViewModel>
    {
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.UserBoardService"; }
        }

        protected override string OperationId
        {
            get { return "GetUserBoard"; }
        }

        protected override System.Collections.Generic.List<ViewModel> GetViewModelsToRefresh(
            UserBoardAvailableTilesViewModel contextViewModel)
        {
            return new System.Collections.Generic.List<ViewModel>() {contextViewModel};
        }

        protected override bool GetExecuteAsync(UserBoardAvailableTilesViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(UserBoardAvailableTilesViewModel contextViewModel, object contextView)
        {
            // The flag is computed through GetExecuteAsync, which here only defers to the base
            // class.
            var executeAsync = GetExecuteAsync(contextViewModel);
            Execute(contextViewModel, executeAsync);
        }

        /// <summary>
        /// The flag does not reach LoadUserBoard, and no ViewModelService call is made.
        /// </summary>
        public override ViewModel Execute(UserBoardAvailableTilesViewModel contextViewModel, bool executeAsync)
        {
            // The return value is whatever LoadUserBoard has left as backstage content.
            BackstageService.LoadUserBoard();
            return ApplicationService.Backstage.BackstageContent;
        }
    }
}
