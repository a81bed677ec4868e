/*
 * Collects only edges for a package node's selected context entries, and the other element is
 * referred to by its id. For each selected entry it picks an edge context builder: the containment
 * builder for the two containment directions, otherwise the one found by the entry's relationship
 * view data name. It then passes the builder to BuildLinksByExtension and appends every edge
 * returned. The builder list, semantic id and identifiers match PackageNodeViewShowContextCommand.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Extensions;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
	[CommandPosition( 400 )]
	public class PackageNodeViewShowLinksCommand : ShowNodeContextLinksCommand<PackageNodeViewModel>
	{
		/// <summary>
		/// The dialog model must be a ShowNodeContextDialogModel. If no entry is selected,
		/// linksToInsert is left unchanged.
		/// </summary>
		protected override void BuildContextLinks( ViewModel nodeContextViewModel, DiagramViewModel diagramViewModel, PackageNodeViewModel contextViewModel, List<GraphEdgeViewModel> linksToInsert )
		{
			foreach(var item in ((ShowNodeContextDialogModel)nodeContextViewModel).Entries.Where(c=>c.IsSelected))
			{
				// The builder is assigned on both branches before it is used, so each entry always
				// has one.
				IDiagramEdgeContextBuilder edgeContextBuilder ;
				if ( 
						item.DirectionName == "ParentAsPackage" ||
						item.DirectionName == "Packages" 
					)
				{
					// This throws InvalidOperationException when no registered edge builder is a
					// ContainmentLinkContextBuilder.
					edgeContextBuilder = DiagramContextService.GetDiagramEdgeBuilders(diagramViewModel).First(c=>c is ContainmentLinkContextBuilder);
				}else{
					edgeContextBuilder = GetEdgeContextBuilder(diagramViewModel,item.RelationshipViewDataFullName);
				}
				// One entry can yield several edges, so AddRange appends all of them rather than a
				// single edge.
				var newEdges = BuildLinksByExtension(edgeContextBuilder, diagramViewModel, item.DirectionName, item.RelationshipId,item.OtherElementId, contextViewModel);
				linksToInsert.AddRange(newEdges);
			}
		}

		/// <summary>
		/// This lazy iterator yields node builder descriptions first, then relationship
		/// descriptions, but never the one named "ChildPackagesRelationship".
		/// </summary>
		protected override IEnumerable<ViewModel> GetAvailableBuilderInformation(DiagramViewModel diagramViewModel)
		{
			var nodeContextBuilders =  DiagramContextService.GetDiagramNodeContextBuilders(diagramViewModel);
			foreach(var builder in nodeContextBuilders)
			{
				var information = new NodeContextElementInformationViewModel();
				information.InitNew();
				information.ViewDataFullName = builder.GetNodeContextViewDataFullName();
				yield return information;
			}
			var linkContextBuilders = DiagramContextService.GetDiagramEdgeBuilders(diagramViewModel);
			foreach(var linkBuilder in linkContextBuilders)
			{
				if(linkBuilder.GetRelationshipViewDataFullName() != "ChildPackagesRelationship")
				{
					var relationshipInformation = new NodeContextRelationshipInformationViewModel();
					relationshipInformation.InitNew();
					relationshipInformation.ViewDataFullName = linkBuilder.GetRelationshipViewDataFullName();
					yield return relationshipInformation;
				}
			}
		}

		/// <summary>
		/// A new information view model is returned that holds only the package's semantic element
		/// id.
		/// </summary>
		protected override ViewModel GetNodeSemanticElementInformation( PackageNodeViewModel contextViewModel )
		{
			var semanticInformation = new NodeContextInformationViewModel();
			semanticInformation.InitNew();
			semanticInformation.SemanticElementId = contextViewModel.SemanticElementId;
			return semanticInformation;
		}

		protected override string DiagramContextCommandsServiceId
		{
			get => "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramContextCommandsService";
		}

		protected override string GetContextRelationshipsOperationId
		{
			get => "GetContextRelationships";
		}

		protected override string DiagramServiceId
		{
			get => "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramService";
		}

		protected override string InsertOperationId
		{
			get => "InsertIntermediaryNodesAndEdges";
		}
	}
}
