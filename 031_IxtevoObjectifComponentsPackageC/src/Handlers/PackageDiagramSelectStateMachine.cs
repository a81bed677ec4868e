/*
 * Opens package diagrams from clicks. A double click on a package diagram view model runs its open
 * command. A left click on a simple package-diagram view opens the matching window model in the
 * document area. Both handlers report every event as Handled, whatever view model it hit.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using static Ixtevo.RiaFramework.RiaViewModel.Handler.BaseSemanticStateMachine;
using static Ixtevo.RiaFramework.RiaViewModel.Handler.SelectStateMachine;
using System;
using System.Linq;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Handlers
{
    public class PackageDiagramSelectStateMachine : SelectStateMachine
    {
        [SemanticEventHandler(SemanticEvents.PreviewMouseDoubleClick)]
        public override HandlerResponse PreviewDoubleClick(
            BaseSemanticEventParams semanticEventParams)
        {
            var eventParams = semanticEventParams as PreviewDoubleClickEventParams;

            // The open command is found by the full name of its runtime type among
            // GenericCommands, and its absence raises an ApplicationException instead of being
            // ignored.
            if (eventParams.ViewModel is PackageDiagramViewModel)
            {
                //Das Open-Command unter den GenericCommands des ViewModels suchen
                var command = (eventParams.ViewModel as PackageDiagramViewModel).GenericCommands
                    .FirstOrDefault(cmd => cmd.GetType().FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands.PackageDiagramCommandsOpenCommand");

                if (command != null)
                {
                    command.Execute(eventParams.ViewModel as PackageDiagramViewModel, eventParams.ContainerViewModel);
                }
                else
                {
                    throw new ApplicationException("Das ViewModel PackageDiagramViewModel enthält kein Command PackageDiagramCommandsOpenCommand.");
                }
            }
            return HandlerResponse.Handled;
        }

        [SemanticEventHandler(SemanticEvents.PreviewMouseLeftButtonDown)]
        public override HandlerResponse PreviewLeftButtonDown(
            BaseSemanticEventParams semanticEventParams)
        {
            var eventParams = semanticEventParams as PreviewLeftButtonDownEventParams;

            // The window model is queried at once, but opening it is dispatched asynchronously
            // through the view service rather than run inside the mouse event.
            if (eventParams.ViewModel is PackageDiagramSimpleViewModel) // im Browserservice geladen
            {
                var diagramModel = ViewModelService.QueryViewModel<PackageDiagramWindowModel>(eventParams.ViewModel);
                ViewModelService.ViewService.AsyncDispatch(new Action(() =>
                {
                    WpfViewService.PaneService.OpenInDocumentContentHost(diagramModel);
                }));
            }
            return HandlerResponse.Handled;
        }
    }
}
