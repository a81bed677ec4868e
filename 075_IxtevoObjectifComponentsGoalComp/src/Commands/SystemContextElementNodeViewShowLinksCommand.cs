/*
 * Adds edges only, not new nodes, between a system-context element node and the related elements
 * selected in a dialog. For each selected entry it resolves the edge builder for that entry's
 * relationship view data name, then appends whatever links the builder produces for this node. The
 * other overrides supply builder information, the node's semantic element id, and fixed service
 * and operation names.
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

	[CommandPosition(400)]
	public class SystemContextElementNodeViewShowLinksCommand : ShowNodeContextLinksCommand<SystemContextElementNodeViewModel>
	{
		protected override void BuildContextLinks(ViewModel nodeContextViewModel, DiagramViewModel diagramViewModel, SystemContextElementNodeViewModel contextViewModel, List<GraphEdgeViewModel> linksToInsert)
		{
			// Only selected entries count. The cast throws InvalidCastException if the dialog
			// model is any other type.
			var entries = ((ShowNodeContextDialogModel)nodeContextViewModel).Entries.Where(c => c.IsSelected);
			foreach (var entriy in entries)
			{
				// The builder is chosen per entry by relationship view data name, so entries for
				// different relationship kinds can go through different builders.
				var contextBuilder = GetEdgeContextBuilder(diagramViewModel, entriy.RelationshipViewDataFullName);

				//Get all the edges for the node and insert them
				var edges = BuildLinksByExtension(contextBuilder, diagramViewModel, entriy.DirectionName, entriy.RelationshipId, entriy.OtherElementId, contextViewModel);
				// AddRange lets one entry add zero, one or several edges. For example, entries
				// producing two and zero edges add two in total.
				linksToInsert.AddRange(edges);
			}

		}

		/// <summary>
		/// Yields node-context builder entries before edge builder entries, lazily. With no
		/// builders at all the sequence is empty.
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
			// Only the semantic element id is copied from the node into the information object.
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
