/*
 * Default command for a cumulative flow diagram. It asks the cumulative flow diagram service to
 * calculate a pane model for the context entity and opens the result as a document pane.
 * QueryViewModelToProceed computes the pane model while a wait cursor is shown, and ShowView opens
 * the result in the document content host.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Linq;
using Activity = Ixtevo.Objectif.Components.EntityComponent.Entities.Activity;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    /// <summary>
    /// Implementation of the command CumulativeFlowDiagramCommandsOpenCommand.
    /// </summary>  
    [CommandPosition(300)]
    [DefaultCommand]
    [GenericeCommandForEntityTypeAttribute("Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.CumulativeFlowDiagram")]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class CumulativeFlowDiagramCommandsOpenCommand : GenericProceedToNextViewCmd<CumulativeFlowDiagramPaneModel>
    {
        protected string ModelServiceId => "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.CumulativeFlowDiagramService";

        protected string OperationId => "CalculateCumulativeFlowDiagramPane";

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
        protected override void ShowView(CumulativeFlowDiagramPaneModel viewModelToShow)
        {
            // A null pane model is skipped instead of being opened; the "as" cast below yields
            // null for a result of any other type.
            if (viewModelToShow != null)
            {
                WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToShow, true);
            }
        }
        public override CumulativeFlowDiagramPaneModel QueryViewModelToProceed(ViewModel contextViewModel)
        {
            // The wait cursor is reset in the finally block, so it is restored even when the
            // operation throws.
            ViewModelService.CursorService.StronglyOverrideCursor(RiaFramework.RiaViewModel.CursorState.Wait, typeof(ViewModel));
            try
            {
                var inputViewModels = Enumerable.Empty<RiaFramework.RiaViewModel.ViewModel>();
                // No input view models are passed. The "as" cast yields null when the operation
                // returns anything other than a CumulativeFlowDiagramPaneModel.
                return ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, DevianceContextEntityId, contextViewModel, inputViewModels) as CumulativeFlowDiagramPaneModel;
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
    }
}
