/*
 * Reroutes the edges attached to a node. Execute stores the node's diagram in Diagram before
 * anything else, since GetLinksToReRoute reads it. The links are then routed with labels
 * initialised and passed to ViewModelService to update and query. A wait cursor covers the work
 * and is reset in finally.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.RiaFramework.RiaDiagram.Commands
{
    [CommandRequiredAccessRight(AccessKind.Read)]
    public abstract class ReRouteNodeLinksCommand<ContextNodeViewModelType> : ViewModelCommand<ContextNodeViewModelType> 
        where ContextNodeViewModelType : GraphNodeViewModel
    {
        /// <summary>
        /// The diagram used when routing the links
        /// </summary>
        protected DiagramViewModel Diagram;

        protected virtual bool GetExecuteAsync(ContextNodeViewModelType contextViewModel)
        {
            return ViewModelService.ExecuteAsyncByDefault;
        }

        /// <summary>
        /// Listing of links to route
        /// </summary>
        /// <param name="contextNodeViewModel"></param>
        /// <returns></returns>
        protected virtual IEnumerable<GraphEdgeViewModel> GetLinksToReRoute(ContextNodeViewModelType contextNodeViewModel)
        {
            // Default: edges whose source or target id matches the node's EntityId ignoring
            // version. The Where result is lazy, so each enumeration below filters again.
            return Diagram.GetEdges().Where(l => l.SourceNodeId.EqualsIgnoreVersion(contextNodeViewModel.EntityId) || l.TargetNodeId.EqualsIgnoreVersion(contextNodeViewModel.EntityId));
        }

        public override void Execute(ContextNodeViewModelType contextNodeViewModel, object contextView)
        {
            Diagram = contextNodeViewModel.ParentDiagram;
            var executeAsync = GetExecuteAsync(contextNodeViewModel);
            try
            {
                // The wait cursor override is keyed by the node view-model type.
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ContextNodeViewModelType));

                var links = GetLinksToReRoute(contextNodeViewModel);
                Diagram.RouteLinksAndInitAllLabels(links);
                // The same link sequence is given both as the update and the query set.
                ViewModelService.UpdateAndQueryViewModels(links.OfType<ViewModel>(), links.OfType<ViewModel>(), executeAsync);
            }
            finally
            {
                // Runs even when routing throws, so the cursor never stays in wait state.
                ViewModelService.CursorService.ResetOverrideCursor();
            }

        }

    }
}
