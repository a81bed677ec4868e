/*
 * Handles two preview mouse events in the select state machine for use case diagram items. A
 * double click on a UseCaseDiagramViewModel runs its open command, found by type name. A left
 * button press on a UseCaseDiagramSimpleViewModel opens the enclosing UseCaseDiagramWindowModel as
 * a document through a deferred dispatch. Both handlers report the event as handled.
 */
using global::Ixtevo.RiaFramework.RiaViewModel.Handler;
using global::Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Linq;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Handlers
{
    public class UseCaseDiagramSelectStateMachine : SelectStateMachine
    {
        [SemanticEventHandler(SemanticEvents.PreviewMouseDoubleClick)]
        public override HandlerResponse PreviewDoubleClick(BaseSemanticStateMachine.BaseSemanticEventParams semanticEventParams)
        {
            var eventParams = semanticEventParams as SelectStateMachine.PreviewDoubleClickEventParams;
            if (eventParams.ViewModel is UseCaseDiagramViewModel)
            {
                // The command is found by comparing its runtime class name, so renaming that class
                // makes the lookup return null and the else branch throw.
                var openCommand = (eventParams.ViewModel as UseCaseDiagramViewModel).GenericCommands.FirstOrDefault(cmd => cmd.GetType().Name == "UseCaseDiagramCommandsOpenCommand");
                if (openCommand != null)
                {
                    openCommand.Execute(eventParams.ViewModel as UseCaseDiagramViewModel, eventParams.ContainerViewModel);
                }
                else
                {
                    throw new ApplicationException("Das ViewModel UseCaseDiagramViewModel enthält kein Command UseCaseDiagramCommandsOpenCommand.");
                }
            }
            return HandlerResponse.Handled;
        }

        [SemanticEventHandler(SemanticEvents.PreviewMouseLeftButtonDown)]
        public override HandlerResponse PreviewLeftButtonDown(BaseSemanticStateMachine.BaseSemanticEventParams semanticEventParams)
        {
            var eventParams = semanticEventParams as SelectStateMachine.PreviewLeftButtonDownEventParams;
            if (eventParams.ViewModel is UseCaseDiagramSimpleViewModel)
            {
                var diagramModel = ViewModelService.QueryViewModel<UseCaseDiagramWindowModel>(eventParams.ViewModel, 1);
                // Opening is queued with AsyncDispatch rather than run inside the mouse handler,
                // and the lambda captures diagramModel.
                ViewModelService.ViewService.AsyncDispatch(new Action(() =>
                {
                    CoreComponent.CoreViewServices.WpfViewService.PaneService.OpenInDocumentContentHost(diagramModel);
                }));
            }
            return HandlerResponse.Handled;
        }
    }
}
