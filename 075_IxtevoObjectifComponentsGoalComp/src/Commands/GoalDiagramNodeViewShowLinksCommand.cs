/*
 * Supplies the "show links" action for a goal diagram node. Unlike the show-context command, it
 * adds only edges, linking the node to elements chosen in the dialog rather than creating new
 * nodes. The builder list and the semantic element info are produced the same way, and the base
 * command sends the links through the named services.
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
	public class GoalDiagramNodeViewShowLinksCommand : ShowNodeContextLinksCommand<GoalDiagramNodeViewModel>
	{
		protected override void BuildContextLinks(ViewModel nodeContextViewModel, DiagramViewModel diagramViewModel, GoalDiagramNodeViewModel contextViewModel, List<GraphEdgeViewModel> linksToInsert)
		{
			// Each selected entry is handled on its own; unselected entries contribute nothing.
			foreach (ShowNodeContextEntryViewModel item in from c in ((ShowNodeContextDialogModel)nodeContextViewModel).Entries
				where c.IsSelected
				select c)
			{
				// The edge builder is looked up for each entry from its relationship name, so
				// entries of different relationship kinds use different builders.
				IDiagramEdgeContextBuilder edgeContextBuilder = GetEdgeContextBuilder(diagramViewModel, item.RelationshipViewDataFullName);
				IEnumerable<GraphEdgeViewModel> collection = BuildLinksByExtension(edgeContextBuilder, diagramViewModel, item.DirectionName, item.RelationshipId, item.OtherElementId, contextViewModel);
				// The builder returns a sequence of edges, and all of them are appended in order.
				linksToInsert.AddRange(collection);
			}
		}

		/// <summary>
		/// Same lazy listing as the show-context command: node builders first, then edge builders,
		/// re-queried on each enumeration.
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
				// ChildPackagesRelationship is never offered as a link type.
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
			// Only the semantic element id is copied from the node into the new information model.
			NodeContextInformationViewModel nodeContextInformationViewModel = new NodeContextInformationViewModel();
			nodeContextInformationViewModel.InitNew(null);
			EntityId semanticElementId = contextViewModel.SemanticElementId;
			nodeContextInformationViewModel.SemanticElementId = semanticElementId;
			return nodeContextInformationViewModel;
		}

		/// <summary>
		/// Names passed to the base command; the insert operation is the same one the show-context
		/// command uses.
		/// </summary>
		protected override string DiagramContextCommandsServiceId => "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramContextCommandsService";

		protected override string GetContextRelationshipsOperationId => "GetContextRelationships";

		protected override string DiagramServiceId => "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramService";

		protected override string InsertOperationId => "InsertIntermediaryNodesAndEdges";
	}
}
