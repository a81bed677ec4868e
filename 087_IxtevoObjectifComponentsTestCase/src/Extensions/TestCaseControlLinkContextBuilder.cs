/*
 * Supplies the extra control-link edges that requirements and use-case diagrams display between
 * test case nodes and a context node. FindContextNodes picks the test case nodes whose test case
 * matches the context element and that are not yet joined by the same relationship in the
 * requested direction. BuildEdgeForSemanticElementId then creates one edge per match. Both methods
 * read the direction name the same way: "Clients" puts the context node at the source end, and
 * "Servers" puts it at the target end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Extensions
{
    [AddEdgeDiagramContext("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel", "AdditionalEdges")]
    [AddEdgeDiagramContext("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel", "AdditionalEdges")]
    public class TestCaseControlLinkContextBuilder : DiagramEdgeContextBuilder<TestCaseControlLinkSemanticViewModel>
    {
        /// <summary>
        /// The direction decides which end each node takes. With "Clients", contextNode is the
        /// source and otherNode the target. With "Servers" the two are swapped. Any other name
        /// throws.
        /// </summary>
        public override GraphEdgeViewModel BuildEdgeForSemanticElementId(DiagramViewModel diagram, GraphNodeViewModel contextNode, GraphNodeViewModel otherNode, string directionName, EntityId semanticElementId)
        {
            switch (directionName)
            {
                case "Clients":
                    return BuildControlLink(diagram, contextNode, otherNode, semanticElementId);
                case "Servers":
                    return BuildControlLink(diagram, otherNode, contextNode, semanticElementId);
                default:
                    {
                        throw new ContextBuilderException(String.Format("Unknown direction name '{0}'.", directionName));
                    }
            }
        }

        /// <summary>
        /// Creates a new control-link edge and registers it on the diagram before its semantic
        /// element and endpoints are filled in.
        /// </summary>
        private GraphEdgeViewModel BuildControlLink(DiagramViewModel diagram, GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode, EntityId semanticElementId)
        {
            var edge = new TestCaseControlLinkViewModel();
            edge.InitNew(diagram.EntityId);

            AddEdgeToDiagram(diagram, edge);

            // The semantic view model is initialised with the given relationship id. Its name is
            // set to empty and it is flagged IsQueryOnly.
            edge.TestCaseControlFlow = new TestCaseControlLinkSemanticViewModel();
            edge.TestCaseControlFlow.Init(semanticElementId, null);
            edge.TestCaseControlFlow.Name = "";
            edge.TestCaseControlFlow.IsQueryOnly = true;

            // An endpoint is stored by entity id when the node has one. Otherwise the node's
            // IntermediaryId is stored instead, in the separate intermediary field.
            if (sourceNode.EntityId != null)
            {
                edge.SourceNodeId = sourceNode.EntityId;
            }
            else
            {
                edge.SourceNodeIntermediaryId = sourceNode.IntermediaryId;
            }

            if (targetNode.EntityId != null)
            {
                edge.TargetNodeId = targetNode.EntityId;
            }
            else
            {
                edge.TargetNodeIntermediaryId = targetNode.IntermediaryId;
            }

            edge.IsEdgeLabelVisible = true;
            edge.IsSourceLabelVisible = true;
            edge.IsTargetLabelVisible = true;

            return edge;
        }

        /// <summary>
        /// Returns lazily filtered test case nodes. A node qualifies when its test case id equals
        /// contextElementEntityId ignoring version, and when no control link with this relationship
        /// already joins it to contextNode in the same orientation that
        /// BuildEdgeForSemanticElementId would create.
        /// </summary>
        public override IEnumerable<GraphNodeViewModel> FindContextNodes(DiagramViewModel diagram, string directionName, EntityId relationshipId, EntityId contextElementEntityId, GraphNodeViewModel contextNode)
        {
            var testCaseNodes = GetTestCaseNodes(diagram);
            switch (directionName)
            {
                case "Clients":
                    return testCaseNodes
                    .Where(tcn => tcn.TestCase.EntityId.EqualsIgnoreVersion(contextElementEntityId) && !ControlLinkExist(diagram, relationshipId, contextNode, tcn))
                    .OfType<GraphNodeViewModel>();
                case "Servers":
                    return testCaseNodes.Where(tcn => tcn.TestCase.EntityId.EqualsIgnoreVersion(contextElementEntityId) && !ControlLinkExist(diagram, relationshipId, tcn, contextNode)).OfType<GraphNodeViewModel>();
                default:
                    throw new ContextBuilderException(String.Format("Unknown direction name '{0}'.", directionName));
            }
        }

        private IEnumerable<TestCaseNodeViewModel> GetTestCaseNodes(DiagramViewModel diagram)
        {
            return diagram.GetNodes<TestCaseNodeViewModel>();
        }

        /// <summary>
        /// A link counts only when its relationship id, source id and target id all match ignoring
        /// version. Links that lack an entity id at either end are never treated as existing.
        /// </summary>
        private bool ControlLinkExist(DiagramViewModel diagram, EntityId relationshipEntityId, GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode)
        {
            return GetControlLinks(diagram).Any(link => link.TestCaseControlFlow.EntityId.EqualsIgnoreVersion(relationshipEntityId)
                                                     && link.SourceNodeId != null && link.SourceNodeId.EqualsIgnoreVersion(sourceNode.EntityId)
                                                     && link.TargetNodeId != null && link.TargetNodeId.EqualsIgnoreVersion(targetNode.EntityId));
        }

        private static IEnumerable<TestCaseControlLinkViewModel> GetControlLinks(DiagramViewModel diagram)
        {
            return diagram.GetEdges<TestCaseControlLinkViewModel>();
        }
    }
}
