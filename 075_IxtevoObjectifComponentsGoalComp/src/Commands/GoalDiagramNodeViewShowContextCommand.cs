/*
 * Supplies the "show context" action for a goal diagram node. It tells the base command which
 * context builders exist, identifies the node's semantic element, and turns the entries the user
 * ticked into new nodes and edges. The base class calls these hooks and sends the result through
 * the named diagram services and operations. The node and link lists are filled in step, with one
 * node and one edge for each selected entry.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
	public class GoalDiagramNodeViewShowContextCommand : ShowNodeContextCommand<GoalDiagramNodeViewModel>
	{
		protected override void BuildContext(DiagramViewModel diagramViewModel, ViewModel nodeContextViewModel, GoalDiagramNodeViewModel contextViewModel, List<KeyValuePair<GraphNodeViewModel, Direction>> nodesToInsert, List<GraphEdgeViewModel> linksToInsert)
		{
			// Overwritten by each BuildNodeByExtension call, so it always holds the direction of
			// the entry being processed.
			Direction direction = default(Direction);
			// Only entries with IsSelected set become diagram content; with none selected, both
			// lists stay unchanged.
			foreach (ShowNodeContextEntryViewModel item in from c in ((ShowNodeContextDialogModel)nodeContextViewModel).Entries
				where c.IsSelected
				select c)
			{
				GraphNodeViewModel graphNodeViewModel = BuildNodeByExtension(diagramViewModel, item.OtherElementViewDataFullName, item.OtherElementId, item.DirectionName, out direction);
				nodesToInsert.Add(new KeyValuePair<GraphNodeViewModel, Direction>(graphNodeViewModel, direction));
				// The edge joins the clicked node to the node just built and uses the same
				// direction name, so nodesToInsert[i] and linksToInsert[i] describe the same
				// entry.
				GraphEdgeViewModel item2 = BuildEdgeByExtension(diagramViewModel, contextViewModel, graphNodeViewModel, item.RelationshipViewDataFullName, item.DirectionName, item.RelationshipId);
				linksToInsert.Add(item2);
			}
		}

		/// <summary>
		/// Lazy iterator: the service is queried only when the result is enumerated, and each
		/// enumeration queries it again. Element builders are yielded first, then relationship
		/// builders.
		/// </summary>
		protected override IEnumerable<ViewModel> GetAvailableBuilderInformation(DiagramViewModel diagramViewModel)
		{
			IEnumerable<IDiagramNodeContextBuilder> diagramNodeContextBuilders = DiagramContextService.GetDiagramNodeContextBuilders(diagramViewModel);
			foreach (IDiagramNodeContextBuilder item in diagramNodeContextBuilders)
			{
				NodeContextElementInformationViewModel nodeContextElementInformationViewModel = new NodeContextElementInformationViewModel();
				nodeContextElementInformationViewModel.InitNew(null);
				nodeContextElementInformationViewModel.ViewDataFullName = item.GetNodeContextViewDataFullName();
				yield return nodeContextElementInformationViewModel;
			}
			IEnumerable<IDiagramEdgeContextBuilder> diagramEdgeBuilders = DiagramContextService.GetDiagramEdgeBuilders(diagramViewModel);
			foreach (IDiagramEdgeContextBuilder item2 in diagramEdgeBuilders)
			{
				string relationshipViewDataFullName = item2.GetRelationshipViewDataFullName();
				// The relationship named ChildPackagesRelationship is left out of the offered
				// list; every other edge builder yields one entry.
				if (!(relationshipViewDataFullName == "ChildPackagesRelationship"))
				{
					NodeContextRelationshipInformationViewModel nodeContextRelationshipInformationViewModel = new NodeContextRelationshipInformationViewModel();
					nodeContextRelationshipInformationViewModel.InitNew(null);
					nodeContextRelationshipInformationViewModel.ViewDataFullName = relationshipViewDataFullName;
					yield return nodeContextRelationshipInformationViewModel;
				}
			}
		}

		protected override ViewModel GetNodeSemanticElementInformation(GoalDiagramNodeViewModel contextViewModel)
		{
			// Wraps the node's SemanticElementId in a fresh information model for the base
			// command.
			NodeContextInformationViewModel nodeContextInformationViewModel = new NodeContextInformationViewModel();
			nodeContextInformationViewModel.InitNew(null);
			EntityId semanticElementId = contextViewModel.SemanticElementId;
			nodeContextInformationViewModel.SemanticElementId = semanticElementId;
			return nodeContextInformationViewModel;
		}

		/// <summary>
		/// Service and operation names handed to the base command for fetching context
		/// relationships and inserting the built nodes and edges.
		/// </summary>
		protected override string DiagramContextCommandsServiceId => "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramContextCommandsService";

		protected override string GetContextRelationshipsOperationId => "GetContextRelationships";

		protected override string DiagramServiceId => "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramService";

		protected override string InsertOperationId => "InsertIntermediaryNodesAndEdges";
	}
}
