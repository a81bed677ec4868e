/*
 * Builds and finds edges for stakeholder-to-requirement interest relationships on a requirements
 * diagram, adding new edges to AdditionalEdges. The diagram's collections are reached through
 * reflection by property name, so any DiagramViewModel is accepted without a cast, and a missing
 * or null collection simply yields no items. For "Clients" the context node is the target and
 * candidates are stakeholder nodes in AdditionalNodes. For "Servers" it is the source and
 * candidates are requirement nodes in RequirementNodes. Candidates already linked for the same
 * relationship are left out, and unknown direction names throw ContextBuilderException.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Extensions
{
	[AddEdgeDiagramContext("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel", "AdditionalEdges")]
	public class StakeholderReqInterestLinkBuilder : DiagramEdgeContextBuilder<StakeholderReqInterestRelationshipViewModel>
	{
		public override GraphEdgeViewModel BuildEdgeForSemanticElementId(global::Ixtevo.RiaFramework.RiaDiagram.DiagramViewModel diagram, global::Ixtevo.RiaFramework.RiaDiagram.GraphNodeViewModel contextNode, global::Ixtevo.RiaFramework.RiaDiagram.GraphNodeViewModel otherNode, string directionName, global::Ixtevo.RiaFramework.RiaViewData.EntityId semanticElementId)
		{
			// The ends follow the same rule as FindContextNodes: "Clients" makes otherNode the
			// source, and "Servers" makes contextNode the source.
			switch (directionName)
			{
			case "Clients":
				return BuildStakeholderReqInterestLink(diagram, otherNode, contextNode, semanticElementId);
			case "Servers":
				return BuildStakeholderReqInterestLink(diagram, contextNode, otherNode, semanticElementId);
			default:
				throw new ContextBuilderException(string.Format("Unknown direction name '{0}'.", directionName));
			}
		}

		/// <summary>
		/// This is a lazy iterator, so the property lookup happens when enumeration starts, not at
		/// the call. An item is kept only when its runtime full type name equals nodeFullName
		/// exactly. A derived type with a different full name, held in the same collection, is
		/// therefore skipped.
		/// </summary>
		private static IEnumerable<T> GetItemsOfTypeFromCollection<T>(DiagramViewModel diagram, string collectionName, string nodeFullName) where T : class
		{
			var collectionProperty = diagram.GetType().GetProperty(collectionName);
			if (collectionProperty != null)
			{
				var sourceCollection = (IEnumerable)collectionProperty.GetValue(diagram);
				if (sourceCollection != null)
				{
					foreach (var item in sourceCollection)
					{
						if (item.GetType().FullName == nodeFullName)
						{
							yield return (T)item;
						}
					}
				}
			}
		}

		public override IEnumerable<GraphNodeViewModel> FindContextNodes(DiagramViewModel diagram, string directionName, EntityId relationshipId, EntityId contextElementEntityId, GraphNodeViewModel contextNode)
		{
			switch (directionName)
			{
				case "Clients":
					// The explicit range variable type adds a Cast step. A stakeholder node
					// qualifies when its semantic element matches contextElementEntityId and it
					// has no link for relationshipId to contextNode yet.
					return (from GraphNodeViewModel sourceNode in GetItemsOfTypeFromCollection<GraphNodeViewModel>(diagram, "AdditionalNodes", "Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.StakeholderNodeViewModel")
							where contextElementEntityId.EqualsIgnoreVersion(sourceNode.SemanticElementId) && !DoesStakeholderReqInterestLinkExist(diagram, relationshipId, sourceNode, contextNode)
							select sourceNode).OfType<GraphNodeViewModel>();
				case "Servers":
					return (from GraphNodeViewModel targetNode in GetItemsOfTypeFromCollection<GraphNodeViewModel>(diagram, "RequirementNodes", "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementNodeViewModel")
							where contextElementEntityId.EqualsIgnoreVersion(targetNode.SemanticElementId) && !DoesStakeholderReqInterestLinkExist(diagram, relationshipId, contextNode, targetNode)
							select targetNode).OfType<GraphNodeViewModel>();
				default:
					throw new ContextBuilderException(string.Format("Unknown direction name '{0}'.", directionName));
			}
		}

		/// <summary>
		/// Scans AdditionalEdges for a link of this relationship whose stored source and target ids
		/// both match. Links with a null SourceNodeId or TargetNodeId, such as ones recorded only
		/// through intermediary ids, are never matched.
		/// </summary>
		private static bool DoesStakeholderReqInterestLinkExist(DiagramViewModel diagram, EntityId relationshipId, GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode)
		{
			return GetItemsOfTypeFromCollection<StakeholderReqInterstLinkViewModel>(diagram, "AdditionalEdges", "Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.StakeholderReqInterstLinkViewModel").Any((StakeholderReqInterstLinkViewModel link) => link.StakeholderReqInterestRelationship.EntityId.EqualsIgnoreVersion(relationshipId) && link.SourceNodeId != null && link.SourceNodeId.EqualsIgnoreVersion(sourceNode.EntityId) && link.TargetNodeId != null && link.TargetNodeId.EqualsIgnoreVersion(targetNode.EntityId));
		}

		/// <summary>
		/// The link is constructed directly, initialised with the diagram id and added through
		/// AddEdgeToDiagram before its query-only relationship view model is attached, so any
		/// diagram type can receive it.
		/// </summary>
		private StakeholderReqInterstLinkViewModel BuildStakeholderReqInterestLink(DiagramViewModel diagram, GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode, EntityId semantidElementId)
		{
			StakeholderReqInterstLinkViewModel stakeholderReqInterstLinkViewModel = new StakeholderReqInterstLinkViewModel();
			stakeholderReqInterstLinkViewModel.InitNew(diagram.EntityId);
			AddEdgeToDiagram(diagram, stakeholderReqInterstLinkViewModel);
			stakeholderReqInterstLinkViewModel.StakeholderReqInterestRelationship = new StakeholderReqInterestRelationshipViewModel();
			stakeholderReqInterstLinkViewModel.StakeholderReqInterestRelationship.Init(semantidElementId);
			stakeholderReqInterstLinkViewModel.StakeholderReqInterestRelationship.IsQueryOnly = true;
			// Each end is stored by EntityId when the node has one, otherwise by IntermediaryId.
			if (sourceNode.EntityId != null)
			{
				stakeholderReqInterstLinkViewModel.SourceNodeId = sourceNode.EntityId;
			}
			else
			{
				stakeholderReqInterstLinkViewModel.SourceNodeIntermediaryId = sourceNode.IntermediaryId;
			}
			if (targetNode.EntityId != null)
			{
				stakeholderReqInterstLinkViewModel.TargetNodeId = targetNode.EntityId;
			}
			else
			{
				stakeholderReqInterstLinkViewModel.TargetNodeIntermediaryId = targetNode.IntermediaryId;
			}
			stakeholderReqInterstLinkViewModel.IsSourceLabelVisible = true;
			stakeholderReqInterstLinkViewModel.IsTargetLabelVisible = true;
			stakeholderReqInterstLinkViewModel.IsEdgeLabelVisible = true;
			return stakeholderReqInterstLinkViewModel;
		}
	}
}
