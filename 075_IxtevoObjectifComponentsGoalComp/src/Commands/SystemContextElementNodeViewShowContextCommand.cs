/*
 * Lets the user choose related elements for a system-context element node and adds them to the
 * diagram along with connecting edges. The overrides supply the builder information offered in the
 * dialog, the node's semantic element id, and fixed service and operation names. BuildContext
 * turns each selected dialog entry into one new node plus one edge joining it to this node, and
 * appends both to lists owned by the caller.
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
	public class SystemContextElementNodeViewShowContextCommand : ShowNodeContextCommand<SystemContextElementNodeViewModel>
	{
		protected override void BuildContext(DiagramViewModel diagramViewModel, ViewModel nodeContextViewModel, SystemContextElementNodeViewModel contextViewModel, List<KeyValuePair<GraphNodeViewModel, Direction>> nodesToInsert, List<GraphEdgeViewModel> linksToInsert)
		{
			// Unselected entries are ignored. The cast throws InvalidCastException if the dialog
			// model is not a ShowNodeContextDialogModel.
			var entries = ((ShowNodeContextDialogModel)nodeContextViewModel).Entries.Where(c => c.IsSelected);
			foreach (var entry in entries)
			{
				Direction direction;
				// The node must exist before the edge, because the edge below uses it as its other
				// end. The out direction is kept paired with the node for insertion.
				var nodeViewModel = BuildNodeByExtension(diagramViewModel, entry.OtherElementViewDataFullName, entry.OtherElementId, entry.DirectionName, out direction);
				nodesToInsert.Add(new KeyValuePair<GraphNodeViewModel, Direction>(nodeViewModel, direction));

				// Each selected entry contributes exactly one node and one edge, appended in step.
				// Two ticked entries therefore add two nodes and two edges in matching order.
				GraphEdgeViewModel linkViewModel = BuildEdgeByExtension(diagramViewModel, contextViewModel, nodeViewModel, entry.RelationshipViewDataFullName, entry.DirectionName, entry.RelationshipId);
				linksToInsert.Add(linkViewModel);
			}
		}

		/// <summary>
		/// Lazy sequence: node-context builder entries first, edge builder entries second. Two node
		/// builders and one edge builder give three items, with the edge entry last.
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

		protected override ViewModel GetNodeSemanticElementInformation(SystemContextElementNodeViewModel contextViewModel)
		{
			NodeContextInformationViewModel nodeContextInfo = new NodeContextInformationViewModel();
			nodeContextInfo.InitNew(null);
			// Only the node's semantic element id is carried into the information object.
			var semanticElementId = contextViewModel.SemanticElementId;
			nodeContextInfo.SemanticElementId = semanticElementId;
			return nodeContextInfo;
		}

		protected override String DiagramServiceId => "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramService";
		protected override String GetContextRelationshipsOperationId => "GetContextRelationships";
		protected override String InsertOperationId => "InsertIntermediaryNodesAndEdges";


		protected override string DiagramContextCommandsServiceId => "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramContextCommandsService";
	}
}
