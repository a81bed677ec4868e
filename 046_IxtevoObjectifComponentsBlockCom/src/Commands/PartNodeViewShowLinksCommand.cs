/*
 * Adds only edges between a part node and elements chosen in the context dialog; no new nodes are
 * queued. For each selected entry, BuildContextLinks gets the edge builder for the relationship's
 * view data name. It then builds links from the direction name, the relationship id, the other
 * element id and the part node. One entry may yield several links. Builder descriptions and the
 * node's semantic element id feed the relationship query, and the properties name the services
 * used to query and insert.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
	public class PartNodeViewShowLinksCommand : ShowNodeContextLinksCommand<PartNodeViewModel>
	{
		#region [ Methods ]

		protected override void BuildContextLinks( ViewModel nodeContextViewModel, DiagramViewModel diagramViewModel, PartNodeViewModel contextViewModel, List<GraphEdgeViewModel> linksToInsert )
		{
			// The cast requires a ShowNodeContextDialogModel; another type throws
			// InvalidCastException.
			var dialog = ( ShowNodeContextDialogModel ) nodeContextViewModel;
			// Unselected entries are ignored. With no selection, linksToInsert stays unchanged.
			foreach ( var entry in dialog.Entries.Where( c => c.IsSelected ) )
			{
				// The builder is looked up by the entry's relationship kind, not by the kind of
				// the other element.
				var contextBuilder = this.GetEdgeContextBuilder( diagramViewModel, entry.RelationshipViewDataFullName );

				// The other element is passed only by id, so the links can connect only to
				// elements already on the diagram.
				var links = this.BuildLinksByExtension( contextBuilder, diagramViewModel, entry.DirectionName, entry.RelationshipId, entry.OtherElementId, contextViewModel );

				// AddRange appends every link built for the entry, which may be none, one or
				// several.
				linksToInsert.AddRange( links );
			}
		}

		protected override IEnumerable<ViewModel> GetAvailableBuilderInformation( DiagramViewModel diagramViewModel )
		{
			// Entries are yielded lazily, all node builders first and then all edge builders. Each
			// is initialized with InitNew(null) before its name is set.
			var nodeContextBuilders = DiagramContextService.GetDiagramNodeContextBuilders( diagramViewModel );
			foreach ( var nodeContextBuilder in nodeContextBuilders )
			{
				var nodeContextElementInformationViewModel = new NodeContextElementInformationViewModel();
				nodeContextElementInformationViewModel.InitNew( null );
				nodeContextElementInformationViewModel.ViewDataFullName = nodeContextBuilder.GetNodeContextViewDataFullName();

				yield return nodeContextElementInformationViewModel;
			}

			var edgeContextBuilders = DiagramContextService.GetDiagramEdgeBuilders( diagramViewModel );
			foreach ( var edgeContextBuilder in edgeContextBuilders )
			{
				var nodeContextRelationshipInformationViewModel = new NodeContextRelationshipInformationViewModel();
				nodeContextRelationshipInformationViewModel.InitNew( null );
				nodeContextRelationshipInformationViewModel.ViewDataFullName = edgeContextBuilder.GetRelationshipViewDataFullName();

				yield return nodeContextRelationshipInformationViewModel;
			}
		}

		protected override ViewModel GetNodeSemanticElementInformation( PartNodeViewModel contextViewModel )
		{
			// Only the part node's semantic element id is carried into the relationship query.
			var elementInformation = new NodeContextInformationViewModel();
			elementInformation.InitNew( null );
			elementInformation.SemanticElementId = contextViewModel.SemanticElementId;

			return elementInformation;
		}

		#endregion

		#region [ Properties ]

		/// <summary>
		/// Relationships come from the block context commands service, while insertion uses the
		/// generic DiagramService operation.
		/// </summary>
		protected override string DiagramContextCommandsServiceId => "Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockDiagramContextCommandsService";
		protected override string GetContextRelationshipsOperationId => "GetContextRelationships";
		protected override string DiagramServiceId => "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramService";
		protected override string InsertOperationId => "InsertIntermediaryNodesAndEdges";

		#endregion

	}
}
