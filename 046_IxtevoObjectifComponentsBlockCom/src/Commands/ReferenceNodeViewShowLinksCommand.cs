/*
 * Adds to a diagram the edges between a reference node and the related elements the user ticked in
 * a context dialog, without building any nodes. For each selected entry it gets the edge builder
 * matching the relationship view data name and builds the edges, collecting them into
 * linksToInsert for the base command. Builder information and the node's semantic id are prepared
 * the same way as in the show context command. The property overrides choose the services and
 * operations for the relationship query and the insertion.
 */
#region References

using Ixtevo.RiaFramework.RiaViewModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Commands;

#endregion

#region Ixtevo

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
	/// <summary>ReferenceNodeViewModel : Show Links Command.</summary>
	public class ReferenceNodeViewShowLinksCommand : ShowNodeContextLinksCommand<ReferenceNodeViewModel>
	{
		/// <summary>
		/// Builds the context data for the relationship.
		/// </summary>
		protected override void BuildContextLinks(ViewModel nodeContextViewModel, DiagramViewModel diagramViewModel,
			ReferenceNodeViewModel contextViewModel, List<GraphEdgeViewModel> linksToInsert)
		{
			// Unticked entries are skipped. The cast throws InvalidCastException unless the dialog
			// model is a ShowNodeContextDialogModel.
			foreach (var entry in ((ShowNodeContextDialogModel)nodeContextViewModel).Entries.Where(c => c.IsSelected))
			{
				var edgeContextBuilder = GetEdgeContextBuilder(diagramViewModel, entry.RelationshipViewDataFullName);
				IEnumerable<GraphEdgeViewModel> edges = BuildLinksByExtension(edgeContextBuilder, diagramViewModel,
					entry.DirectionName, entry.RelationshipId, entry.OtherElementId, contextViewModel);

				// AddRange is used because one entry can produce several edges, or none.
				linksToInsert.AddRange(edges);
			}
		}

		#region ProtectedMethods

		/// <summary>
		/// Lists every node context builder and then every edge builder, each reduced to its view
		/// data name. The list is produced lazily through yield.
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
		/// Only the reference node's semantic element id is passed on, in a fresh information view
		/// model.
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

		protected override string DiagramContextCommandsServiceId
		{
			get
			{
				return "Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockDiagramContextCommandsService";
			}
		}

		protected override string GetContextRelationshipsOperationId
		{
			get { return "GetContextRelationships"; }
		}


		/// <summary>
		/// Unlike the show context command, insertion goes through the generic diagram service,
		/// using an operation without sub nodes, since only edges are added here.
		/// </summary>
		protected override string DiagramServiceId
		{
			get
			{
				return "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramService";
			}
		}

		protected override string InsertOperationId
		{
			get { return "InsertIntermediaryNodesAndEdges"; }
		}
	}
}
    #endregion
