/*
 * Adds to a diagram the elements related to a reference node that the user ticked in a context
 * dialog, plus the edges joining them to that node. BuildContext walks the selected dialog
 * entries. For each one it takes the first node context builder that accepts the other element's
 * view data name, lets that builder create the node and its placement direction, and builds an
 * edge from the context node to the new node. Nodes go into nodesToInsert and edges into
 * linksToInsert; both lists are filled in place for the base command. The string properties name
 * the services and operations used to fetch relationships and to insert the results.
 */
#region References

using Ixtevo.RiaFramework.RiaViewModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Extensions;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Commands;

#endregion

#region Ixtevo

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
	/// <summary>ReferenceNodeViewModel : Show Context Command.</summary>
	[CommandPosition(400)]
	public class ReferenceNodeViewShowContextCommand : ShowNodeContextCommand<ReferenceNodeViewModel>
	{
		/// <summary>
		/// Builds the context creating relationship.
		/// </summary>
		protected override void BuildContext(
			DiagramViewModel diagramViewModel,
			ViewModel nodeContextViewModel,
			ReferenceNodeViewModel contextViewModel,
			List<KeyValuePair<GraphNodeViewModel, Direction>> nodesToInsert,
			List<GraphEdgeViewModel> linksToInsert
			)
		{
			// Only ticked entries are processed, and an empty selection leaves both lists
			// unchanged. The cast throws InvalidCastException unless the dialog model is a
			// ShowNodeContextDialogModel.
			foreach (var entry in ((ShowNodeContextDialogModel)nodeContextViewModel).Entries.Where(c => c.IsSelected))
			{
				Direction direction;
				GraphNodeViewModel ownerNode;
				var newNode = BuildNodeByExtension(
					diagramViewModel,
					entry.OtherElementViewDataFullName,
					entry.OtherElementId,
					entry.OtherElementOwnerId,
					entry.DirectionName,
					out direction,
					out ownerNode);
				// When the builder reports an owner node, the owner is queued in place of the new
				// node, paired with the resolved direction. The edge built below still targets
				// newNode itself.
				nodesToInsert.Add(new KeyValuePair<GraphNodeViewModel, Direction>(ownerNode ?? newNode, direction));
				// The edge runs from the context reference node to newNode. It uses the entry's
				// relationship view data name, direction name and relationship id.
				GraphEdgeViewModel newEdge = BuildEdgeByExtension(
					diagramViewModel,
					contextViewModel,
					newNode,
					entry.RelationshipViewDataFullName,
					entry.DirectionName,
					entry.RelationshipId);

				linksToInsert.Add(newEdge);
			}
		}

		private GraphNodeViewModel BuildNodeByExtension(
			DiagramViewModel diagramViewModel,
			string otherElementViewDataFullName,
			EntityId otherElementId,
			EntityId otherElementOwnerId,
			string directionName,
			out Direction direction,
			out GraphNodeViewModel ownerNode)
		{
			// First() throws InvalidOperationException when no builder accepts the view data name.
			// When several builders accept it, the order in which the service returns them decides
			// which one is used.
			var diagramNodeContextBuilder = DiagramContextService.GetDiagramNodeContextBuilders(diagramViewModel)
				.First(c => c.CanBuildContextNode(otherElementViewDataFullName));

			return BuildNode(
				diagramNodeContextBuilder,
				diagramViewModel,
				otherElementId,
				otherElementOwnerId,
				directionName,
				out direction,
                out ownerNode
				);
		}

		/// <summary>
		/// Only the listed builder types get the owner id and can return an owner node. Any other
		/// builder uses the two-argument overload. The tests run top to bottom and the first match
		/// wins, so a builder that is an instance of more than one listed type takes the earliest
		/// branch.
		/// </summary>
		private GraphNodeViewModel BuildNode(
			IDiagramNodeContextBuilder contextBuilder,
			DiagramViewModel diagram,
			EntityId otherElementId,
			EntityId otherElementOwnerId,
			string directionName,
			out Direction direction,
			out GraphNodeViewModel ownerNode)
		{
			var node = default(GraphNodeViewModel);
			// Cleared first so that the out parameter is assigned on every path and stays null on
			// the fallback branch.
			ownerNode = null;
			if (contextBuilder is GeneralisationSetNodeContextBuilder)
			{
				node = ((GeneralisationSetNodeContextBuilder)contextBuilder)
					.BuildNodeForContextEntityId(diagram, otherElementId, otherElementOwnerId, out ownerNode);
			}
			else
			if (contextBuilder is FlowPortNodeContextBuilder)
			{
				node = ((FlowPortNodeContextBuilder)contextBuilder)
					.BuildNodeForContextEntityId(diagram, otherElementId, otherElementOwnerId, out ownerNode);
			}
			else
			if (contextBuilder is FlowPortPartNodeContextBuilder)
			{
				node = ((FlowPortPartNodeContextBuilder)contextBuilder)
					.BuildNodeForContextEntityId(diagram, otherElementId, otherElementOwnerId, out ownerNode);
			}
			else
			if (contextBuilder is StandardPortNodeContextBuilder)
			{
				node = ((StandardPortNodeContextBuilder)contextBuilder)
					.BuildNodeForContextEntityId(diagram, otherElementId, otherElementOwnerId, out ownerNode);
			}
			else
			if (contextBuilder is StandardPortPartNodeContextBuilder)
			{
				node = ((StandardPortPartNodeContextBuilder)contextBuilder)
					.BuildNodeForContextEntityId(diagram, otherElementId, otherElementOwnerId, out ownerNode);
			}
			else
			if (contextBuilder is PortNodeContextBuilder)
			{
				node = ((PortNodeContextBuilder)contextBuilder)
					.BuildNodeForContextEntityId(diagram, otherElementId, otherElementOwnerId, out ownerNode);
			}
			else
			if (contextBuilder is PortPartNodeContextBuilder)
			{
				node = ((PortPartNodeContextBuilder)contextBuilder)
					.BuildNodeForContextEntityId(diagram, otherElementId, otherElementOwnerId, out ownerNode);
			}
			else
			{
				node = (contextBuilder).BuildNodeForContextEntityId(diagram, otherElementId);
			}
			// The same builder resolves the direction from the entry's direction name, whichever
			// branch built the node.
			direction = contextBuilder.GetNodePlacementDirection(diagram, directionName);

			return node;
		}

		#region ProtectedMethods

		/// <summary>
		/// Yields one information view model per node context builder, then one per edge builder,
		/// each holding only that builder's view data name. Because of yield, the builders are
		/// queried only when the result is enumerated.
		/// </summary>
		protected override IEnumerable<ViewModel> GetAvailableBuilderInformation(DiagramViewModel diagramViewModel)
		{
			var nodeBuilders = DiagramContextService.GetDiagramNodeContextBuilders(diagramViewModel);
			foreach (var nodeBuilder in nodeBuilders)
			{
				var nodeContextElement = new NodeContextElementInformationViewModel();
				nodeContextElement.InitNew();
				nodeContextElement.ViewDataFullName = nodeBuilder.GetNodeContextViewDataFullName();
				yield return nodeContextElement;
			}
			var edgeBuilders = DiagramContextService.GetDiagramEdgeBuilders(diagramViewModel);
			foreach (var edgeBuilder in edgeBuilders)
			{
				var nodeRelationshipElement = new NodeContextRelationshipInformationViewModel();
				nodeRelationshipElement.InitNew();
				nodeRelationshipElement.ViewDataFullName = edgeBuilder.GetRelationshipViewDataFullName();
				yield return nodeRelationshipElement;
			}
		}

		/// <summary>
		/// Only the reference node's semantic element id is passed on, wrapped in a fresh
		/// information view model.
		/// </summary>
		protected override ViewModel GetNodeSemanticElementInformation(ReferenceNodeViewModel contextViewModel)
		{
			var nodeContext = new NodeContextInformationViewModel();
			nodeContext.InitNew();
			var semanticEntityId = contextViewModel.SemanticElementId;
			nodeContext.SemanticElementId = semanticEntityId;
			return nodeContext;
		}

		#endregion

		/// <summary>
		/// Service and operation used to fetch the context relationships shown in the dialog.
		/// </summary>
		protected override string DiagramContextCommandsServiceId
		{
			get { return "Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockDiagramContextCommandsService"; }
		}

		protected override string GetContextRelationshipsOperationId
		{
			get { return "GetContextRelationships"; }
		}
	
		/// <summary>
		/// Insertion goes through the block diagram service. The show links command uses the
		/// generic diagram service instead.
		/// </summary>
		protected override string DiagramServiceId
		{
			get
			{
				return "Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockDiagramService";
			}
		}

		/// <summary>
		/// This operation also handles sub nodes, which fits the owner nodes queued in
		/// BuildContext.
		/// </summary>
		protected override string InsertOperationId
		{
			get { return "InsertIntermediaryNodesAndSubNodesAndEdges"; }
		}
	}
}
#endregion
