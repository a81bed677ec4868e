/*
 * Lets the user choose related elements for a planned-system node and adds them to the diagram
 * along with connecting edges. The overrides here supply the builder information offered in the
 * dialog, the node's semantic element id, and fixed service and operation names. BuildContext
 * turns each ticked dialog entry into one new node and one edge back to this node, and appends
 * both to lists the caller provides.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Ixtevo.RiaFramework.RiaDiagram;
	using Ixtevo.RiaFramework.RiaDiagram.Commands;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.RiaFramework.RiaViewModel;
	using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
	using Ixtevo.RiaFramework.RiaViewModel.Commands;

	[CommandPosition(500)]
	public class PlannedSystemNodeViewShowContextCommand : ShowNodeContextCommand<PlannedSystemNodeViewModel>
	{
		protected override void BuildContext(DiagramViewModel diagramViewModel, ViewModel nodeContextViewModel, PlannedSystemNodeViewModel contextViewModel, List<KeyValuePair<GraphNodeViewModel, Direction>> nodesToInsert, List<GraphEdgeViewModel> linksToInsert)
		{
			// Only entries the user selected are used. The cast throws InvalidCastException if the
			// dialog model is any other type.
			var entries = ((ShowNodeContextDialogModel)nodeContextViewModel).Entries.Where(c => c.IsSelected);
			foreach (var entriy in entries)
			{
				Direction direction;
				// The node is built before the edge because the edge needs it as its far end. Its
				// direction comes back through the out parameter and is stored paired with the
				// node.
				var nodeViewModel = BuildNodeByExtension(diagramViewModel, entriy.OtherElementViewDataFullName, entriy.OtherElementId, entriy.DirectionName, out direction);
				nodesToInsert.Add(new KeyValuePair<GraphNodeViewModel, Direction>(nodeViewModel, direction));

				// Each selected entry adds exactly one node and one edge, so three ticked entries
				// grow both lists by three, in the same order.
				GraphEdgeViewModel linkViewModel = BuildEdgeByExtension(diagramViewModel, contextViewModel, nodeViewModel, entriy.RelationshipViewDataFullName, entriy.DirectionName, entriy.RelationshipId);
				linksToInsert.Add(linkViewModel);
			}
		}

		/// <summary>
		/// Yields lazily: node-context builder entries come first, then edge builder entries. With
		/// two node builders and three edge builders the sequence has five items, and the first two
		/// are element information.
		/// </summary>
		protected override IEnumerable<ViewModel> GetAvailableBuilderInformation(DiagramViewModel diagramViewModel)
		{
			var nodeContextBuilders = DiagramContextService.GetDiagramNodeContextBuilders(diagramViewModel);
			foreach (var nodeContextBuilder in nodeContextBuilders)
			{
				NodeContextElementInformationViewModel nodeContextInfo = new NodeContextElementInformationViewModel();
				nodeContextInfo.InitNew(null);
				nodeContextInfo.ViewDataFullName = nodeContextBuilder.GetNodeContextViewDataFullName();
				yield return nodeContextInfo;
			}
			var edgeBuilders = DiagramContextService.GetDiagramEdgeBuilders(diagramViewModel);
			foreach (var edgeBuilder in edgeBuilders)
			{
				NodeContextRelationshipInformationViewModel edgeContextInfo = new NodeContextRelationshipInformationViewModel();
				edgeContextInfo.InitNew(null);
				edgeContextInfo.ViewDataFullName = edgeBuilder.GetRelationshipViewDataFullName();
				yield return edgeContextInfo;
			}
		}

		protected override ViewModel GetNodeSemanticElementInformation(PlannedSystemNodeViewModel contextViewModel)
		{
			NodeContextInformationViewModel nodeContextInfo = new NodeContextInformationViewModel();
			nodeContextInfo.InitNew(null);
			// Only the semantic element id of the node is passed on. Nothing else about the node
			// reaches the information object.
			var semanticElementId = contextViewModel.SemanticElementId;
			nodeContextInfo.SemanticElementId = semanticElementId;
			return nodeContextInfo;
		}

		protected override String DiagramServiceId => "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramService";
		/// <summary>
		/// The node-level commands ask for this relationships operation, while the whole-window
		/// links command uses a different one.
		/// </summary>
		protected override String GetContextRelationshipsOperationId => "GetContextRelationships";
		protected override String InsertOperationId => "InsertIntermediaryNodesAndEdges";


		protected override string DiagramContextCommandsServiceId => "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramContextCommandsService";
	}
}
