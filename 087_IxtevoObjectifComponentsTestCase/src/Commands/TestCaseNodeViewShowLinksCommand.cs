/*
 * Adds links, and no nodes, between a test case node and related elements. For each entry ticked
 * in the show-context dialog, it looks up the edge builder registered for the entry's relationship
 * view data name and appends every edge that builder produces. Builder descriptions, the semantic
 * element id and the service ids reach the ShowNodeContextLinksCommand base in the same way as in
 * the show-context command.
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
	public class TestCaseNodeViewShowLinksCommand : ShowNodeContextLinksCommand<TestCaseNodeViewModel>
	{
		protected override void BuildContextLinks(ViewModel nodeContextViewModel, DiagramViewModel diagramViewModel, TestCaseNodeViewModel contextViewModel, List<GraphEdgeViewModel> linksToInsert)
		{
			// The cast requires a ShowNodeContextDialogModel; only ticked entries produce links.
			foreach (ShowNodeContextEntryViewModel item in ((ShowNodeContextDialogModel)nodeContextViewModel).Entries.Where((ShowNodeContextEntryViewModel c) => c.IsSelected))
			{
				IDiagramEdgeContextBuilder edgeContextBuilder = GetEdgeContextBuilder(diagramViewModel, item.RelationshipViewDataFullName);
				// One entry may yield several edges or none; AddRange appends them all in the
				// builder's order.
				IEnumerable<GraphEdgeViewModel> collection = BuildLinksByExtension(edgeContextBuilder, diagramViewModel, item.DirectionName, item.RelationshipId, item.OtherElementId, contextViewModel);
				linksToInsert.AddRange(collection);
			}
		}

		/// <summary>
		/// Lazy iterator: node builder descriptions come first, then edge builder descriptions, and
		/// DiagramContextService is queried again on each enumeration.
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
