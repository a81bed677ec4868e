/*
 * Adds test-case-verifies-use-case edges to the use case diagram. FindContextNodes returns, for a
 * direction, the nodes of the other kind whose entity matches the context element and that have no
 * verify link yet for that relationship. BuildEdgeForSemanticElementId then creates the edge for
 * such a node. In both directions the test case node ends up as the source and the use case node
 * as the target. For "Clients" the context node is the use case, and for "Servers" it is the test
 * case.
 */
using System.Linq;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;


namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Extensions
{
    /// <summary>
    /// Registers this builder for the "AdditionalEdges" of the named use case diagram window model.
    /// </summary>
    [AddEdgeDiagramContext("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel", "AdditionalEdges")]
    public class TestCaseVerifyUseCaseLinkContextBuilder : DiagramEdgeContextBuilder<TestCaseVerifyUseCaseLinkSemanticViewModel>
    {
        public override GraphEdgeViewModel BuildEdgeForSemanticElementId(DiagramViewModel diagram, GraphNodeViewModel contextNode,
            GraphNodeViewModel otherNode, string directionName, EntityId semanticElementId)
        {
            switch (directionName)
            {
                case "Clients":
                    // For "Clients" the other node is the test case, so it is passed as the
                    // source.
                    return BuildVerifyLink(diagram, otherNode, contextNode, semanticElementId);
                case "Servers":
                    return BuildVerifyLink(diagram, contextNode, otherNode, semanticElementId);
                default:
                    // Only "Clients" and "Servers" are known directions. Any other name throws.
                    throw new ContextBuilderException(string.Format("Unknown direction name '{0}'.", directionName));
            }
        }

        private GraphEdgeViewModel BuildVerifyLink(DiagramViewModel diagram, GraphNodeViewModel sourceNode,
            GraphNodeViewModel targetNode, EntityId semanticElementId)
        {
            var link = new TestCaseVerifyUseCaseLinkViewModel();
            // The edge is initialised with the diagram's entity id and added to the diagram before
            // its relationship and ends are filled in.
            link.InitNew(diagram.EntityId);
            AddEdgeToDiagram(diagram, link);

            // The relationship view model is bound to the given semantic element id and marked
            // query-only.
            link.TestCaseVerifyUseCaseRshp = new TestCaseVerifyUseCaseLinkSemanticViewModel();
            link.TestCaseVerifyUseCaseRshp.Init(semanticElementId);
            link.TestCaseVerifyUseCaseRshp.IsQueryOnly = true;

            // An end node without an entity id is referenced through its intermediary id instead,
            // so each end of the link sets exactly one of the two ids.
            if (sourceNode.EntityId != null)
            {
                link.SourceNodeId = sourceNode.EntityId;
            }
            else
            {
                link.SourceNodeIntermediaryId = sourceNode.IntermediaryId;
            }
            if (targetNode.EntityId != null)
            {
                link.TargetNodeId = targetNode.EntityId;
            }
            else
            {
                link.TargetNodeIntermediaryId = targetNode.IntermediaryId;
            }

            // The edge label and both end labels are all made visible.
            link.IsEdgeLabelVisible = true;
            link.IsSourceLabelVisible = true;
            link.IsTargetLabelVisible = true;

            return link;
        }

        public override IEnumerable<GraphNodeViewModel> FindContextNodes(DiagramViewModel diagram, string directionName,
            EntityId relationshipId, EntityId contextElementEntityId, GraphNodeViewModel contextNode)
        {
            switch (directionName)
            {
                case "Clients":
                    // Test case nodes are matched on their TestCase entity id, ignoring version. A
                    // node is skipped if it is already linked as the source to the context node
                    // for this relationship.
                    return GetTestCaseNodes(diagram).Where(tcn => tcn.TestCase.EntityId.EqualsIgnoreVersion(contextElementEntityId)
                                                                 && !VerifyLinkExists(diagram, relationshipId, tcn, contextNode))
                                                    .OfType<GraphNodeViewModel>();
                case "Servers":
                    // Use case nodes are matched on their SemanticElementId, and the context node
                    // is the source in the existence check.
                    return GetUseCaseNodes(diagram).Where(rn => rn.SemanticElementId.EqualsIgnoreVersion(contextElementEntityId)
                                                                && !VerifyLinkExists(diagram, relationshipId, contextNode, rn))
                                                   .OfType<GraphNodeViewModel>();
                default:
                    throw new ContextBuilderException(string.Format("Unknown direction name '{0}'.", directionName));
            }
        }

        private IEnumerable<GraphNodeViewModel> GetUseCaseNodes(DiagramViewModel diagram)
        {
            // Node types are compared by exact full type name as a string, so nodes of a derived
            // type do not match.
            return diagram.GetNodes().Where(n =>  n.GetType().FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramUseCaseNodeViewModel");
        }

        private IEnumerable<TestCaseNodeViewModel> GetTestCaseNodes(DiagramViewModel diagram)
        {
            return diagram.GetNodes<TestCaseNodeViewModel>();
        }

        private bool VerifyLinkExists(DiagramViewModel diagram, EntityId relationshipEntityId,
            GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode)
        {
            // A link counts as existing only when its relationship id matches and both of its ends
            // carry entity ids matching the given nodes. Links whose ends hold only intermediary
            // ids never match.
            return GetVerifyLinks(diagram).Any(link => link.TestCaseVerifyUseCaseRshp.EntityId.EqualsIgnoreVersion(relationshipEntityId)
                                                       && link.SourceNodeId != null && link.SourceNodeId.EqualsIgnoreVersion(sourceNode.EntityId)
                                                       && link.TargetNodeId != null && link.TargetNodeId.EqualsIgnoreVersion(targetNode.EntityId));
        }

        private static IEnumerable<TestCaseVerifyUseCaseLinkViewModel> GetVerifyLinks(DiagramViewModel diagram)
        {
            // Only edges of the verify link view model type are returned, so other edge kinds on
            // the diagram are ignored.
            return diagram.GetEdges<TestCaseVerifyUseCaseLinkViewModel>();
        }
    }
}
