using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.RiaFramework.RiaDiagram.Handler
{
    /// <summary>
    /// Public interface to be implemented by all node update handlers
    /// used by the Diagram mouse handler interface implementation of the RiaSemanticService.
    /// </summary>
    public interface IDiagramResizeMoveNodeUpdateHandler
    {
        /// <summary>
        /// Returns a confirmation message for updating nodes, given by their view models, that changed (resized or moved). 
        /// This message not only verifies the correctness of the operation but also updates the given out values.
        /// </summary>
        /// <param name="movedNodes"></param>
        /// <param name="viewModelsToUpdate"></param>
        /// <param name="addedNodeRefs"></param>
        /// <param name="deletedNodeRefs"></param>
        /// <param name="message"></param>
        /// <param name="title"></param>
        /// <returns></returns>
        bool GetConfirmMessage(IEnumerable<GraphNodeViewModel> movedNodes, IEnumerable<ViewModel> viewModelsToUpdate, 
            HashSet<NodeReferenceViewModel> addedNodeRefs, HashSet<NodeReferenceViewModel> deletedNodeRefs,
            out string message, out string title);

        /// <summary>
        /// Returns all the changed atended view as well as the semanticaly changed views after try to update the nodes that got resized (and moved).
        /// </summary>
        /// <param name="viewModelsToUpdate">The view model of nodes that got updated</param>
        /// <param name="viewModelsToRefresh">The collection of changed view models that
        /// must be refreshed and updated. This collection includes the semantically changed view models as well as
        /// view models on which updates where applied.</param>
        void UpdateAndQueryChangedViewModels(IEnumerable<ViewModel> viewModelsToUpdate, IEnumerable<ViewModel> viewModelsToRefresh);
    }
}
