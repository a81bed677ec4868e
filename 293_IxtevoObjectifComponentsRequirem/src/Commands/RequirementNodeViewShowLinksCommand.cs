/*
 * Supplies the requirement-node parts of a show-context-links command. The base class uses them to
 * build the dialog data and to insert the chosen links. The node is described by its semantic
 * element id. The available options come from the diagram's node and edge context builders. Each
 * entry ticked in the dialog becomes links built by its matching edge builder around this node.
 * Fixed service and operation names tell the base which diagram services and operations to use.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
	/// <summary>
	/// Command used to show the context elements of a diagram node
	/// </summary>
	[RiaFramework.RiaViewModel.Commands.CommandPosition(400)]
    public  class RequirementNodeViewShowLinksCommand : ShowNodeContextLinksCommand<RequirementNodeViewModel>
    { 
		#region Overrides

		protected override void BuildContextLinks(ViewModel nodeContextViewModel, DiagramViewModel diagramViewModel, RequirementNodeViewModel contextViewModel, List<GraphEdgeViewModel> linksToInsert)
		{
			// The cast requires the dialog model to be a ShowNodeContextDialogModel, and any other
			// type throws InvalidCastException. Only entries the user ticked are turned into
			// links.
			var entries = ((ShowNodeContextDialogModel)nodeContextViewModel).Entries.Where(c => c.IsSelected);
			foreach (var entry in entries)
			{
				// Finds the edge builder by the entry's relationship view data name. The node
				// itself is passed as the context, so each link is built around this one node.
				IDiagramEdgeContextBuilder edgeContextBuilder = GetEdgeContextBuilder(diagramViewModel, entry.RelationshipViewDataFullName);
				IEnumerable<GraphEdgeViewModel> links = BuildLinksByExtension(edgeContextBuilder, diagramViewModel, 
				    entry.DirectionName, entry.RelationshipId, entry.OtherElementId, contextViewModel);
				// Appends to the caller's list instead of returning a new one, so links from every
				// selected entry accumulate in linksToInsert.
				linksToInsert.AddRange(links);
			}
		}

		/// <summary>
		/// Written as an iterator, so nothing runs until the caller enumerates it. All node-context
		/// element entries come first, then one relationship entry per edge builder, each one
		/// created with InitNew(null).
		/// </summary>
		protected override IEnumerable<ViewModel> GetAvailableBuilderInformation(DiagramViewModel diagramViewModel)
		{
			IEnumerable<IDiagramNodeContextBuilder> nodeBuilders = DiagramContextService.GetDiagramNodeContextBuilders(diagramViewModel);
			foreach (IDiagramNodeContextBuilder builder in nodeBuilders)
			{
				var newContextInformation = new NodeContextElementInformationViewModel();
				newContextInformation.InitNew(null);
				newContextInformation.ViewDataFullName = builder.GetNodeContextViewDataFullName();
				yield return newContextInformation;
			}

			IEnumerable<IDiagramEdgeContextBuilder> edgeBuilders = DiagramContextService.GetDiagramEdgeBuilders(diagramViewModel);
			foreach (IDiagramEdgeContextBuilder builder in edgeBuilders)
			{
				var newContextInformation = new NodeContextRelationshipInformationViewModel();
				newContextInformation.InitNew(null);
				newContextInformation.ViewDataFullName = builder.GetRelationshipViewDataFullName();
				yield return newContextInformation;
			}
		}

		protected override ViewModel GetNodeSemanticElementInformation(RequirementNodeViewModel contextViewModel)
		{
			// Wraps just the node's SemanticElementId in a fresh information view model for the
			// base command.
			var participantInfo = new NodeContextInformationViewModel();
			participantInfo.InitNew(null);
			var seId = contextViewModel.SemanticElementId;
			participantInfo.SemanticElementId = seId;
			return participantInfo;
		}

		/// <summary>
		/// Service id of the diagram context commands service. The diagram-wide command in
		/// RequirementsDiagramWindowShowLinksCommand uses the same id.
		/// </summary>
		protected override string DiagramContextCommandsServiceId
		{
			get
			{
				return "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramContextCommandsService";
			}
		}

		protected override string GetContextRelationshipsOperationId
		{
			get
			{
				// This node-level command asks for GetContextRelationships, while the diagram
				// window command asks for GetDiagramContextRelationships.
				return "GetContextRelationships";
			}
		}

		protected override string DiagramServiceId
		{
			get
			{
				return "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramService";
			}
		}

		/// <summary>
		/// The insert operation name is the same in both show-links commands.
		/// </summary>
		protected override string InsertOperationId
		{
			get
			{
				return "InsertIntermediaryNodesAndEdges";
			}
		}

		#endregion
	}
}
