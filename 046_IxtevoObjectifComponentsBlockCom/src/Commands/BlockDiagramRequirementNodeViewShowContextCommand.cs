/*
 * Adds the elements related to a requirement node to a block diagram, each with a connecting edge.
 * GetAvailableBuilderInformation lists the node and relationship kinds the diagram's context
 * builders can produce. GetNodeSemanticElementInformation carries the node's semantic element id.
 * The properties name the operations for fetching relationships and for inserting the results.
 * BuildContext turns every entry the user selected in the dialog into a node with a placement
 * direction plus an edge from the requirement node, and appends them to the two lists passed in.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
	[CommandPosition( 400 )]
	public class BlockDiagramRequirementNodeViewShowContextCommand: ShowNodeContextCommand<GraphNodeViewModel>
	{
		#region [ Methods ]

		protected override void BuildContext( DiagramViewModel diagramViewModel, ViewModel nodeContextViewModel, GraphNodeViewModel contextViewModel,
			List<KeyValuePair<GraphNodeViewModel, Direction>> nodesToInsert, List<GraphEdgeViewModel> linksToInsert )
		{
			// The cast assumes the dialog model is a ShowNodeContextDialogModel; any other type
			// throws InvalidCastException.
			var dialog = ( ShowNodeContextDialogModel ) nodeContextViewModel;
			// Unselected entries are skipped. If nothing is selected, both lists stay unchanged.
			foreach ( var entry in dialog.Entries.Where( c => c.IsSelected ) )
			{
				Direction direction;
				// The node is built from the other element's view data name and id. The direction
				// out parameter is derived from the entry's DirectionName.
				var contextNode = this.BuildNodeByExtension( diagramViewModel, entry.OtherElementViewDataFullName, entry.OtherElementId, entry.DirectionName, out direction );

				// Each entry adds exactly one node and one link, so the i-th node corresponds to
				// the i-th link.
				nodesToInsert.Add( new KeyValuePair<GraphNodeViewModel, Direction>( contextNode, direction ) );

				// The edge joins the clicked requirement node to the newly built node, using the
				// entry's relationship kind, direction name and relationship id.
				var link = this.BuildEdgeByExtension( diagramViewModel, contextViewModel, contextNode, entry.RelationshipViewDataFullName, entry.DirectionName, entry.RelationshipId );

				linksToInsert.Add( link );
			}
		}

		protected override IEnumerable<ViewModel> GetAvailableBuilderInformation( DiagramViewModel diagramViewModel )
		{
			// The results are yielded lazily: every node builder's entry comes first, then every
			// edge builder's entry.
			var nodeContextBuilders = DiagramContextService.GetDiagramNodeContextBuilders( diagramViewModel );
			foreach ( var nodeContextBuilder in nodeContextBuilders )
			{
				var nodeContextElementInformationViewModel = new NodeContextElementInformationViewModel();
				// InitNew(null) runs before ViewDataFullName is set, so the view model is
				// initialized before it is filled.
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

		protected override ViewModel GetNodeSemanticElementInformation( GraphNodeViewModel contextViewModel )
		{
			var elementInformation = new NodeContextInformationViewModel();
			elementInformation.InitNew( null );
			// Only the semantic element id of the clicked node is passed on.
			elementInformation.SemanticElementId = contextViewModel.SemanticElementId;

			return elementInformation;
		}

		#endregion

		#region [ Properties ]

		/// <summary>
		/// Relationships are fetched with a requirement-specific operation on the block context
		/// service, while insertion uses the generic DiagramService's
		/// InsertIntermediaryNodesAndEdges.
		/// </summary>
		protected override string DiagramContextCommandsServiceId => "Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockDiagramContextCommandsService";
		protected override string GetContextRelationshipsOperationId => "GetBlockDiagramRequirementContextRelationships";
		protected override string DiagramServiceId => "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramService";
		protected override string InsertOperationId => "InsertIntermediaryNodesAndEdges";

		#endregion

	}
}
