/*
 * Selection handling for the system context diagram, the counterpart of
 * GoalDiagramSelectStateMachine. A double click on a SystemContextDiagramViewModel runs its
 * generic command whose runtime type name is "SystemContextDiagramCommandsOpenCommand". If no such
 * command exists, it throws. A left button down on a SystemContextDiagramSimpleViewModel resolves
 * the SystemContextDiagramWindowModel at once and opens it in the document content host through an
 * asynchronous dispatch. Both handlers report Handled whatever view model was hit, so for other
 * view models they do nothing and still return Handled.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Handlers
{
    using Ixtevo.RiaFramework.RiaViewModel.Handler;
    using System;
    using System.Linq;

    public class SystemContextDiagramSelectStateMachine : Ixtevo.RiaFramework.RiaViewModel.Handler.SelectStateMachine
    {
        [SemanticEventHandler(Ixtevo.RiaFramework.RiaViewModel.Handler.SemanticEvents.MouseDoubleClick)]
        public override Ixtevo.RiaFramework.RiaViewModel.Handler.HandlerResponse DoubleClick(Ixtevo.RiaFramework.RiaViewModel.Handler.BaseSemanticStateMachine.BaseSemanticEventParams semanticEventParams) {
            // The event parameters are cast with "as" to the double-click parameter type, which
            // supplies ViewModel and ContainerViewModel.
            Ixtevo.RiaFramework.RiaViewModel.Handler.SelectStateMachine.PreviewDoubleClickEventParams eventParams = semanticEventParams as Ixtevo.RiaFramework.RiaViewModel.Handler.SelectStateMachine.PreviewDoubleClickEventParams;
            if (eventParams.ViewModel is SystemContextDiagramViewModel) {
                // open SystemContext Diagram editor
                Ixtevo.RiaFramework.RiaViewModel.IViewModelCommand openDiagramCommand = (eventParams.ViewModel as SystemContextDiagramViewModel).GenericCommands.FirstOrDefault(cmd => cmd.GetType().Name == "SystemContextDiagramCommandsOpenCommand");
                if (openDiagramCommand != null) {
                    // The command runs with the diagram view model and the ContainerViewModel from
                    // the event.
                    openDiagramCommand.Execute(eventParams.ViewModel as SystemContextDiagramViewModel, eventParams.ContainerViewModel);
                } else {
                    // If no matching command is registered on the view model, the double click
                    // raises an ApplicationException whose German text names the view model and
                    // the missing command.
                    throw new System.ApplicationException(string.Format("Das ViewModel {0} enthält kein Command {1}.", "SystemContextDiagramViewModel", "SystemContextDiagramCommandsOpenCommand"));
                }
            }
            // Returned for every double click, whether or not it hit a system context diagram.
            return Ixtevo.RiaFramework.RiaViewModel.Handler.HandlerResponse.Handled;
        }

        [SemanticEventHandler(Ixtevo.RiaFramework.RiaViewModel.Handler.SemanticEvents.MouseLeftButtonDown)]
        public override Ixtevo.RiaFramework.RiaViewModel.Handler.HandlerResponse LeftButtonDown(Ixtevo.RiaFramework.RiaViewModel.Handler.BaseSemanticStateMachine.BaseSemanticEventParams semanticEventParams) {
            Ixtevo.RiaFramework.RiaViewModel.Handler.SelectStateMachine.PreviewLeftButtonDownEventParams eventParams = semanticEventParams as Ixtevo.RiaFramework.RiaViewModel.Handler.SelectStateMachine.PreviewLeftButtonDownEventParams;
            if (eventParams.ViewModel is SystemContextDiagramSimpleViewModel) {
                // The window model is found by walking from the clicked view model with
                // TargetOrOwner; the lookup runs here, on the handler's own call.
                SystemContextDiagramWindowModel diagramModel = Ixtevo.RiaFramework.RiaViewModel.ViewModelService.QueryViewModel<SystemContextDiagramWindowModel>(eventParams.ViewModel, Ixtevo.RiaFramework.RiaViewModel.TraversalStrategy.TargetOrOwner, null);
                // AsyncDispatch defers opening the pane until after the handler returns; the
                // lambda uses the diagramModel resolved above.
                Ixtevo.RiaFramework.RiaViewModel.ViewModelService.ViewService.AsyncDispatch(new Action(() => {
                    Objectif.Components.CoreComponent.CoreViewServices.WpfViewService.PaneService.OpenInDocumentContentHost(diagramModel);
                }));
            }
            // Handled is returned whether or not the click hit a
            // SystemContextDiagramSimpleViewModel.
            return Ixtevo.RiaFramework.RiaViewModel.Handler.HandlerResponse.Handled;
        }
    }
}
