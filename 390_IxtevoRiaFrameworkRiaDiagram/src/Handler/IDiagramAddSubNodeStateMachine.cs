using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using System.Collections.Generic;

namespace Ixtevo.RiaFramework.RiaDiagram.Handler
{
    /// <summary>
    /// Defines the interface of the state machine which implements all semantic handlers
    /// which are responsible to create subnode.
    /// </summary>
    public interface IDiagramAddSubNodeStateMachine
    {
        /// <summary>
        /// Resets the potential clickTargets.
        /// Invoked by the diagram handler and normally after the creation of the edge.
        /// </summary>
        void ResetPotentialClickTargets();

        /// <summary>
        /// Prepares the state machine to accept mouse clicks on a potential target node.
        /// </summary>
        void SetPotentialClickTargets();

        /// <summary>
        /// Init location and NodeFormFilter
        /// The aim is to initialize the state machine before mouse has to be moved.
        /// </summary>
        /// <param name="diagramViewModel">The diagram view model.</param>
        void Init(DiagramViewModel diagramViewModel);

        /// <summary>
        /// Gets the valid nodes which are potential clicktargets for target nodes.
        /// </summary>
        /// <returns>Enumeration over all potential source nodes</returns>
        IEnumerable<GraphNodeViewModel> GetPotentialTargetNodes();

        /// <summary>
        ///  Creates the temporary sub node for given target node on last location.
        /// </summary>
        /// <param name="targetNode">View model of target node</param>
        /// <returns>Sub node view model</returns>
        GraphNodeViewModel GetOrCreateTempNode(GraphNodeViewModel targetNode);

        /// <summary>
        /// Sets the position of the temporary node.
        /// </summary>
        /// <param name="semanticPoint">The position of the cursor as <see cref="SemanticPoint"/> </param>
        void SetTempNodePosition(SemanticPoint semanticPoint);

        /// <summary>
        /// Sets the position of the temporary node with given position relative to diagram canvas.
        /// </summary>
        /// <param name="diagramAbsoluteSemanticPoint">Position as <see cref="SemanticPoint"/></param>
        void SetTempNodePositionOnTargetNode(SemanticPoint diagramAbsoluteSemanticPoint);

        /// <summary>
        /// Creates a node dialog.
        /// </summary>
        /// <returns>Returns a composed cap project browser as a dialog to select diagram elements for subnode.</returns>
        ViewModel GetOrCreateNodeDialog();

        /// <summary>
        /// Saves the time node view models.
        /// </summary>
        /// <returns>Returns the changed nodes</returns>
        List<ViewModel> SaveValues();

        /// <summary>
        /// Deletes the temp node from diagram if it exists.
        /// </summary>
        void DeleteTempNodeFromDiagram();

        /// <summary>
        /// Cancels this instance.
        /// </summary>
        void Cancel();

        /// <summary>
        /// Gets the required access kind. If not overwritten. The scope-full-value will be used.
        /// </summary>
        /// <returns></returns>
        AccessKind GetRequiredAccessKind();

        /// <summary>
        /// Checks whether the user has the right to create a semantic element.
        /// </summary>
        /// <returns></returns>
        bool HasRightToCreateSemanticElement();
        }
}
