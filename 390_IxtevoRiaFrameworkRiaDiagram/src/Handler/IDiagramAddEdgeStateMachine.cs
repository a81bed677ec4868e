using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaAccessScopes;


namespace Ixtevo.RiaFramework.RiaDiagram.Handler
{
    /// <summary>
    /// Defines the interface of the state machine which implements all semantic handlers
    /// which are responsible to create EdgeViewModel objects.
    /// </summary>
    public interface IDiagramAddEdgeStateMachine
    {
        /// <summary>
        /// Initializes this instance.
        /// Same method which must be invoked from IDiagramAddHandler.Init.
        /// </summary>
        /// <param name="diagramViewModel">The diagram to be initialized.</param>
        void Init(DiagramViewModel diagramViewModel);

        /// <summary>
        /// Set potential click-targets for new an edge.
        /// Sets the potential source nodes for a new edge if the test passes.
        /// The semantic events LeftButtonDown and LeftButtonUp are stopped if the test fails.
        /// </summary>
        void SetPotentialClickTargets();

        /// <summary>
        /// Resets potential clickTargets.
        /// Invoked by the diagram handler and normally after the creation of the edge.
        /// </summary>
        void ResetPotentialClickTargets();

        /// <summary>
        /// Get the valid nodes which are potentional clicktargets for source nodes.
        /// Returns null if no potential source nodes are defined.
        /// </summary>
        /// <returns></returns>
        IEnumerable<GraphNodeViewModel> GetPotentialSourceNodes();

        /// <summary>
        /// Get the edges which are potentional clicktargets for source nodes.
        /// Returns null if no potential source edges are defined.
        /// </summary>
        /// <returns></returns>
        IEnumerable<GraphEdgeViewModel> GetPotentialSourceEdges();

        /// <summary>
        /// Sets a node as source for a new multi edge.
        /// This method is invoked by the handler when the user selects a source node.
        /// The preview indicator can be removed and the begin of the edge visualized for example.
        /// This method also defines the potential target nodes for a new edge.
        /// </summary>
        /// <param name="sourceNode"></param>
        void SetSourceNode(GraphNodeViewModel sourceNode);

        /// <summary>
        /// Sets a edge part as source for a new multi edge.
        /// This method is invoked by the handler when the user selects a edge part as source.
        /// The preview indicator can be removed and the begin of the edge visualized for example.
        /// This method also defines the potential target nodes for a new edge.
        /// </summary>
        /// <param name="sourceEdgePart"></param>
        /// <param name="sourceIsWayPoint"></param>
        /// <param name="waypointIndex"></param>
        void SetSourceEdgePart(GraphEdgePartViewModel sourceEdgePart, int waypointIndex, bool sourceIsWayPoint);

        /// <summary>
        /// Gets the valid nodes which are potentional clicktargets for target nodes.
        /// Returns null if no potential target nodes are defined.
        /// </summary>
        /// <returns></returns>
        IEnumerable<GraphNodeViewModel> GetPotentialTargetNodes();

        /// <summary>
        /// Creates the temporary edge. If a node is passed, a direct edge between the selected source node and the semantic target node is created.
        /// If no target node is passed, an edge with a waypoint is created at the last known mouse position.
        /// </summary>
        /// <param name="targetNode">the target node</param>
        /// <returns>The new temporary edge</returns>
        GraphEdgeViewModel CreateTemporaryEdge(GraphNodeViewModel targetNode);

        /// <summary>
        /// Gets the new edge which was previously created by the state machine.
        /// The edge is not part of the diagram.
        /// </summary>
        /// <returns></returns>
        GraphEdgeViewModel GetTemporaryEdge();

        /// <summary>
        /// Saves the edge which was previously created by the state machine.
        /// The edge received is added to the diagram.
        /// </summary>
        void SaveEdge(GraphNodeViewModel targetNode);

        /// <summary>
        /// Saves the edge which was previously created by the state machine.
        /// The edge received is added to the diagram.
        /// </summary>
        /// <param name="targetEdge"></param>
        void SaveEdge(GraphEdgeViewModel targetEdge);

        /// <summary>
        /// Saves the edge which was previously created by the state machine.
        /// The edge received is added to the diagram.
        /// </summary>
        void SaveEdge(GraphEdgePartViewModel targetEdgePart);

        /// <summary>
        /// Clears the temporary edges. Reset and clear all temp data from the state machine.
        /// </summary>
        void ClearTemporaryEdges();

        /// <summary>
        /// Cancels the write operation and rollbacks all diagram changes.
        /// </summary>
        void Cancel();

        /// <summary>
        /// Checks whether the user has the right to create a semantic element.
        /// </summary>
        /// <returns></returns>
        bool HasRightToCreateSemanticElement();
    }
}
