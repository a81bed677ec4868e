/*
 * Builds and finds diagram edges for context rule application relationships on a system context
 * diagram. FindContextNodes returns the nodes an edge could join, and
 * BuildEdgeForSemanticElementId creates the edge itself. Both take the direction name "Clients" or
 * "Servers" and throw ContextBuilderException for any other name. For "Clients" the context node
 * is the edge target and candidates come from SystemContextRuleNodes; for "Servers" it is the
 * source and candidates come from PlannedSystemNodes.
 * DoesContextRuleApplicationRelationshipLinkExist stops a node pair that is already joined for the
 * same relationship from being offered again.
 */
using System.Linq;
using Ixtevo.RiaFramework.RiaDiagram;
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Extensions
{
	[global::Ixtevo.RiaFramework.RiaDiagram.AddEdgeDiagramContextAttribute("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextDiagramWindowModel")]
	public class ContextRuleApplicationElementLinkBuilder : global::Ixtevo.RiaFramework.RiaDiagram.DiagramEdgeContextBuilder<global::Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.ContextRuleApplicationRelationshipViewModel>
	{
		public override global::Ixtevo.RiaFramework.RiaDiagram.GraphEdgeViewModel BuildEdgeForSemanticElementId(global::Ixtevo.RiaFramework.RiaDiagram.DiagramViewModel diagram, global::Ixtevo.RiaFramework.RiaDiagram.GraphNodeViewModel contextNode, global::Ixtevo.RiaFramework.RiaDiagram.GraphNodeViewModel otherNode, string directionName, global::Ixtevo.RiaFramework.RiaViewData.EntityId semanticElementId)
		{
			// The direction decides which end the context node takes. For "Clients", otherNode
			// becomes the source and contextNode the target; for "Servers" it is the reverse.
			// Swapping the two cases would turn every built edge around.
			switch (directionName)
			{
			case "Clients":
				return BuildContextRuleApplicationLink(diagram, otherNode, contextNode, semanticElementId);
			case "Servers":
				return BuildContextRuleApplicationLink(diagram, contextNode, otherNode, semanticElementId);
			default:
				throw new ContextBuilderException(string.Format("Unknown direction name '{0}'.", directionName));
			}
		}

		public override global::System.Collections.Generic.IEnumerable<global::Ixtevo.RiaFramework.RiaDiagram.GraphNodeViewModel> FindContextNodes(global::Ixtevo.RiaFramework.RiaDiagram.DiagramViewModel diagram, string directionName, global::Ixtevo.RiaFramework.RiaViewData.EntityId relationshipId, global::Ixtevo.RiaFramework.RiaViewData.EntityId contextElementEntityId, global::Ixtevo.RiaFramework.RiaDiagram.GraphNodeViewModel contextNode)
		{
			// The cast throws InvalidCastException for any other diagram type, so this builder
			// only works on SystemContextDiagramWindowModel. The queries below are deferred, so
			// the filter and the existence check run each time the caller enumerates the result.
			SystemContextDiagramWindowModel systemContextDiagram = (SystemContextDiagramWindowModel)diagram;
			switch (directionName)
			{
			case "Clients":
				// A rule node qualifies when its semantic element matches contextElementEntityId
				// and no link for relationshipId already runs from it to contextNode. OfType also
				// drops null entries.
				return (from sourceNode in systemContextDiagram.SystemContextRuleNodes
				where contextElementEntityId.EqualsIgnoreVersion(sourceNode.SemanticElementId) && !DoesContextRuleApplicationRelationshipLinkExist(systemContextDiagram, relationshipId, sourceNode, contextNode)
				select sourceNode).OfType<global::Ixtevo.RiaFramework.RiaDiagram.GraphNodeViewModel>();
			case "Servers":
				return (from targetNode in systemContextDiagram.PlannedSystemNodes
				where contextElementEntityId.EqualsIgnoreVersion(targetNode.SemanticElementId) && !DoesContextRuleApplicationRelationshipLinkExist(systemContextDiagram, relationshipId, contextNode, targetNode)
				select targetNode).OfType<global::Ixtevo.RiaFramework.RiaDiagram.GraphNodeViewModel>();
			default:
				throw new ContextBuilderException(string.Format("Unknown direction name '{0}'.", directionName));
			}
		}

		/// <summary>
		/// A link matches only when its relationship id and both stored node ids match. Links with
		/// a null SourceNodeId or TargetNodeId, such as ones recorded only through intermediary
		/// ids, never count as existing.
		/// </summary>
		private static bool DoesContextRuleApplicationRelationshipLinkExist(SystemContextDiagramWindowModel systemContextDiagram, global::Ixtevo.RiaFramework.RiaViewData.EntityId relationshipId, global::Ixtevo.RiaFramework.RiaDiagram.GraphNodeViewModel sourceNode, global::Ixtevo.RiaFramework.RiaDiagram.GraphNodeViewModel targetNode)
		{
			return systemContextDiagram.ContextRuleApplicationLinks.Any((ContextRuleApplicationLinkViewModel link) => link.ContextRuleApplication.EntityId.EqualsIgnoreVersion(relationshipId) && link.SourceNodeId != null && link.SourceNodeId.EqualsIgnoreVersion(sourceNode.EntityId) && link.TargetNodeId != null && link.TargetNodeId.EqualsIgnoreVersion(targetNode.EntityId));
		}

		private static ContextRuleApplicationLinkViewModel BuildContextRuleApplicationLink(global::Ixtevo.RiaFramework.RiaDiagram.DiagramViewModel diagram, global::Ixtevo.RiaFramework.RiaDiagram.GraphNodeViewModel sourceNode, global::Ixtevo.RiaFramework.RiaDiagram.GraphNodeViewModel targetNode, global::Ixtevo.RiaFramework.RiaViewData.EntityId semantidElementId)
		{
			// The link is created through the diagram's own collection factory, so this cast also
			// requires a SystemContextDiagramWindowModel. The link then gets a fresh query-only
			// relationship view model initialised from semantidElementId.
			ContextRuleApplicationLinkViewModel contextRuleApplicationLinkViewModel = ((SystemContextDiagramWindowModel)diagram).CreateItemInContextRuleApplicationLinks(true);
			contextRuleApplicationLinkViewModel.ContextRuleApplication = new global::Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.ContextRuleApplicationRelationshipViewModel();
			contextRuleApplicationLinkViewModel.ContextRuleApplication.Init(semantidElementId);
			contextRuleApplicationLinkViewModel.ContextRuleApplication.IsQueryOnly = true;
			// Each end is recorded by EntityId when the node has one, otherwise by IntermediaryId.
			// Only one of the two properties is assigned here for each end.
			if (sourceNode.EntityId != null)
			{
				contextRuleApplicationLinkViewModel.SourceNodeId = sourceNode.EntityId;
			}
			else
			{
				contextRuleApplicationLinkViewModel.SourceNodeIntermediaryId = sourceNode.IntermediaryId;
			}
			if (targetNode.EntityId != null)
			{
				contextRuleApplicationLinkViewModel.TargetNodeId = targetNode.EntityId;
			}
			else
			{
				contextRuleApplicationLinkViewModel.TargetNodeIntermediaryId = targetNode.IntermediaryId;
			}
			contextRuleApplicationLinkViewModel.IsSourceLabelVisible = true;
			contextRuleApplicationLinkViewModel.IsTargetLabelVisible = true;
			contextRuleApplicationLinkViewModel.IsEdgeLabelVisible = true;
			return contextRuleApplicationLinkViewModel;
		}
	}
}
