/*
 * Lets requirement elements appear on other diagrams. One builder places requirement nodes on
 * requirement, class, block, internal block, use case and goal diagrams. Three edge builders draw
 * satisfies and derive links between requirement nodes and use case or goal nodes. Each edge
 * builder does two jobs: FindContextNodes lists the nodes already on a diagram that match the
 * element at the other end of a relationship and still lack an edge for it, and
 * BuildEdgeForSemanticElementId creates that edge. The direction name "Clients" or "Servers"
 * chooses which kind of node is searched and which node becomes the edge's source or target.
 */
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Linq;
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Extensions {
    /// <summary>
    /// The attribute names the use case diagram window model only by its full type name string, and
    /// registers this builder under "AdditionalEdges".
    /// </summary>
    [AddEdgeDiagramContext("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel", "AdditionalEdges")]
    public class UseCaseSatisfiesReqLinkContextBuilder : DiagramEdgeContextBuilder<UseCaseDiagramSatisfiesReqLinkSemanticViewModel> {
        /// <summary>
        /// Under "Clients" the other node is the source and the context node the target, and
        /// "Servers" swaps them. This matches FindContextNodes: under "Clients" the found nodes are
        /// use case nodes, so the edge runs from the use case to the requirement context node;
        /// under "Servers" the context node is the use case and the edge runs to the found
        /// requirement node.
        /// </summary>
        public override GraphEdgeViewModel BuildEdgeForSemanticElementId(DiagramViewModel diagram, GraphNodeViewModel contextNode, GraphNodeViewModel otherNode, string directionName, EntityId semanticElementId) {
            switch (directionName) {
                case "Clients":
                    return BuildSatisfiesLink(diagram, otherNode, contextNode, semanticElementId);
                case "Servers":
                    return BuildSatisfiesLink(diagram, contextNode, otherNode, semanticElementId);
                default:
                    // Any other name, null included, falls through to this exception.
                    throw new ContextBuilderException(string.Format("Unknown direction name '{0}'.", directionName));
            }
        }

        /// <summary>
        /// The edge is initialised with the diagram's id and added to the diagram before its
        /// semantic relationship is attached; the relationship is only initialised from the
        /// existing id and marked query-only.
        /// </summary>
        private GraphEdgeViewModel BuildSatisfiesLink(DiagramViewModel diagram, GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode, EntityId semanticElementId) {
            var link = new UseCaseDiagramSatisfiesReqLinkViewModel();
            link.InitNew(diagram.EntityId);
            AddEdgeToDiagram(diagram, link);
            link.SatisfiesReqRship = new UseCaseDiagramSatisfiesReqLinkSemanticViewModel();
            link.SatisfiesReqRship.Init(semanticElementId);
            link.SatisfiesReqRship.IsQueryOnly = true;
            // An end whose node has no EntityId is recorded through its IntermediaryId instead, so
            // each end sets exactly one of the two ids.
            if (sourceNode.EntityId != null) {
                link.SourceNodeId = sourceNode.EntityId;
            }
            else {
                link.SourceNodeIntermediaryId = sourceNode.IntermediaryId;
            }
            if (targetNode.EntityId != null) {
                link.TargetNodeId = targetNode.EntityId;
            }
            else {
                link.TargetNodeIntermediaryId = targetNode.IntermediaryId;
            }
            // All three labels are switched on for every edge built here.
            link.IsEdgeLabelVisible = true;
            link.IsSourceLabelVisible = true;
            link.IsTargetLabelVisible = true;
            return link;
        }

        /// <summary>
        /// Returns a deferred LINQ query, so the diagram is read only when the caller enumerates
        /// the result. For each candidate node, the existence check scans every satisfies edge, so
        /// the cost grows with nodes times edges. IDs are compared with EqualsIgnoreVersion, so a
        /// node showing an older version of the element still matches.
        /// </summary>
        public override IEnumerable<GraphNodeViewModel> FindContextNodes(DiagramViewModel diagram, string directionName, EntityId relationshipId, EntityId contextElementEntityId, GraphNodeViewModel contextNode) {
            switch (directionName) {
                case "Clients":
                    return GetUseCaseNodes(diagram).Where(useCaseNode => useCaseNode.SemanticElementId.EqualsIgnoreVersion(contextElementEntityId) && !SatisfiesLinkExists(diagram, relationshipId, useCaseNode, contextNode)).OfType<GraphNodeViewModel>();
                case "Servers":
                    return GetRequirementNodes(diagram).Where(requirementNode => requirementNode.Requirement.EntityId.EqualsIgnoreVersion(contextElementEntityId) && !SatisfiesLinkExists(diagram, relationshipId, contextNode, requirementNode)).OfType<GraphNodeViewModel>();
                default:
                    throw new ContextBuilderException(string.Format("Unknown direction name '{0}'.", directionName));
            }
        }

        private IEnumerable<RequirementNodeViewModel> GetRequirementNodes(DiagramViewModel diagram) {
            return diagram.GetNodes<RequirementNodeViewModel>();
        }

        private IEnumerable<GraphNodeViewModel> GetUseCaseNodes(DiagramViewModel diagram) {
            // Use case nodes are picked by an exact match on the runtime type's full name, so a
            // subclass with a different name is not found.
            return diagram.GetNodes().Where(n => n.GetType().FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramUseCaseNodeViewModel");
        }

        /// <summary>
        /// True when some satisfies edge carries the same relationship id, ignoring version, and
        /// joins these two nodes in this direction. An edge whose end was recorded only by
        /// intermediary id has a null SourceNodeId or TargetNodeId, so it never counts as existing.
        /// </summary>
        private bool SatisfiesLinkExists(DiagramViewModel diagram, EntityId relationshipEntityId, GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode) {
            return GetSatisfiesLinks(diagram).Any(link => {
                return link.SatisfiesReqRship.EntityId.EqualsIgnoreVersion(relationshipEntityId)
                    && link.SourceNodeId != null && link.SourceNodeId.EqualsIgnoreVersion(sourceNode.EntityId)
                    && link.TargetNodeId != null && link.TargetNodeId.EqualsIgnoreVersion(targetNode.EntityId);
            });
        }

        private static IEnumerable<UseCaseDiagramSatisfiesReqLinkViewModel> GetSatisfiesLinks(DiagramViewModel diagram) {
            return diagram.GetEdges<UseCaseDiagramSatisfiesReqLinkViewModel>();
        }
    }
   
    /// <summary>
    /// Registered on six diagram window models: under "RequirementNodes" on the requirements
    /// diagram and under "AdditionalNodes" on the others.
    /// </summary>
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel", "RequirementNodes")]
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDiagramWindowModel", "AdditionalNodes")]
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel", "AdditionalNodes")]
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramWindowModel", "AdditionalNodes")]
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel", "AdditionalNodes")]
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramWindowModel", "AdditionalNodes")]
    public class RequirementElementNodeBuilder : DiagramElementNodeBuilder<RequirementNodeViewModel> {
        /// <summary>
        /// Only SystemRequirementViewModel instances are accepted; a null element fails the type
        /// test and yields false.
        /// </summary>
        public override bool CanAddElementToDiagram(DiagramViewModel targetDiagramViewModel, ViewModel elementViewModel) {
            var result = false;
            if (elementViewModel is SystemRequirementViewModel) {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Returns null for any element that CanAddElementToDiagram would reject. The position is
        /// set on the built node before SetNodeBaseProperties runs.
        /// </summary>
        public override GraphNodeViewModel BuildNode(DiagramViewModel targetDiagramViewModel, ViewModel elementViewModel, double nodePositionX, double nodePositionY) {
            if (elementViewModel is SystemRequirementViewModel) {
                var reqNode = BuildRequirementNode(targetDiagramViewModel, elementViewModel);
                reqNode.X = nodePositionX;
                reqNode.Y = nodePositionY;
                SetNodeBaseProperties(reqNode);
                return reqNode;
            }
            return null;
        }

        /// <summary>
        /// The node gets InitNew with the diagram's id and is added to the diagram. Its Requirement
        /// part gets Init with the dragged element's id, so it points at the existing requirement
        /// and is marked query-only.
        /// </summary>
        private RequirementNodeViewModel BuildRequirementNode(DiagramViewModel diagramViewModel, ViewModel dragViewModel) {
            var node = new RequirementNodeViewModel();
            node.InitNew(diagramViewModel.EntityId);
            AddNodeToDiagram(diagramViewModel, node);
            node.Requirement = new RequirementNodeRequirementViewModel();
            node.Requirement.IsQueryOnly = true;
            node.Requirement.Init(dragViewModel.EntityId);
            return node;
        }

        /// <summary>
        /// Yields a single semantic entity type name, the requirement wrapper type.
        /// </summary>
        public override IEnumerable<string> VisibleSemanticEntityTypeNames {
            get { yield return "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement"; }
        }

        /// <summary>
        /// Yields the single stereotype name "Requirement".
        /// </summary>
        public override IEnumerable<string> SemanticStereotypeNames {
            get { yield return "Requirement";}
        }
    }
    /// <summary>
    /// Registered only on the goal diagram window model; here the requirement node is the source
    /// end of the link, the reverse of the satisfies builder.
    /// </summary>
    [AddEdgeDiagramContext("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramWindowModel", "AdditionalEdges")]
    public class GoalDeriveReqLinkContextBuilder : DiagramEdgeContextBuilder<GoalDerivedReqLinkSemanticViewModel> {
        /// <summary>
        /// Under "Clients" the other node, a requirement found by FindContextNodes, becomes the
        /// source and the context goal node the target. Under "Servers" the context requirement
        /// node is the source and the found goal node the target.
        /// </summary>
        public override GraphEdgeViewModel BuildEdgeForSemanticElementId(DiagramViewModel diagram, GraphNodeViewModel contextNode, GraphNodeViewModel otherNode, string directionName, EntityId semanticElementId) {
            switch (directionName) {
                case "Clients":
                    return BuildDeriveLink(diagram, otherNode, contextNode, semanticElementId);
                case "Servers":
                    return BuildDeriveLink(diagram, contextNode, otherNode, semanticElementId);
                default:
                    throw new ContextBuilderException(string.Format("Unknown direction name '{0}'.", directionName));
            }
        }

        /// <summary>
        /// Same sequence as the satisfies edge: create, InitNew with the diagram id, add to the
        /// diagram, then attach the query-only derive relationship by id.
        /// </summary>
        private GraphEdgeViewModel BuildDeriveLink(DiagramViewModel diagram, GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode, EntityId semanticElementId) {
            var link = new GoalDerivedReqLinkViewModel();
            link.InitNew(diagram.EntityId);
            AddEdgeToDiagram(diagram, link);
            link.GoalDeriveReqRshp = new GoalDerivedReqLinkSemanticViewModel();
            link.GoalDeriveReqRshp.Init(semanticElementId);
            link.GoalDeriveReqRshp.IsQueryOnly = true;
            // Each end falls back to the node's IntermediaryId when the node has no EntityId.
            if (sourceNode.EntityId != null) {
                link.SourceNodeId = sourceNode.EntityId;
            }
            else {
                link.SourceNodeIntermediaryId = sourceNode.IntermediaryId;
            }
            if (targetNode.EntityId != null) {
                link.TargetNodeId = targetNode.EntityId;
            }
            else {
                link.TargetNodeIntermediaryId = targetNode.IntermediaryId;
            }
            link.IsEdgeLabelVisible = true;
            link.IsSourceLabelVisible = true;
            link.IsTargetLabelVisible = true;
            return link;
        }

        /// <summary>
        /// "Clients" searches requirement nodes, which would be the source toward the context node.
        /// "Servers" searches goal nodes, which would be the target. Candidates already joined by
        /// an edge for this relationship are left out, and the query stays deferred until
        /// enumerated.
        /// </summary>
        public override IEnumerable<GraphNodeViewModel> FindContextNodes(DiagramViewModel diagram, string directionName, EntityId relationshipId, EntityId contextElementEntityId, GraphNodeViewModel contextNode) {
            switch (directionName) {
                case "Clients":
                    return GetRequirementNodes(diagram).Where(requirementNode => requirementNode.Requirement.EntityId.EqualsIgnoreVersion(contextElementEntityId) && !DeriveLinkExists(diagram, relationshipId, requirementNode, contextNode)).OfType<GraphNodeViewModel>();
                case "Servers":
                    return GetGoalNodes(diagram).Where(goalNode => goalNode.SemanticElementId.EqualsIgnoreVersion(contextElementEntityId) && !DeriveLinkExists(diagram, relationshipId, contextNode, goalNode)).OfType<GraphNodeViewModel>();
                default:
                    throw new ContextBuilderException(string.Format("Unknown direction name '{0}'.", directionName));
            }
        }

        private IEnumerable<RequirementNodeViewModel> GetRequirementNodes(DiagramViewModel diagram) {
            return diagram.GetNodes<RequirementNodeViewModel>();
        }

        private IEnumerable<GraphNodeViewModel> GetGoalNodes(DiagramViewModel diagram) {
            // Goal nodes are matched by exact full type name, so only that one concrete type
            // qualifies.
            return diagram.GetNodes().Where(n => n.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalNodeViewModel");
        }

        /// <summary>
        /// Matches on relationship id and both end node EntityIds, each ignoring version. Edges
        /// whose ends hold only intermediary ids are never counted.
        /// </summary>
        private bool DeriveLinkExists(DiagramViewModel diagram, EntityId relationshipEntityId, GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode) {
            return GetDeriveLinks(diagram).Any(link => {
                return link.GoalDeriveReqRshp.EntityId.EqualsIgnoreVersion(relationshipEntityId)
                    && link.SourceNodeId != null && link.SourceNodeId.EqualsIgnoreVersion(sourceNode.EntityId)
                    && link.TargetNodeId != null && link.TargetNodeId.EqualsIgnoreVersion(targetNode.EntityId);
            });
        }

        private static IEnumerable<GoalDerivedReqLinkViewModel> GetDeriveLinks(DiagramViewModel diagram) {
            return diagram.GetEdges<GoalDerivedReqLinkViewModel>();
        }
    }
    /// <summary>
    /// Registered on the use case diagram window model. It follows the goal derive builder, with
    /// use case nodes in place of goal nodes.
    /// </summary>
    [AddEdgeDiagramContext("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel", "AdditionalEdges")]
    public class UseCaseDerivedReqLinkContextBuilder : DiagramEdgeContextBuilder<UseCaseDerivedReqLinkSemanticViewModel> {
        /// <summary>
        /// Under "Clients" the found requirement node is the source and the context use case node
        /// the target. Under "Servers" the context requirement node is the source and the found use
        /// case node the target.
        /// </summary>
        public override GraphEdgeViewModel BuildEdgeForSemanticElementId(DiagramViewModel diagram, GraphNodeViewModel contextNode, GraphNodeViewModel otherNode, string directionName, EntityId semanticElementId) {
            switch (directionName) {
                case "Clients":
                    return BuildDerivedLink(diagram, otherNode, contextNode, semanticElementId);
                case "Servers":
                    return BuildDerivedLink(diagram, contextNode, otherNode, semanticElementId);
                default:
                    throw new ContextBuilderException(string.Format("Unknown direction name '{0}'.", directionName));
            }
        }

        /// <summary>
        /// The edge is added to the diagram before its query-only derived relationship is attached
        /// by id.
        /// </summary>
        private GraphEdgeViewModel BuildDerivedLink(DiagramViewModel diagram, GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode, EntityId semanticElementId) {
            var link = new UseCaseDerivedReqLinkViewModel();
            link.InitNew(diagram.EntityId);
            AddEdgeToDiagram(diagram, link);
            link.UseCaseDerivedReqRshp = new UseCaseDerivedReqLinkSemanticViewModel();
            link.UseCaseDerivedReqRshp.Init(semanticElementId);
            link.UseCaseDerivedReqRshp.IsQueryOnly = true;
            // A node lacking an EntityId is referenced by its IntermediaryId at that end.
            if (sourceNode.EntityId != null) {
                link.SourceNodeId = sourceNode.EntityId;
            }
            else {
                link.SourceNodeIntermediaryId = sourceNode.IntermediaryId;
            }
            if (targetNode.EntityId != null) {
                link.TargetNodeId = targetNode.EntityId;
            }
            else {
                link.TargetNodeIntermediaryId = targetNode.IntermediaryId;
            }
            link.IsEdgeLabelVisible = true;
            link.IsSourceLabelVisible = true;
            link.IsTargetLabelVisible = true;
            return link;
        }

        /// <summary>
        /// "Clients" yields requirement nodes, as future sources toward the context node. "Servers"
        /// yields use case nodes, as future targets. Each is filtered by a version-insensitive id
        /// match and by the absence of an existing derived edge for this relationship.
        /// </summary>
        public override IEnumerable<GraphNodeViewModel> FindContextNodes(DiagramViewModel diagram, string directionName, EntityId relationshipId, EntityId contextElementEntityId, GraphNodeViewModel contextNode) {
            switch (directionName) {
                case "Clients":
                    return GetRequirementNodes(diagram).Where(requirementNode => requirementNode.Requirement.EntityId.EqualsIgnoreVersion(contextElementEntityId) && !DerivedLinkExists(diagram, relationshipId, requirementNode, contextNode)).OfType<GraphNodeViewModel>();
                case "Servers":
                    return GetUseCaseNodes(diagram).Where(useCaseNode => useCaseNode.SemanticElementId.EqualsIgnoreVersion(contextElementEntityId) && !DerivedLinkExists(diagram, relationshipId, contextNode, useCaseNode)).OfType<GraphNodeViewModel>();
                default:
                    throw new ContextBuilderException(string.Format("Unknown direction name '{0}'.", directionName));
            }
        }

        private IEnumerable<RequirementNodeViewModel> GetRequirementNodes(DiagramViewModel diagram) {
            return diagram.GetNodes<RequirementNodeViewModel>();
        }

        private IEnumerable<GraphNodeViewModel> GetUseCaseNodes(DiagramViewModel diagram) {
            // Uses the same full type name test as the satisfies builder, so both builders search
            // the same node type.
            return diagram.GetNodes().Where(n => n.GetType().FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramUseCaseNodeViewModel");
        }

        /// <summary>
        /// True only if an edge for this relationship already joins the given source to the given
        /// target by EntityId. Ends set only by intermediary id never match.
        /// </summary>
        private bool DerivedLinkExists(DiagramViewModel diagram, EntityId relationshipEntityId, GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode) {
            return GetDerivedLinks(diagram).Any(link => {
                return link.UseCaseDerivedReqRshp.EntityId.EqualsIgnoreVersion(relationshipEntityId)
                    && link.SourceNodeId != null && link.SourceNodeId.EqualsIgnoreVersion(sourceNode.EntityId)
                    && link.TargetNodeId != null && link.TargetNodeId.EqualsIgnoreVersion(targetNode.EntityId);
            });
        }

        /// <summary>
        /// Returns only edges whose view model type is UseCaseDerivedReqLinkViewModel, so satisfies
        /// and goal derive edges are ignored here.
        /// </summary>
        private static IEnumerable<UseCaseDerivedReqLinkViewModel> GetDerivedLinks(DiagramViewModel diagram) {
            return diagram.GetEdges<UseCaseDerivedReqLinkViewModel>();
        }
    }        
}
