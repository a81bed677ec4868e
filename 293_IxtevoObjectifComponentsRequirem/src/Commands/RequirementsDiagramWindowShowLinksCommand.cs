/*
 * Supplies the diagram-wide parts of a show-context-links command for a requirements diagram
 * window. The base class uses them to build dialog data for every node and to insert the resulting
 * links. Each node is described by its semantic element id. The options come from the diagram's
 * node and edge context builders. Each dialog entry is turned into links for every node that shows
 * its context element. Fixed service and operation names tell the base which diagram services and
 * operations to use.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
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
	/// Command used to show the context elements of all elements of a diagram
	/// </summary>
	[RiaFramework.RiaViewModel.Commands.CommandPosition(100)]
	public  class RequirementsDiagramWindowShowLinksCommand : ShowDiagramNodesContextLinksCommand<RequirementsDiagramWindowModel>
	{ 
#region Overrides
		protected override IEnumerable<GraphEdgeViewModel> BuildLinks(ViewModel nodeContextViewModel, RequirementsDiagramWindowModel contextViewModel)
		{
			// The cast requires a ShowNodeContextDialogModel, and any other type throws
			// InvalidCastException. Unlike the node-level command, every entry is processed here,
			// with no IsSelected filter.
			var nodeContextDialogModel = (ShowNodeContextDialogModel)nodeContextViewModel;
			foreach (var entry in nodeContextDialogModel.Entries)
			{
			    // The edge builders are fetched again for each entry.
			    var builders = DiagramContextService.GetDiagramEdgeBuilders(contextViewModel);
				// Takes the first builder that accepts the entry's relationship view data name.
				// First throws InvalidOperationException when no builder accepts it.
				IDiagramEdgeContextBuilder contextBuilder = builders.First(c => c.CanBuildContextEdge(entry.RelationshipViewDataFullName));
				// Matches nodes by semantic element id. If two nodes show element E, links are
				// built for both of them, and if no node matches, the entry yields nothing.
				var nodes = contextViewModel.Nodes.Where(n => n.SemanticElementId == entry.ContextElementId);
				foreach (var node in nodes)
				{
					IEnumerable<GraphEdgeViewModel> links = BuildLinksByExtension(contextBuilder, contextViewModel, 
					    entry.DirectionName, entry.RelationshipId, entry.OtherElementId, node);
					foreach (var link in links)
					{
						// Yields links lazily, so building happens only as the caller enumerates
						// the result.
						yield return link;
					}
				}
			}
		}

		/// <summary>
		/// Iterator that yields one element entry per node context builder and then one
		/// relationship entry per edge builder. Each entry is created with InitNew(null) and holds
		/// its builder's view data name.
		/// </summary>
		protected override IEnumerable<ViewModel> GetAvailableBuilderInformation(RequirementsDiagramWindowModel contextViewModel)
		{
			IEnumerable<IDiagramNodeContextBuilder> nodeBuilders = DiagramContextService.GetDiagramNodeContextBuilders(contextViewModel);
			foreach (IDiagramNodeContextBuilder builder in nodeBuilders)
			{
				var newContextInformation = new NodeContextElementInformationViewModel();
				newContextInformation.InitNew(null);
				newContextInformation.ViewDataFullName = builder.GetNodeContextViewDataFullName();
				yield return newContextInformation;
			}

			IEnumerable<IDiagramEdgeContextBuilder> edgeBuilders = DiagramContextService.GetDiagramEdgeBuilders(contextViewModel);
			foreach (IDiagramEdgeContextBuilder builder in edgeBuilders)
			{
				var newContextInformation = new NodeContextRelationshipInformationViewModel();
				newContextInformation.InitNew(null);
				newContextInformation.ViewDataFullName = builder.GetRelationshipViewDataFullName();
				yield return newContextInformation;
			}
		}

		protected override IEnumerable<ViewModel> GetNodesSemanticElementInformation(RequirementsDiagramWindowModel contextViewModel)
		{
			// Produces one information entry per node returned by GetNodes, carrying only that
			// node's SemanticElementId. A diagram with three nodes yields three entries.
			IEnumerable<GraphNodeViewModel> nodes = contextViewModel.GetNodes();
			foreach (GraphNodeViewModel graphNodeViewModel in nodes)
			{
				var newContextInformation = new NodeContextInformationViewModel();
				newContextInformation.InitNew(null);
				newContextInformation.SemanticElementId = graphNodeViewModel.SemanticElementId;
				yield return newContextInformation;
			}
		}

		protected override string InsertOperationId
		{
			// Uses the same insert operation name as the node-level show-links command.
			get { return "InsertIntermediaryNodesAndEdges"; }
		}

		protected override string DiagramServiceId
		{
			get { return "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramService"; }
		}

		protected override string GetContextRelationshipsOperationId
		{
			// The diagram-wide variant asks for GetDiagramContextRelationships, while the
			// node-level command uses GetContextRelationships.
			get { return "GetDiagramContextRelationships"; }
		}

		protected override string DiagramContextCommandsServiceId
		{
			// The context commands service id is the same one the node-level show-links command
			// uses.
			get { return "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramContextCommandsService"; }
		}
		#endregion
	}
}
