/*
 * Inserts the chosen context around a test case node in a diagram. BuildContext walks the entries
 * ticked in the show-context dialog. For each one it builds, through the diagram extensions, a
 * node for the related element and an edge joining it to the test case node, and appends both to
 * the caller's lists. The other members hand the ShowNodeContextCommand base descriptions of the
 * registered node and edge builders, the node's semantic element id, and the service and operation
 * ids.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
	public class TestCaseNodeViewShowContextCommand : ShowNodeContextCommand<TestCaseNodeViewModel>
	{
		protected override void BuildContext(DiagramViewModel diagramViewModel, ViewModel nodeContextViewModel, TestCaseNodeViewModel contextViewModel, List<KeyValuePair<GraphNodeViewModel, Direction>> nodesToInsert, List<GraphEdgeViewModel> linksToInsert)
		{
			// Shared across iterations; each BuildNodeByExtension call overwrites it through out
			// before it is paired with the node.
			Direction direction = default(Direction);
			// The cast requires a ShowNodeContextDialogModel; unticked entries are ignored, so
			// with none ticked both lists stay unchanged.
			foreach (ShowNodeContextEntryViewModel item in ((ShowNodeContextDialogModel)nodeContextViewModel).Entries.Where((ShowNodeContextEntryViewModel c) => c.IsSelected))
			{
				GraphNodeViewModel graphNodeViewModel = BuildNodeByExtension(diagramViewModel, item.OtherElementViewDataFullName, item.OtherElementId, item.DirectionName, out direction);
				// Each selected entry adds exactly one node and one edge, so the two lists grow in
				// step.
				nodesToInsert.Add(new KeyValuePair<GraphNodeViewModel, Direction>(graphNodeViewModel, direction));
				// The edge is built between the test case node and the node just built, using the
				// entry's direction name and relationship id.
				GraphEdgeViewModel item2 = BuildEdgeByExtension(diagramViewModel, contextViewModel, graphNodeViewModel, item.RelationshipViewDataFullName, item.DirectionName, item.RelationshipId);
				linksToInsert.Add(item2);
			}
		}

		/// <summary>
		/// Lazy iterator: nothing is queried until enumeration, and each enumeration asks
		/// DiagramContextService again. All node builder descriptions come before all edge builder
		/// descriptions, and each carries only the builder's view data full name.
		/// </summary>
		protected override IEnumerable<ViewModel> GetAvailableBuilderInformation(DiagramViewModel diagramViewModel)
		{
			foreach (IDiagramNodeContextBuilder diagramNodeContextBuilder in DiagramContextService.GetDiagramNodeContextBuilders(diagramViewModel))
			{
				NodeContextElementInformationViewModel nodeContextElementInformationViewModel = new NodeContextElementInformationViewModel();
				nodeContextElementInformationViewModel.InitNew(null);
				nodeContextElementInformationViewModel.ViewDataFullName = diagramNodeContextBuilder.GetNodeContextViewDataFullName();
				yield return (ViewModel)(object)nodeContextElementInformationViewModel;
			}
			foreach (IDiagramEdgeContextBuilder diagramEdgeContextBuilder in DiagramContextService.GetDiagramEdgeBuilders(diagramViewModel))
			{
				NodeContextRelationshipInformationViewModel nodeContextRelationshipInformationViewModel = new NodeContextRelationshipInformationViewModel();
				nodeContextRelationshipInformationViewModel.InitNew(null);
				nodeContextRelationshipInformationViewModel.ViewDataFullName = diagramEdgeContextBuilder.GetRelationshipViewDataFullName();
				yield return (ViewModel)(object)nodeContextRelationshipInformationViewModel;
			}
		}

		/// <summary>
		/// Only the test case node's semantic element id is passed on.
		/// </summary>
		protected override ViewModel GetNodeSemanticElementInformation(TestCaseNodeViewModel contextViewModel)
		{
			NodeContextInformationViewModel nodeContextInformationViewModel = new NodeContextInformationViewModel();
			nodeContextInformationViewModel.InitNew(null);
			nodeContextInformationViewModel.SemanticElementId = contextViewModel.SemanticElementId;
			return nodeContextInformationViewModel;
		}

		protected override string DiagramContextCommandsServiceId => "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramContextCommandsService";

		protected override string GetContextRelationshipsOperationId => "GetContextRelationships";

		protected override string DiagramServiceId => "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramService";

		protected override string InsertOperationId => "InsertIntermediaryNodesAndEdges";
	}
}
