/*
 * Supplies the "show context" action for a system context diagram node. The base command gets the
 * list of available node and edge builders and the node's semantic element from here, then shows a
 * dialog. For every entry the user selected, one new node and one connecting edge are built and
 * queued in matching order. The named diagram services then receive them for insertion.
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
	public class SystemContextDiagramNodeViewShowContextCommand : ShowNodeContextCommand<SystemContextDiagramNodeViewModel>
	{
		protected override void BuildContext(DiagramViewModel diagramViewModel, ViewModel nodeContextViewModel, SystemContextDiagramNodeViewModel contextViewModel, List<KeyValuePair<GraphNodeViewModel, Direction>> nodesToInsert, List<GraphEdgeViewModel> linksToInsert)
		{
			// Reused across iterations; each BuildNodeByExtension call sets it through the out
			// parameter before it is paired with the node.
			Direction direction = default(Direction);
			// Unselected entries are skipped, so an empty selection leaves nodesToInsert and
			// linksToInsert untouched.
			foreach (ShowNodeContextEntryViewModel item in from c in ((ShowNodeContextDialogModel)nodeContextViewModel).Entries
				where c.IsSelected
				select c)
			{
				GraphNodeViewModel graphNodeViewModel = BuildNodeByExtension(diagramViewModel, item.OtherElementViewDataFullName, item.OtherElementId, item.DirectionName, out direction);
				nodesToInsert.Add(new KeyValuePair<GraphNodeViewModel, Direction>(graphNodeViewModel, direction));
				// Connects the clicked node to the node built just above with the entry's
				// relationship and direction; for example, three selected entries give three nodes
				// and three edges at matching positions.
				GraphEdgeViewModel item2 = BuildEdgeByExtension(diagramViewModel, contextViewModel, graphNodeViewModel, item.RelationshipViewDataFullName, item.DirectionName, item.RelationshipId);
				linksToInsert.Add(item2);
			}
		}

		/// <summary>
		/// Deferred iterator that yields one element-information model for each node builder, then
		/// one relationship-information model for each edge builder; the service is called again on
		/// every enumeration.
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
				// ChildPackagesRelationship is filtered out, so it never appears as a choice in
				// the dialog.
				if (!(relationshipViewDataFullName == "ChildPackagesRelationship"))
				{
					NodeContextRelationshipInformationViewModel nodeContextRelationshipInformationViewModel = new NodeContextRelationshipInformationViewModel();
					nodeContextRelationshipInformationViewModel.InitNew(null);
					nodeContextRelationshipInformationViewModel.ViewDataFullName = relationshipViewDataFullName;
					yield return nodeContextRelationshipInformationViewModel;
				}
			}
		}

		protected override ViewModel GetNodeSemanticElementInformation(SystemContextDiagramNodeViewModel contextViewModel)
		{
			// Builds a new information model holding only the node's semantic element id.
			NodeContextInformationViewModel nodeContextInformationViewModel = new NodeContextInformationViewModel();
			nodeContextInformationViewModel.InitNew(null);
			EntityId semanticElementId = contextViewModel.SemanticElementId;
			nodeContextInformationViewModel.SemanticElementId = semanticElementId;
			return nodeContextInformationViewModel;
		}

		/// <summary>
		/// Identifiers of the services and operations the base command uses to read context
		/// relationships and to insert the built nodes and edges.
		/// </summary>
		protected override string DiagramContextCommandsServiceId => "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramContextCommandsService";

		protected override string GetContextRelationshipsOperationId => "GetContextRelationships";

		protected override string DiagramServiceId => "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramService";

		protected override string InsertOperationId => "InsertIntermediaryNodesAndEdges";
	}
}
