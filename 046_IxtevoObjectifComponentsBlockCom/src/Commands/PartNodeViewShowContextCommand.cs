/*
 * Adds elements related to a part node to a block diagram and can place an owner node instead of
 * the element itself. BuildContext handles each entry the user selected in the dialog. It picks
 * the first node context builder that accepts the other element's view data name. For the port and
 * generalisation-set builder types, it also passes the owner id and may get back an owner node.
 * The owner, when present, is queued for insertion in place of the element node, while the edge
 * still ends at the element node. Insertion goes through the block diagram service's operation for
 * nodes, sub-nodes and edges.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Extensions;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
	#region [ CommandPosition: 400 ]

	/// <summary>
	/// The Show Context command for part nodes.
	/// </summary>
	[CommandPosition(400)]
	public class PartNodeViewShowContextCommand : ShowNodeContextCommand<PartNodeViewModel>
	{
		#region [ Methods ]

		protected override void BuildContext(DiagramViewModel diagramViewModel, ViewModel nodeContextViewModel, PartNodeViewModel contextViewModel,
			List<KeyValuePair<GraphNodeViewModel, Direction>> nodesToInsert, List<GraphEdgeViewModel> linksToInsert)
		{
			// The cast requires a ShowNodeContextDialogModel; any other dialog model type throws
			// InvalidCastException.
			var dialog = ( ShowNodeContextDialogModel ) nodeContextViewModel;
			// Only selected entries are processed. If none are selected, nothing is added.
			foreach ( var entry in dialog.Entries.Where( c => c.IsSelected ) )
			{
				Direction direction;
				GraphNodeViewModel ownerNode;
				// The owner id is passed along so that owner-aware builders can also build the
				// element's owner node.
				var contextNode = this.BuildNodeByExtension( diagramViewModel, entry.OtherElementViewDataFullName, entry.OtherElementId, entry.OtherElementOwnerId, entry.DirectionName, out direction, out ownerNode );

				// If an owner node came back, it replaces the element node in nodesToInsert, using
				// the direction from the element's builder. Otherwise the element node is queued.
				// Either way, exactly one node is added per entry.
				nodesToInsert.Add( new KeyValuePair<GraphNodeViewModel, Direction>( ownerNode ?? contextNode, direction ) );

				// The edge always targets contextNode, even when its owner node was queued
				// instead.
				var link = this.BuildEdgeByExtension( diagramViewModel, contextViewModel, contextNode, entry.RelationshipViewDataFullName, entry.DirectionName, entry.RelationshipId );

				linksToInsert.Add( link );
			}
		}

		private GraphNodeViewModel BuildNodeByExtension( DiagramViewModel diagramViewModel, string otherElementViewDataFullName, Ixtevo.RiaFramework.RiaViewData.EntityId otherElementId, Ixtevo.RiaFramework.RiaViewData.EntityId otherElementOwnerId, string directionName, out Direction direction, out GraphNodeViewModel ownerNode )
		{
			// First throws InvalidOperationException if no builder accepts the view data name. If
			// several builders accept it, the first one in the service's order wins.
			var contextBuilder = DiagramContextService.GetDiagramNodeContextBuilders( diagramViewModel ).First( c => c.CanBuildContextNode( otherElementViewDataFullName ) );
			return this.BuildNode( contextBuilder, diagramViewModel, otherElementId, otherElementOwnerId, directionName, out direction, out ownerNode );
		}

		private GraphNodeViewModel BuildNode( IDiagramNodeContextBuilder contextBuilder, DiagramViewModel diagram, Ixtevo.RiaFramework.RiaViewData.EntityId otherElementId, Ixtevo.RiaFramework.RiaViewData.EntityId otherElementOwnerId, string directionName, out Direction direction, out GraphNodeViewModel ownerNode )
		{
			GraphNodeViewModel graphNodeViewModel = null;
			// ownerNode starts as null, so the generic branch reports no owner and the element
			// node is inserted directly.
			ownerNode = null;
			// The type tests run in order and the first match wins. A builder that is an instance
			// of several listed types therefore takes the earliest branch.
			if ( contextBuilder is GeneralisationSetNodeContextBuilder )
			{
				graphNodeViewModel = ( ( GeneralisationSetNodeContextBuilder ) contextBuilder ).BuildNodeForContextEntityId( diagram, otherElementId, otherElementOwnerId, out ownerNode );
			}
			else if ( contextBuilder is FlowPortNodeContextBuilder )
			{
				graphNodeViewModel = ( ( FlowPortNodeContextBuilder ) contextBuilder ).BuildNodeForContextEntityId( diagram, otherElementId, otherElementOwnerId, out ownerNode );
			}
			else if ( contextBuilder is FlowPortPartNodeContextBuilder )
			{
				graphNodeViewModel = ( ( FlowPortPartNodeContextBuilder ) contextBuilder ).BuildNodeForContextEntityId( diagram, otherElementId, otherElementOwnerId, out ownerNode );
			}
			else if ( contextBuilder is StandardPortNodeContextBuilder )
			{
				graphNodeViewModel = ( ( StandardPortNodeContextBuilder ) contextBuilder ).BuildNodeForContextEntityId( diagram, otherElementId, otherElementOwnerId, out ownerNode );
			}
			else if ( contextBuilder is StandardPortPartNodeContextBuilder )
			{
				graphNodeViewModel = ( ( StandardPortPartNodeContextBuilder ) contextBuilder ).BuildNodeForContextEntityId( diagram, otherElementId, otherElementOwnerId, out ownerNode );
			}
			else if ( contextBuilder is PortNodeContextBuilder )
			{
				graphNodeViewModel = ( ( PortNodeContextBuilder ) contextBuilder ).BuildNodeForContextEntityId( diagram, otherElementId, otherElementOwnerId, out ownerNode );
			}
			else if ( contextBuilder is PortPartNodeContextBuilder )
			{
				graphNodeViewModel = ( ( PortPartNodeContextBuilder ) contextBuilder ).BuildNodeForContextEntityId( diagram, otherElementId, otherElementOwnerId, out ownerNode );
			}
			else
			{
				// Any other builder is called without the owner id and never returns an owner
				// node.
				graphNodeViewModel = contextBuilder.BuildNodeForContextEntityId( diagram, otherElementId );
			}
			// Direction is computed by the chosen builder after the node is built, whichever
			// branch ran.
			direction = contextBuilder.GetNodePlacementDirection( diagram, directionName );
			return graphNodeViewModel;
		}

		protected override IEnumerable<ViewModel> GetAvailableBuilderInformation( DiagramViewModel diagramViewModel )
		{
			// Entries are yielded lazily, node builders first and then edge builders. Each entry
			// is initialized with InitNew(null) before its ViewDataFullName is set.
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

		/// <summary>
		/// Only the part node's semantic element id is passed to the context query.
		/// </summary>
		protected override ViewModel GetNodeSemanticElementInformation( PartNodeViewModel contextViewModel )
		{
			var elementInformation = new NodeContextInformationViewModel();
			elementInformation.InitNew( null );
			elementInformation.SemanticElementId = contextViewModel.SemanticElementId;

			return elementInformation;
		}

		#endregion

		#region [ Properties ]

		/// <summary>
		/// Both relationship lookup and insertion use block-specific services. The insert operation
		/// also handles sub-nodes, which matches queuing an owner node in place of its element.
		/// </summary>
		protected override string DiagramContextCommandsServiceId => "Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockDiagramContextCommandsService";
		protected override string GetContextRelationshipsOperationId => "GetContextRelationships";
		protected override string DiagramServiceId => "Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockDiagramService";
		protected override string InsertOperationId => "InsertIntermediaryNodesAndSubNodesAndEdges";

		#endregion

	}
	#endregion
}
