/*
 * Opens the backlog recorded on an activity dialog. Both Execute overloads pass the dialog model
 * and its BacklogId to GotoDefinitionService, using the browser service's
 * QueryBrowserForGotoDefinition operation. The void overload navigates with the command's own
 * async setting. The other overload returns the queried browser view model and uses the caller's
 * flag. CanExecute enables the command only when a backlog id is set and the model reports
 * CanGoToBacklog.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    [CommandPosition(4900)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class ActivityDialogGotoBacklogCommand : ExecuteCmd<ActivityDialogModel>
    {
        #region ICmd implementation
        #endregion /ICmd implementation

        #region ViewModelCommand implementation
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        protected override string OperationId
        {
            get { return "QueryBrowserForGotoDefinition"; }
        }

        /// <summary>
        /// Only the dialog model itself is refreshed after navigation.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(ActivityDialogModel contextViewModel)
        {
            return new List<ViewModel> { contextViewModel };
        }

        protected override bool GetExecuteAsync(ActivityDialogModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(ActivityDialogModel contextViewModel, object contextView)
        {
            var viewModelsToRefresh = GetViewModelsToRefresh(contextViewModel);
            var executeAsync = GetExecuteAsync(contextViewModel);

            GotoDefinitionService.GotoDefinition(contextViewModel, contextViewModel.BacklogId, ModelServiceId, OperationId, viewModelsToRefresh, executeAsync);
        }

        public override ViewModel Execute(ActivityDialogModel contextViewModel, bool executeAsync)
        {
            var viewModelsToRefresh = GetViewModelsToRefresh(contextViewModel);
            return GotoDefinitionService.QueryContextBrowser(contextViewModel, contextViewModel.BacklogId, ModelServiceId, OperationId, viewModelsToRefresh, executeAsync);
        }

        public override bool CanExecute(ActivityDialogModel contextViewModel)
        {
            // The null check guards the BacklogId that both Execute overloads pass on.
            return contextViewModel.BacklogId != null && contextViewModel.CanGoToBacklog;
        }
        #endregion /ViewModelCommand implementation
    }
}
