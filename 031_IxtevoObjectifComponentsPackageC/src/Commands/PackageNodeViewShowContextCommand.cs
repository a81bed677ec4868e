/*
 * Adds the context entries selected in the dialog to a package node's diagram. For each selected
 * entry it builds the neighbouring node and one edge joining it to the package, and appends them
 * to the caller's lists. Containment directions take their edge from the containment link builder,
 * and every other direction uses the relationship view data named on the entry. The class also
 * supplies the builder descriptions and the package's semantic id, and overrides the service and
 * operation identifiers.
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
	[CommandPosition( 500 )]
	public class PackageNodeViewShowContextCommand : ShowNodeContextCommand<PackageNodeViewModel>
	{
		/// <summary>
		/// The dialog model must be a ShowNodeContextDialogModel, or the cast throws
		/// InvalidCastException. Unselected entries are skipped, so with nothing selected both
		/// lists stay as they were. Each selected entry adds exactly one node and one edge.
		/// </summary>
		protected override void BuildContext( DiagramViewModel diagramViewModel, ViewModel nodeContextViewModel, PackageNodeViewModel contextViewModel, List<KeyValuePair<GraphNodeViewModel, Direction>> nodesToInsert, List<GraphEdgeViewModel> linksToInsert )
		{
			foreach(var item in ((ShowNodeContextDialogModel)nodeContextViewModel).Entries.Where(c=>c.IsSelected))
			{
				Direction direction;
				// BuildNodeByExtension fills the direction through the out parameter, and that
				// direction is stored in the same pair as the node it came with.
				var otherElement = BuildNodeByExtension(diagramViewModel, item.OtherElementViewDataFullName, item.OtherElementId, item.DirectionName, out direction);
				nodesToInsert.Add(new KeyValuePair<GraphNodeViewModel, Direction>(otherElement, direction));
				// The string == comparison is ordinal and case-sensitive. Only these two names
				// take the containment path.
				if ( 
						item.DirectionName == "ParentAsPackage" ||
						item.DirectionName == "Packages" 
					)
				{
					// First throws InvalidOperationException if no edge builder for this diagram
					// is a ContainmentLinkContextBuilder.
					var builder = DiagramContextService.GetDiagramEdgeBuilders(diagramViewModel).First(c=>c is ContainmentLinkContextBuilder);
					var edge = builder.BuildEdgeForSemanticElementId(diagramViewModel, contextViewModel, otherElement, item.DirectionName, item.RelationshipId);
					linksToInsert.Add(edge);
				}else{
					// Every direction that is not containment gets its edge from the relationship
					// view data full name carried by the entry.
					var edgeViewModel = BuildEdgeByExtension(diagramViewModel, contextViewModel, otherElement, item.RelationshipViewDataFullName, item.DirectionName, item.RelationshipId);
					linksToInsert.Add(edgeViewModel);
				}
			}
		}

		/// <summary>
		/// This is an iterator, so builders are queried only when the result is enumerated. Node
		/// builder descriptions come first, then relationship descriptions.
		/// </summary>
		protected override IEnumerable<ViewModel> GetAvailableBuilderInformation(DiagramViewModel diagramViewModel)
		{
			var nodeContextBuilders =  DiagramContextService.GetDiagramNodeContextBuilders(diagramViewModel);
			foreach(var builder in nodeContextBuilders)
			{
				// InitNew runs before the name is assigned, so the name is set on an already
				// initialised object.
				var information = new NodeContextElementInformationViewModel();
				information.InitNew();
				information.ViewDataFullName = builder.GetNodeContextViewDataFullName();
				yield return information;
			}
			var linkContextBuilders = DiagramContextService.GetDiagramEdgeBuilders(diagramViewModel);
			foreach(var linkBuilder in linkContextBuilders)
			{
				// The builder whose relationship name is "ChildPackagesRelationship" is left out
				// of the list offered for selection.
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
		/// Only the package's SemanticElementId is carried into the new information view model.
		/// </summary>
		protected override ViewModel GetNodeSemanticElementInformation( PackageNodeViewModel contextViewModel )
		{
			var semanticInformation = new NodeContextInformationViewModel();
			semanticInformation.InitNew();
			semanticInformation.SemanticElementId = contextViewModel.SemanticElementId;
			return semanticInformation;
		}

		/// <summary>
		/// The service and operation identifiers are fixed strings, and they must match the
		/// registered names exactly.
		/// </summary>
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
