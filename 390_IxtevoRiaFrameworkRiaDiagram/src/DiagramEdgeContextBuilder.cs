using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.RiaFramework.RiaDiagram
{
    /// <summary>
    /// This interface is implemented by <see cref="DiagramEdgeContextBuilder{EdgeSemanticElementViewModelType}"/>
    /// for use within the UI.
    /// </summary>
    public interface IDiagramEdgeContextBuilder : IViewModelExtension
    {
        /// <summary>
        /// Returns true when <see cref="GetRelationshipViewDataFullName"/> supports a given
        /// <paramref name="relationshipViewDataFullName"/> in a
        /// <see cref="DiagramEdgeContextBuilder{EdgeSemanticElementViewModelType}"/> subclass implementation.
        /// </summary>
        /// <param name="relationshipViewDataFullName">FullName of a <see cref="SemanticElementViewData"/> implementation</param>
        /// <returns>true when the diagram element can be built in the context of the semantic element,
        /// false otherwise</returns>
        bool CanBuildContextEdge(string relationshipViewDataFullName);

        /// <summary>
        /// Returns the <see cref="Type.FullName"/> of the <see cref="ViewModelAttribute.ViewDataType"/> of the
        /// relationship ViewModel type in a
        /// <see cref="DiagramEdgeContextBuilder{EdgeSemanticElementViewModelType}"/> subclass implementation.
        /// </summary>
        /// <returns>FullName of the diagram element's ViewDataType</returns>
        string GetRelationshipViewDataFullName();

        /// <summary>
        /// Find all semantic context nodes of a new Diagram Node, that can be built from a certain
        /// <paramref name="directionName"/>- and <paramref name="relationshipId"/>-context.
        /// </summary>
        /// <param name="diagram">Target Diagram for which the context nodes are determined</param>
        /// <param name="directionName">The Direction name that allows to resolve a Direction to place the new node</param>
        /// <param name="relationshipId">Semantic element to build a new node from</param>
        /// <param name="contextElementEntityId">Id of the contextual element</param>
        /// <param name="contextNode">The context node</param>
        /// <returns>Nodes of context elements that the <paramref name="relationshipId"/>
        /// relationship belongs to.</returns>
        IEnumerable<GraphNodeViewModel> FindContextNodes(DiagramViewModel diagram, string directionName,
            EntityId relationshipId, EntityId contextElementEntityId, GraphNodeViewModel contextNode);


        /// <summary>
        /// The concrete subclass in the extension must provide a method to build a
        /// <see cref="GraphEdgeViewModel"/> based on a relationship and its context element.
        /// The instance may depend on the <paramref name="otherNode"/> container.
        /// </summary>
        /// <param name="diagram">Diagram needed to retrieve <see cref="DiagramElementViewData"/> from <see cref="ViewModel.EntityStore"/></param>
        /// <param name="contextNode">Semantic context node</param>
        /// <param name="otherNode">"Diagram Node" or null in a "context element of a context element" scenario</param>
        /// <param name="semanticElementId"><see cref="EntityId"/> of the relationship to create a diagram element from</param>
        /// <param name="directionName">The Direction name that allows to resolve a Direction to place the new node</param>
        /// <returns>Newly created GraphEdgeViewModel instance</returns>
        GraphEdgeViewModel BuildEdgeForSemanticElementId(DiagramViewModel diagram, GraphNodeViewModel contextNode, GraphNodeViewModel otherNode,
                                                         string directionName,
                                                         EntityId semanticElementId);
    }


    /// <summary>
    /// Base class for parameterized extension implementations of <see cref="IDiagramEdgeContextBuilder" />.
    /// The extension class is also an extension to Semantic
    /// Elements: For every supported diagram elements' relationship viewdatatype, an extension must be provided.
    ///
    /// You must apply the <see cref="AddEdgeDiagramContextAttribute"/> attribute to the class for each type
    /// of <see cref="DiagramViewModel"/> that you want to support.
    /// </summary>
    /// <typeparam name="EdgeSemanticElementViewModelType">actual viewdata element to create</typeparam>
    public abstract class DiagramEdgeContextBuilder<EdgeSemanticElementViewModelType> : IDiagramEdgeContextBuilder
        where EdgeSemanticElementViewModelType : ViewModel
    {
        /// <summary>
        /// Support is decided by exact equality with the ViewDataType full name of
        /// EdgeSemanticElementViewModelType. A null name throws.
        /// </summary>
        public virtual bool CanBuildContextEdge(string relationshipViewDataFullName)
        {
            // The null check runs before the reflection lookup on the attribute.
            if (relationshipViewDataFullName == null)
            {
                throw new ArgumentNullException(nameof(relationshipViewDataFullName));
            }
            // An override of GetRelationshipViewDataFullName does not change this comparison,
            // because both members read the attribute directly.
            return relationshipViewDataFullName ==
                   ViewModelAttribute.GetFromType(typeof(EdgeSemanticElementViewModelType)).ViewDataType.FullName;
        }

        /// <summary>
        /// This is derived on every call from the ViewModelAttribute of
        /// EdgeSemanticElementViewModelType.
        /// </summary>
        public virtual string GetRelationshipViewDataFullName()
        {
            return ViewModelAttribute.GetFromType(typeof(EdgeSemanticElementViewModelType)).ViewDataType.FullName;
        }

        /// <summary>
        /// Adds a <paramref name="newLink"/> instance to the <paramref name="diagram"/>.
        /// The edge will be appended to the collection that is specified by the <see cref="AddNodeDiagramContextAttribute.OwnerCollectionName"/>
        /// argument of the applied <see cref="AddEdgeDiagramContextAttribute"/> for the extension class.
        /// </summary>
        /// <param name="diagram"><see cref="DiagramViewModel"/> to add the node to</param>
        /// <param name="newLink">Edge to add</param>
        protected void AddEdgeToDiagram(DiagramViewModel diagram, GraphEdgeViewModel newLink)
        {
            // Both arguments are validated before the attribute is looked up.
            if (diagram == null)
            {
                throw new ArgumentNullException(nameof(diagram));
            }
            if (newLink == null)
            {
                throw new ArgumentNullException(nameof(newLink));
            }
            // The edge attribute is matched by the diagram's exact runtime type full name. The
            // first match supplies the collection name.
            var attribute = AddEdgeDiagramContextAttribute.GetFromType(GetType())
                                                          .FirstOrDefault(a => a.DiagramViewModelTypeFullName == diagram.GetType().FullName);
            // This value is null for attributes created with the single-argument constructor.
            var ownerCollectionName = attribute.OwnerCollectionName;
            diagram.AddEdge(newLink, ownerCollectionName);
        }

        /// <summary>
        /// Whether one end of an existing link is the given node: by entity id ignoring version, or,
        /// for a node that has no entity id yet, by intermediary id on a link end without one.
        /// </summary>
        protected static bool LinkEndMatches(EntityId linkNodeId, string linkNodeIntermediaryId, GraphNodeViewModel node)
        {
            if (node.EntityId != null)
            {
                return linkNodeId != null && linkNodeId.EqualsIgnoreVersion(node.EntityId);
            }

            return linkNodeId == null && linkNodeIntermediaryId == node.IntermediaryId;
        }

        /// <summary>
        /// Implementations receive contextNode and both ids, and they return the nodes that the
        /// relationship connects to in the diagram.
        /// </summary>
        public abstract IEnumerable<GraphNodeViewModel> FindContextNodes(DiagramViewModel diagram, string directionName,
                                                                         EntityId relationshipId, EntityId contextElementEntityId,
                                                                         GraphNodeViewModel contextNode);

        /// <summary>
        /// otherNode may be null in the context-of-a-context case, so implementations must handle a
        /// null otherNode.
        /// </summary>
        public abstract GraphEdgeViewModel BuildEdgeForSemanticElementId(DiagramViewModel diagram, GraphNodeViewModel contextNode,
                                                                         GraphNodeViewModel otherNode,
                                                                         string directionName, EntityId semanticElementId);
    }
}
