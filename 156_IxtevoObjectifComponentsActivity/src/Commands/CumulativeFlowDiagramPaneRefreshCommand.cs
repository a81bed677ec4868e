/*
 * Refreshes a cumulative flow diagram pane through the diagram service's refresh operation,
 * listing the pane model as the only view model to refresh. Execute wraps the base command's
 * execution in a wait cursor.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    [CommandPosition(800)]    
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class CumulativeFlowDiagramPaneRefreshCommand : ExecuteCmd<CumulativeFlowDiagramPaneModel>
    {
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.CumulativeFlowDiagramService";
        protected override string OperationId => "RefreshCumulativeFlowDiagramPane";

        protected override List<ViewModel> GetViewModelsToRefresh(CumulativeFlowDiagramPaneModel contextViewModel)
        {
            return new List<ViewModel> { contextViewModel };
        }

        /// <summary>
        /// Returns the base decision unchanged.
        /// </summary>
        protected override bool GetExecuteAsync(CumulativeFlowDiagramPaneModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(CumulativeFlowDiagramPaneModel contextViewModel, object contextView)
        {
            // The cursor override is tied to the pane model type. The finally block resets it even
            // if the refresh throws, so a failed refresh does not leave the wait cursor showing.
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(CumulativeFlowDiagramPaneModel));
            try
            {
                base.Execute(contextViewModel, contextView);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
    }
}
