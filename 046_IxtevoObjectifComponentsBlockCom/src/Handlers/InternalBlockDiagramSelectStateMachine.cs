/*
 * Extends diagram selection so that internal block diagram entries open their diagrams. A double
 * click on an internal block diagram view model runs the open command stored under a fixed key in
 * its Commands. A left click on a simple internal block diagram view model queues opening the
 * related internal block diagram window in the document area. Both handlers return Unhandled, so
 * neither marks the event as consumed.
 */
using System;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Handlers
{
    /// <generated offset="1" />
    public class InternalBlockDiagramSelectStateMachine : SelectStateMachine
    {

        #region Handler: PreviewDoubleClick

        /// <inheritdoc />
        /// <generated offset="true" />
        [SemanticEventHandler(SemanticEvents.PreviewMouseDoubleClick)]
        public override HandlerResponse PreviewDoubleClick(BaseSemanticEventParams semanticEventParams)
        {
            var navigateTo = semanticEventParams as SelectStateMachine.PreviewDoubleClickEventParams;

            if (navigateTo.ViewModel is InternalBlockDiagramViewModel)
            {
                // Looks the command up by key in the Commands collection rather than by the type
                // name of the command.
                if ((navigateTo.ViewModel as InternalBlockDiagramViewModel).Commands.TryGetValue("InternalBlockDiagramViewOpenInternalBlockDiagramCommand", out var cmd))
                {
                    cmd.Execute(navigateTo.ViewModel as InternalBlockDiagramViewModel, navigateTo.ContainerViewModel);
                }
                else
                {
                    // A missing open command is raised as an exception rather than skipped.
                    throw new ApplicationException("Das ViewModel InternalBlockDiagramViewModel enthält kein Command InternalBlockDiagramViewOpenInternalBlockDiagramCommand.");
                }
            }
    
            // Unhandled is returned whether or not the command ran.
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

            if (navigateTo.ViewModel is InternalBlockDiagramSimpleViewModel)
            {
                // Finds the InternalBlockDiagramWindowModel for the clicked simple view model.
                var diagramModel = ViewModelService.QueryViewModel<InternalBlockDiagramWindowModel>(navigateTo.ViewModel);
                // Opening the document is passed to AsyncDispatch, so it is not done inside this
                // mouse handler.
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
