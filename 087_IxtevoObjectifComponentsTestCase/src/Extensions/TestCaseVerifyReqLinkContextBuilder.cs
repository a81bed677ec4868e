/*
 * Adds test-case-verifies-requirement edges to requirements diagrams and use case diagrams, as
 * listed in the class attributes. For a direction name, FindContextNodes returns the nodes on the
 * other side that match the context element and are not yet joined to the context node by an edge
 * for the same relationship. BuildEdgeForSemanticElementId then creates that edge. "Clients" makes
 * the other node, a test case node, the source; "Servers" makes the other node, a requirement
 * node, the target. Any other direction name throws ContextBuilderException in both methods.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Extensions
{
    [AddEdgeDiagramContext("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel", "AdditionalEdges")]
    [AddEdgeDiagramContext("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel", "AdditionalEdges")]
    public class TestCaseVerifyReqLinkContextBuilder : DiagramEdgeContextBuilder<TestCaseVerifyReqLinkSemanticViewModel>
    {
		public override GraphEdgeViewModel BuildEdgeForSemanticElementId(DiagramViewModel diagram, GraphNodeViewModel contextNode,
			GraphNodeViewModel otherNode, string directionName, EntityId semanticElementId)
		{
		    // Source and target are swapped by direction, so the edge always runs from the test
		    // case side to the requirement side.
		    switch (directionName)
			{
                case "Clients":
					return BuildVerifyLink(diagram, otherNode, contextNode, semanticElementId);
			    case "Servers":
					return BuildVerifyLink(diagram, contextNode, otherNode, semanticElementId);
                default:
                    throw new ContextBuilderException(string.Format("Unknown direction name '{0}'.", directionName)); // ExceptionAnalyzer: no localization because contextbuilder is not part of the released product
            }
		}

        /// <summary>
        /// Creates the edge, registers it with the diagram and then attaches the relationship and
        /// endpoint data.
        /// </summary>
        private GraphEdgeViewModel BuildVerifyLink(DiagramViewModel diagram, GraphNodeViewModel sourceNode,
            GraphNodeViewModel targetNode, EntityId semanticElementId)
        {
            var verifyLink = new TestCaseVerifyReqLinkViewModel();
            // The new edge is initialized with the diagram's entity id.
            verifyLink.InitNew(diagram.EntityId);
            // Important to be set immediately after RiaServices.Session.AddViewModelToGarbageCollection
            AddEdgeToDiagram(diagram, verifyLink);

            // The relationship view model is bound to the existing relationship id and marked
            // query-only.
            verifyLink.TestCaseVerifyReqRshp = new TestCaseVerifyReqLinkSemanticViewModel();
            verifyLink.TestCaseVerifyReqRshp.Init(semanticElementId);
            verifyLink.TestCaseVerifyReqRshp.IsQueryOnly = true;

            // A node without an entity id is referenced by its intermediary id instead.
            if (sourceNode.EntityId != null)
            {
                verifyLink.SourceNodeId = sourceNode.EntityId;
            }
            else
            {
                verifyLink.SourceNodeIntermediaryId = sourceNode.IntermediaryId;
            }

            if (targetNode.EntityId != null)
            {
                verifyLink.TargetNodeId = targetNode.EntityId;
            }
            else
            {
                verifyLink.TargetNodeIntermediaryId = targetNode.IntermediaryId;
            }

            // Edge, source and target labels are all made visible.
            verifyLink.IsEdgeLabelVisible = true;
            verifyLink.IsSourceLabelVisible = true;
            verifyLink.IsTargetLabelVisible = true;

            return verifyLink;
        }

		public override IEnumerable<GraphNodeViewModel> FindContextNodes(DiagramViewModel diagram, string directionName,
			EntityId relationshipId, EntityId contextElementEntityId, GraphNodeViewModel contextNode)
		{
			switch (directionName)
			{
				case "Clients":
					// Test case nodes are matched through their TestCase entity, while requirement
					// nodes are matched through their semantic element id; both comparisons ignore
					// versions.
					return GetTestCaseNodes(diagram).
					    Where(tcn => tcn.TestCase.EntityId.EqualsIgnoreVersion(contextElementEntityId) && !VerifyLinkExists(
                                diagram, relationshipId, tcn, contextNode)).OfType<GraphNodeViewModel>();
                case "Servers":
					return GetRequirementNodes(diagram).Where(
					    rn => rn.SemanticElementId.EqualsIgnoreVersion(contextElementEntityId) &&
					          !VerifyLinkExists(diagram, relationshipId, contextNode, rn)).OfType<GraphNodeViewModel>();
				default:
					throw new ContextBuilderException(string.Format("Unknown direction name '{0}'.", directionName)); // ExceptionAnalyzer: no localization because contextbuilder is not part of the released product
			}
		}

        private IEnumerable<GraphNodeViewModel> GetRequirementNodes(DiagramViewModel diagram)
        {
            // Requirement nodes are recognized by exact runtime type name, because their type is
            // used only as a string here.
            return diagram.GetNodes().Where(n => n.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementNodeViewModel");
        }

        private IEnumerable<TestCaseNodeViewModel> GetTestCaseNodes(DiagramViewModel diagram)
		{
            return diagram.GetNodes<TestCaseNodeViewModel>();
        }

		private bool VerifyLinkExists(DiagramViewModel diagram, EntityId relationshipEntityId,
			GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode)
		{
			// A match needs the same relationship, source and target, all compared without
			// versions. Links whose endpoints are stored only as intermediary ids have null node
			// ids, so they do not count as existing links.
			return GetVerifyLinks(diagram).
				Any(link => link.TestCaseVerifyReqRshp.EntityId.EqualsIgnoreVersion(relationshipEntityId)
						    && link.SourceNodeId != null && link.SourceNodeId.EqualsIgnoreVersion(sourceNode.EntityId)
                            && link.TargetNodeId != null && link.TargetNodeId.EqualsIgnoreVersion(targetNode.EntityId));
		}

        private static IEnumerable<TestCaseVerifyReqLinkViewModel> GetVerifyLinks(DiagramViewModel diagram)
        {
            return diagram.GetEdges<TestCaseVerifyReqLinkViewModel>();
        }
    }
}
