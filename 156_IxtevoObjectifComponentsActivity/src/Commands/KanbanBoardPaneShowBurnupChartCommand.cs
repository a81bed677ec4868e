/*
 * Opens the burnup chart for a Kanban board pane. Execute sets a wait cursor and asks the agile
 * earned value service to calculate the chart dialog model. It then resets the cursor and shows
 * the result as a dialog, and does nothing if no model comes back. The cursor is reset before the
 * dialog opens, so the wait cursor is not held while the user views the chart, and again in
 * finally in case the query throws.
 */
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    [CommandPosition(900)]
    [CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.Write)]
    public class KanbanBoardPaneShowBurnupChartCommand : ExecuteAndProceedCmd<KanbanBoardPaneModel, BurnupChartInstancePaneDialogModel>
    {
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.AgileEarnedValueService";
        protected override string OperationId => "CalculateBurnupChartPaneDialog";

        protected override List<ViewModel> GetViewModelsToRefresh(KanbanBoardPaneModel contextViewModel)
        {
            var viewModelsToRefresh = new List<ViewModel>()
            {
                contextViewModel
            };

            return null;
        }

        public override BurnupChartInstancePaneDialogModel QueryViewModelToProceed(KanbanBoardPaneModel contextViewModel)
        {
            var inputViewModels = GetInputViewModels(contextViewModel);
            var viewModelsToRefresh = GetViewModelsToRefresh(contextViewModel);

            // The pane model is the operation context, along with its input view models. The cast
            // gives null for any other result type, and ShowViewToProceed then simply returns.
            var dlgModel = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, inputViewModels, viewModelsToRefresh) as BurnupChartInstancePaneDialogModel;

            return dlgModel;
        }

        public override void Execute(KanbanBoardPaneModel contextViewModel, object contextView)
        {
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(BurnupChartInstancePaneDialogModel));

            try
            {
                var viewModelToProceed = QueryViewModelToProceed(contextViewModel);
                ViewModelService.CursorService.ResetOverrideCursor();
                ShowViewToProceed(viewModelToProceed);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        protected override void ShowViewToProceed(BurnupChartInstancePaneDialogModel viewModelToProceed)
        {
            if (viewModelToProceed == null)
            {
                return;
            }

            // The dialog opens with no owner view, because Execute does not pass its contextView
            // on to this method.
            ViewService.ShowDialog(viewModelToProceed, null);
        }

        public override ViewModel Execute(KanbanBoardPaneModel contextViewModel, bool executeAsync)
        {
            return null;
        }
    }
}
