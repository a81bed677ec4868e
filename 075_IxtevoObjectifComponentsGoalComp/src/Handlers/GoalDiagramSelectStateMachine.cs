/*
 * Selection handling for the goal diagram, which overrides two SelectStateMachine events. A double
 * click on a GoalDiagramViewModel finds that view model's generic command whose runtime type name
 * is "GoalDiagramCommandsOpenCommand" and executes it. A left button down on a
 * GoalDiagramSimpleViewModel looks up the owning GoalDiagramWindowModel and opens it in the
 * document content host on a later dispatch. Both handlers return Handled for every view model,
 * including the view models they ignore.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Handlers
{
    using Ixtevo.RiaFramework.RiaViewModel.Handler;
    using System;
    using System.Linq;

    public class GoalDiagramSelectStateMachine : Ixtevo.RiaFramework.RiaViewModel.Handler.SelectStateMachine
    {
        [SemanticEventHandler(Ixtevo.RiaFramework.RiaViewModel.Handler.SemanticEvents.MouseDoubleClick)]
        public override Ixtevo.RiaFramework.RiaViewModel.Handler.HandlerResponse DoubleClick(Ixtevo.RiaFramework.RiaViewModel.Handler.BaseSemanticStateMachine.BaseSemanticEventParams semanticEventParams) {
            // The parameters are cast with "as" to the double-click parameter type before
            // ViewModel and ContainerViewModel are read.
            Ixtevo.RiaFramework.RiaViewModel.Handler.SelectStateMachine.PreviewDoubleClickEventParams eventParams = semanticEventParams as Ixtevo.RiaFramework.RiaViewModel.Handler.SelectStateMachine.PreviewDoubleClickEventParams;
            if (eventParams.ViewModel is GoalDiagramViewModel) {
                // open Goal Diagram editor
                Ixtevo.RiaFramework.RiaViewModel.IViewModelCommand openDiagramCommand = (eventParams.ViewModel as GoalDiagramViewModel).GenericCommands.FirstOrDefault(cmd => cmd.GetType().Name == "GoalDiagramCommandsOpenCommand");
                if (openDiagramCommand != null) {
                    // The command receives the diagram view model and the surrounding
                    // ContainerViewModel.
                    openDiagramCommand.Execute(eventParams.ViewModel as GoalDiagramViewModel, eventParams.ContainerViewModel);
                } else {
                    // If the view model has no command with that name, the double click ends in an
                    // ApplicationException with a German message naming the view model and the
                    // command.
                    throw new System.ApplicationException(string.Format("Das ViewModel {0} enthält kein Command {1}.", "GoalDiagramViewModel", "GoalDiagramCommandsOpenCommand"));
                }
            }
            // Handled is returned even when the clicked view model is not a GoalDiagramViewModel.
            return Ixtevo.RiaFramework.RiaViewModel.Handler.HandlerResponse.Handled;
        }

        [SemanticEventHandler(Ixtevo.RiaFramework.RiaViewModel.Handler.SemanticEvents.MouseLeftButtonDown)]
        public override Ixtevo.RiaFramework.RiaViewModel.Handler.HandlerResponse LeftButtonDown(Ixtevo.RiaFramework.RiaViewModel.Handler.BaseSemanticStateMachine.BaseSemanticEventParams semanticEventParams) {
            Ixtevo.RiaFramework.RiaViewModel.Handler.SelectStateMachine.PreviewLeftButtonDownEventParams eventParams = semanticEventParams as Ixtevo.RiaFramework.RiaViewModel.Handler.SelectStateMachine.PreviewLeftButtonDownEventParams;
            if (eventParams.ViewModel is GoalDiagramSimpleViewModel) {
                // TargetOrOwner resolves the GoalDiagramWindowModel from the clicked view model;
                // the lookup runs now, before the dispatch below.
                GoalDiagramWindowModel diagramModel = Ixtevo.RiaFramework.RiaViewModel.ViewModelService.QueryViewModel<GoalDiagramWindowModel>(eventParams.ViewModel, Ixtevo.RiaFramework.RiaViewModel.TraversalStrategy.TargetOrOwner, null);
                // Opening the pane is queued through AsyncDispatch, so it runs after this handler
                // has already returned Handled; the lambda keeps the diagramModel found above.
                Ixtevo.RiaFramework.RiaViewModel.ViewModelService.ViewService.AsyncDispatch(new Action(() => {
                    Objectif.Components.CoreComponent.CoreViewServices.WpfViewService.PaneService.OpenInDocumentContentHost(diagramModel);
                }));
            }
            return Ixtevo.RiaFramework.RiaViewModel.Handler.HandlerResponse.Handled;
        }
    }
}
