/*
 * Extends diagram selection so that block diagram entries open their diagrams. A double click on a
 * block diagram view model runs its open command, which is found by the command's runtime type
 * name. A left click on a simple block diagram view model queues opening the related block diagram
 * window in the document area. Both handlers return Unhandled, so neither marks the event as
 * consumed.
 */
using System;
using System.Linq;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Handlers
{
    /// <generated offset="1" />
    public class BlockDiagramSelectStateMachine : SelectStateMachine
    {

        #region Handler: PreviewDoubleClick

        /// <inheritdoc />
        /// <generated offset="true" />
        [SemanticEventHandler(SemanticEvents.PreviewMouseDoubleClick)]
        public override HandlerResponse PreviewDoubleClick(BaseSemanticEventParams semanticEventParams)
        {
            var navigateTo = semanticEventParams as SelectStateMachine.PreviewDoubleClickEventParams;

            if (navigateTo.ViewModel is BlockDiagramViewModel)
            {
                // Matches the command by the name of its class rather than by a key. The first
                // command whose type has this name is used.
                var command = (navigateTo.ViewModel as BlockDiagramViewModel).GenericCommands.FirstOrDefault(cmd => cmd.GetType().Name == "BlockDiagramCommandsOpenBlockDiagramCommand");
                if (command != null)
                {
                    command.Execute(navigateTo.ViewModel as BlockDiagramViewModel, navigateTo.ContainerViewModel);
                }
                else
                {
                    // A block diagram view model without this command is treated as an error here
                    // rather than being silently ignored.
                    throw new ApplicationException("Das ViewModel BlockDiagramViewModel enthält kein Command BlockDiagramCommandsOpenBlockDiagramCommand.");
                }
            }
    
            // Returned on every path, including after the open command has run.
            return HandlerResponse.Unhandled;
        }
    

        #endregion

        #region Handler: PreviewLeftButtonDown

        /// <inheritdoc />
        /// <generated offset="true" />
        [SemanticEventHandler(SemanticEvents.PreviewMouseLeftButtonDown)]
        public override HandlerResponse PreviewLeftButtonDown(BaseSemanticEventParams semanticEventParams)
        {
            var navigateTo = semanticEventParams as SelectStateMachine.PreviewLeftButtonDownEventParams;

            if (navigateTo.ViewModel is BlockDiagramSimpleViewModel)
            {
                // Looks up the BlockDiagramWindowModel related to the simple view model that was
                // clicked.
                var diagramModel = ViewModelService.QueryViewModel<BlockDiagramWindowModel>(navigateTo.ViewModel);
                // The open is handed to AsyncDispatch rather than run inside this mouse handler.
                ViewModelService.ViewService.AsyncDispatch(new Action(() =>
                {
                    WpfViewService.PaneService.OpenInDocumentContentHost(diagramModel);
                }));
            }
    
            return HandlerResponse.Unhandled;
        }
    

        #endregion

    }
}
