/*
 * Builds edges for a whole system-context diagram window, linking nodes already on it to related
 * elements chosen in a dialog. It supplies the semantic id of every node, the available node and
 * edge builders, and fixed service and operation names. BuildLinks matches each dialog entry to an
 * edge builder and yields the links built for every node showing that entry's context element. All
 * three enumerators are lazy, so nothing is built until the caller iterates.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Ixtevo.RiaFramework.RiaDiagram;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.RiaFramework.RiaViewModel;
	using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
	using Ixtevo.RiaFramework.RiaDiagram.Commands;

	//This command is used by a DiagramWindowModel at runtime
	public class SystemContextDiagramWindowShowLinksCommand : ShowDiagramNodesContextLinksCommand<SystemContextDiagramWindowModel>
	{
		/// <summary>
		/// Yields one information item per node, carrying only that node's semantic element id. An
		/// empty window yields nothing.
		/// </summary>
		protected override IEnumerable<ViewModel> GetNodesSemanticElementInformation(SystemContextDiagramWindowModel contextViewModel)
		{
			var nodes = contextViewModel.GetNodes();
			foreach (var node in nodes)
			{
				NodeContextInformationViewModel nodeContextInfo = new NodeContextInformationViewModel();
				nodeContextInfo.InitNew(null);
				nodeContextInfo.SemanticElementId = node.SemanticElementId;
				yield return nodeContextInfo;
			}
		}

		/// <summary>
		/// Node-context builder entries are yielded first and edge builder entries after them. One
		/// node builder and two edge builders give three items.
		/// </summary>
		protected override IEnumerable<ViewModel> GetAvailableBuilderInformation(SystemContextDiagramWindowModel contextViewModel)
		{
			var nodeContextBuilders = DiagramContextService.GetDiagramNodeContextBuilders(contextViewModel);
			foreach (var nodeContextBuilder in nodeContextBuilders)
			{
				NodeContextElementInformationViewModel nodeContextInfo = new NodeContextElementInformationViewModel();
				nodeContextInfo.InitNew(null);
				nodeContextInfo.ViewDataFullName = nodeContextBuilder.GetNodeContextViewDataFullName();
				yield return nodeContextInfo;
			}
			var edgeBuilders = DiagramContextService.GetDiagramEdgeBuilders(contextViewModel);
			foreach (var edgeBuilder in edgeBuilders)
			{
				NodeContextRelationshipInformationViewModel edgeContextInfo = new NodeContextRelationshipInformationViewModel();
				edgeContextInfo.InitNew(null);
				edgeContextInfo.ViewDataFullName = edgeBuilder.GetRelationshipViewDataFullName();
				yield return edgeContextInfo;
			}
		}

		protected override IEnumerable<GraphEdgeViewModel> BuildLinks(ViewModel nodeContextViewModel, SystemContextDiagramWindowModel contextViewModel)
		{
			var showNodeContextDialogModel = (ShowNodeContextDialogModel)nodeContextViewModel;
			// Every entry is processed here. Unlike the node-level commands, there is no
			// IsSelected filter.
			foreach (ShowNodeContextEntryViewModel entry in showNodeContextDialogModel.Entries)
			{

				//Get the matching builder for the selected context element
				var contextBuilders = DiagramContextService.GetDiagramEdgeBuilders(contextViewModel);
				// First throws InvalidOperationException when no edge builder accepts the entry's
				// relationship view data name. The builder list is fetched again for each entry.
				var contextBuilder = contextBuilders.First(c => c.CanBuildContextEdge(entry.RelationshipViewDataFullName));

				//Get all nodes that uses the selected context element
				var nodes = contextViewModel.Nodes.Where(n => n.SemanticElementId == entry.ContextElementId);
				foreach (var node in nodes)
				{
					var links = BuildLinksByExtension(contextBuilder, contextViewModel, entry.DirectionName, entry.RelationshipId, entry.OtherElementId, node);
					foreach (var link in links)
					{
						yield return link;
					}
				}
			}

		}

		protected override String DiagramServiceId => "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramService";
		/// <summary>
		/// This window-level command asks for "GetDiagramContextRelationships", while the
		/// node-level commands ask for "GetContextRelationships".
		/// </summary>
		protected override String GetContextRelationshipsOperationId => "GetDiagramContextRelationships";
		protected override String InsertOperationId => "InsertIntermediaryNodesAndEdges";


		protected override string DiagramContextCommandsServiceId => "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramContextCommandsService";
	}
}
