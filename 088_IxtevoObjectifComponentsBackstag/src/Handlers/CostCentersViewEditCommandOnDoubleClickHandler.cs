/*
 * Turns a mouse double-click on a cost center into its edit command. The event is returned
 * Unhandled when it is not a preview double-click, when the sender is not a CostCenterViewModel,
 * or when the command's CanExecute is false. Handled is returned only after Execute has run.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Handlers;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using static Ixtevo.RiaFramework.RiaViewModel.Handler.SelectStateMachine;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Handlers
{
    public class CostCentersViewEditCommandOnDoubleClickHandler : ExtendableSelectStateMachine
    {
        [SemanticEventHandler(SemanticEvents.MouseDoubleClick)]
        public override HandlerResponse DoubleClick(RiaFramework.RiaViewModel.Handler.BaseSemanticStateMachine.BaseSemanticEventParams semanticEventParams)
        {
            PreviewDoubleClickEventParams eventParameters = semanticEventParams as PreviewDoubleClickEventParams;

            if (eventParameters == null)
            {
                return HandlerResponse.Unhandled;
            }

            if (eventParameters.SenderViewModel is not CostCenterViewModel contextViewModel)
            {
                return HandlerResponse.Unhandled;
            }

            // A new command is built for each double-click, and CanExecute is checked before it
            // runs.
            var command = new CostCenterViewEditCommand();

            if (command.CanExecute(contextViewModel) == false)
            {
                return HandlerResponse.Unhandled;
            }

            // Only the view model from the event is passed; the view argument is null.
            command.Execute(contextViewModel, null);

            return HandlerResponse.Handled;
        }
    }
}
