/*
 * Supplies the block-node variant of the show-context command, turning the entries selected in the
 * context dialog into diagram nodes and edges to insert around a block node. BuildContext walks
 * the selected entries and resolves a node context builder for each through BuildNodeByExtension.
 * BuildNode then dispatches on the builder's concrete type so that owned elements can also report
 * an owner node. When an owner is returned it is queued instead of the element, while the edge
 * still targets the element itself. The remaining members supply descriptive view models and the
 * service and operation names the base command works with.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Extensions;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    [CommandPosition(400)]
    public class BlockNodeViewShowContextCommand : ShowNodeContextCommand<BlockNodeViewModel>
    {
        /// <summary>
        /// Each selected entry appends exactly one node pair and one edge, in entry order. With no
        /// entry selected, both lists are left as they were.
        /// </summary>
        protected override void BuildContext(DiagramViewModel diagramViewModel, ViewModel nodeContextViewModel, BlockNodeViewModel contextViewModel,
            List<KeyValuePair<GraphNodeViewModel, Direction>> nodesToInsert, List<GraphEdgeViewModel> linksToInsert)
        {
            // The hard cast throws InvalidCastException if the dialog model is any other type.
            foreach (var n in ((ShowNodeContextDialogModel) nodeContextViewModel).Entries.Where(c => c.IsSelected))
            {
                Direction relationshipDirection;
                GraphNodeViewModel ownerNode;
                var node = BuildNodeByExtension(diagramViewModel, n.OtherElementViewDataFullName, n.OtherElementId, n.OtherElementOwnerId, n.DirectionName, out relationshipDirection,
                    out ownerNode);

                //if node is owned, then use the owner node instead.
                nodesToInsert.Add(new KeyValuePair<GraphNodeViewModel, Direction>(ownerNode ?? node, relationshipDirection));

                // The edge ends on the element node, not on the owner queued above, so an owned
                // element keeps its own link endpoint while its owner is what gets placed.
                var link = BuildEdgeByExtension(diagramViewModel, contextViewModel, node, n.RelationshipViewDataFullName, n.DirectionName,
                n.RelationshipId);
                linksToInsert.Add(link);
            }


        }
        /// <summary>
        /// Takes the first builder, in service order, whose CanBuildContextNode accepts the
        /// view-data name. If none matches, First throws InvalidOperationException and the
        /// remaining entries are not processed.
        /// </summary>
        private GraphNodeViewModel BuildNodeByExtension(DiagramViewModel diagramViewModel, string otherElementViewDataFullName, 
            Ixtevo.RiaFramework.RiaViewData.EntityId otherElementId, Ixtevo.RiaFramework.RiaViewData.EntityId otherElementOwnerId, string directionName, out Direction direction,
            out GraphNodeViewModel ownerNode)
        {
            var contextBuilder =
                DiagramContextService.GetDiagramNodeContextBuilders(diagramViewModel).First(
                    c => c.CanBuildContextNode(otherElementViewDataFullName));
            return BuildNode(contextBuilder, diagramViewModel, otherElementId, otherElementOwnerId, directionName, out direction, out ownerNode);
        }


        /// <summary>
        /// Builders that handle ownership receive both ids and may set ownerNode. Any other builder
        /// receives only the element id, which leaves ownerNode null so the caller inserts the node
        /// itself.
        /// </summary>
        private GraphNodeViewModel BuildNode(IDiagramNodeContextBuilder contextBuilder, DiagramViewModel diagram, Ixtevo.RiaFramework.RiaViewData.EntityId otherElementId,
            Ixtevo.RiaFramework.RiaViewData.EntityId otherElementOwnerId, string directionName, out Direction direction, out GraphNodeViewModel ownerNode)
        {
            GraphNodeViewModel node = null;
            ownerNode = null;

            // The first matching type check wins, so a builder that is several of these types
            // takes the earliest branch, and reordering the checks changes which overload runs.
            if (contextBuilder is GeneralisationSetNodeContextBuilder)
            {
                node = ((GeneralisationSetNodeContextBuilder)contextBuilder).BuildNodeForContextEntityId(diagram, otherElementId, otherElementOwnerId,
                    out ownerNode);
            }
            else if (contextBuilder is FlowPortNodeContextBuilder)
            {
                node = ((FlowPortNodeContextBuilder)contextBuilder).BuildNodeForContextEntityId(diagram, otherElementId, otherElementOwnerId,
                    out ownerNode);
            }
            else if (contextBuilder is FlowPortPartNodeContextBuilder)
            {
                node = ((FlowPortPartNodeContextBuilder)contextBuilder).BuildNodeForContextEntityId(diagram, otherElementId, otherElementOwnerId,
                    out ownerNode);
            }
            else if (contextBuilder is StandardPortNodeContextBuilder)
            {
                node = ((StandardPortNodeContextBuilder)contextBuilder).BuildNodeForContextEntityId(diagram, otherElementId, otherElementOwnerId,
                    out ownerNode);
            }
            else if (contextBuilder is StandardPortPartNodeContextBuilder)
            {
                node = ((StandardPortPartNodeContextBuilder)contextBuilder).BuildNodeForContextEntityId(diagram, otherElementId, otherElementOwnerId,
                    out ownerNode);
            }
            else if (contextBuilder is PortNodeContextBuilder)
            {
                node = ((PortNodeContextBuilder)contextBuilder).BuildNodeForContextEntityId(diagram, otherElementId, otherElementOwnerId,
                    out ownerNode);
            }
            else if (contextBuilder is PortPartNodeContextBuilder)
            {
                node = ((PortPartNodeContextBuilder)contextBuilder).BuildNodeForContextEntityId(diagram, otherElementId, otherElementOwnerId,
                    out ownerNode);
            }
            else
            {
                node = contextBuilder.BuildNodeForContextEntityId(diagram, otherElementId);
            }

            // The same builder translates the entry's direction name into a placement direction,
            // whichever branch ran.
            direction = contextBuilder.GetNodePlacementDirection(diagram, directionName);

            return node;
        }


        /// <summary>
        /// This is a lazy iterator, so the service is queried only when the result is enumerated.
        /// Every node-builder entry comes before any relationship entry: for example, two node
        /// builders and one edge builder yield element, element, relationship.
        /// </summary>
        protected override IEnumerable<ViewModel> GetAvailableBuilderInformation(DiagramViewModel diagramViewModel)
        {
            var contextBuilders = DiagramContextService.GetDiagramNodeContextBuilders(diagramViewModel);
            foreach (var contextBuilder in contextBuilders)
            {
                var viewModel = new NodeContextElementInformationViewModel();
                viewModel.InitNew(null);
                viewModel.ViewDataFullName = contextBuilder.GetNodeContextViewDataFullName();
                yield return viewModel;
            }

            var edgeBuilders = DiagramContextService.GetDiagramEdgeBuilders(diagramViewModel);
            foreach (var edgeBuilder in edgeBuilders)
            {
                var viewModel = new NodeContextRelationshipInformationViewModel();
                viewModel.InitNew(null);
                viewModel.ViewDataFullName = edgeBuilder.GetRelationshipViewDataFullName();
                yield return viewModel;
            }

        }

        /// <summary>
        /// Wraps just the node's semantic element id in a fresh view model, setting it after
        /// InitNew(null).
        /// </summary>
        protected override ViewModel GetNodeSemanticElementInformation(BlockNodeViewModel contextViewModel)
        {
            var semanticElementInformationViewModel = new NodeContextInformationViewModel();
            semanticElementInformationViewModel.InitNew(null);
            semanticElementInformationViewModel.SemanticElementId = contextViewModel.SemanticElementId;
            return semanticElementInformationViewModel;
        }

        /// <summary>
        /// Points at the block-specific context commands service, unlike the value-type command.
        /// </summary>
        protected override string DiagramContextCommandsServiceId
        {
            get { return "Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockDiagramContextCommandsService";}
        }

        protected override string GetContextRelationshipsOperationId
        {
            get { return "GetContextRelationships"; }
        }

        protected override string DiagramServiceId
        {
            get { return "Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockDiagramService"; }
        }

        protected override string InsertOperationId
        {
            get { return "InsertIntermediaryNodesAndSubNodesAndEdges"; }
        }


    }
}
