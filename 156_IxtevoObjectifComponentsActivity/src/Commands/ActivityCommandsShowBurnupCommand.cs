using System.Collections.Generic;
using static Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.WpfViewService;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    /// <summary>
    /// Front End command that computes the BurnupChart on an activity.<br/>
    /// This command calls the model service operation "CalculateBurnupChartPane".
    /// </summary>
    [CommandPosition(2400)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Activity")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class ActivityCommandsShowBurnupCommand : GenericExecuteAndProceedCmd<BurnupChartInstancePaneModel>
    {
        /// <inheritdoc />
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.AgileEarnedValueService";

        /// <inheritdoc />
        protected override string OperationId => "CalculateBurnupChartPane";

        /// <inheritdoc />
        public override BurnupChartInstancePaneModel QueryViewModelToProceed(ViewModel contextViewModel)
        {
            var executeAsync = GetExecuteAsync(contextViewModel);
            var inputViewModels = GetInputViewModels(contextViewModel);
            var viewModelsToRefresh = GetViewModelsToRefresh(contextViewModel);

            // The operation runs on the entity held in DevianceContextEntityId, not on the view
            // model that was clicked.
            return ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, DevianceContextEntityId, inputViewModels, viewModelsToRefresh, executeAsync) as
                BurnupChartInstancePaneModel;
        }

        /// <inheritdoc />
        protected override void ShowViewToProceed(BurnupChartInstancePaneModel viewModelToProceed)
        {
            if (viewModelToProceed != null)
            {
                // Although the commands is generic on entity Type Activity, the execute method will only be called on Pattern workspaces.
                // Therefore it's save to open it inside the document content host.
                PaneService.OpenInDocumentContentHost(viewModelToProceed, true);
            }
        }
        
        /// <inheritdoc />
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
        {
            // The view model that was clicked is refreshed after the chart is calculated.
            return new List<ViewModel> { contextViewModel };
        }

        /// <inheritdoc />
        public override ViewModel Execute(ViewModel contextViewModel, bool executeAsync)
        {
            // The chart is built in QueryViewModelToProceed, which is called from the Execute
            // overload that takes a view, so this overload returns null.
            return null;
        }

        /// <inheritdoc />
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(BurnupChartInstancePaneModel));
            try
            {
                // The element workspace has to open first; if that is not allowed, no chart is
                // calculated and the command stops.
                if (!OpenElementWorkspace(contextViewModel, out _))
                {
                    return;
                }

                var viewModelToProceed = QueryViewModelToProceed(contextViewModel);

                // A null result shows nothing.
                ShowViewToProceed(viewModelToProceed);
            }
            finally
            {
                // The busy cursor is reset on every path, including the early return.
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>
        /// Opens the element workspace.
        /// </summary>
        /// <param name="contextViewModel">The current context ViewModel.</param>
        /// <param name="newWorkspaceContextViewModel">The new element workspace context ViewModel.</param>
        /// <returns><c>true</c>, if opening of the element workspace is allowed. Otherwise <c>false</c>.</returns>
        public bool OpenElementWorkspace(ViewModel contextViewModel, out ViewModel newWorkspaceContextViewModel)
        {
            // The result of this call decides whether Execute goes on to calculate the chart.
            return GotoDefinitionService.OpenElementWorkspace(DevianceContextEntityId, out newWorkspaceContextViewModel);
        }
    }
}
