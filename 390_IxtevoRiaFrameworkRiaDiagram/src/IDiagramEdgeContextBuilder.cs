using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.RiaFramework.RiaDiagram
{
    /// <summary>
    /// public interface that must be implemented by all edge view model extensions.
    /// Implementing extensions of extendable edge view model will respectively invoke
    /// the methods defined in this method to decide if the extension can be added to diagram
    /// and update the target view model collection by the extension method to be implemented.
    /// </summary>
    public interface IDiagramEdgeContextBuilder: IViewModelExtension 
    {
        /// <summary>
        /// Checks if an Edge can be created for the given element of enumeration of context nodes. 
        /// </summary>
        /// <param name="relationshipViewDataFullName"></param>
        /// <returns>True, if an Edge can be created otherwise false</returns>
        bool CanBuildContextEdge(string relationshipViewDataFullName);

        /// <summary>
        /// Creates an Edge for a given element of enumeration of context nodes for a given element of enumeration
        /// of target nodes. The edge will be added to the visual elements of the target diagram.
        /// </summary>
        /// <param name="diagram">The target diagram (optional parameter, can be null)</param>
        /// <param name="contextNode">context node (optional parameter, can be null)</param>
        /// <param name="otherNode">other node (optional parameter, can be null)</param>
        /// <param name="directionName"></param>
        /// <param name="semanticElementId">EntityId of the relationship semantics</param>
        GraphEdgeViewModel BuildEdgeForSemanticElementId(DiagramViewModel diagram, GraphNodeViewModel contextNode, GraphNodeViewModel otherNode, string directionName, EntityId semanticElementId);
        
        /// <summary>
        /// Returns the FullName of the ViewData for which this extension is applicable
        /// </summary>
        /// <returns></returns>
        string GetRelationshipViewDataFullName();

        /// <summary>
        /// Find the context nodes of relationship that in combination with the property 
        /// for that the info is passed as well as the direction, the nodes are retrieved from the data model.
        /// </summary>
        /// <param name="contextElementEntityId">The entity id of the context element to whom context view the node is opened</param>
        /// <param name="contextNode">The context node delivered (optional)</param>
        /// <param name="diagram"></param>
        /// <param name="directionName"></param>
        /// <returns>IEnumerable list with GraphNodeViewModel</returns>
        IEnumerable<GraphNodeViewModel> FindContextNodes(DiagramViewModel diagram, string directionName,
            EntityId relationshipId, EntityId contextElementEntityId, GraphNodeViewModel contextNode);
    }
}
