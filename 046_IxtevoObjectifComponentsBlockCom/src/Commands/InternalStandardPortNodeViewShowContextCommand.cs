/*
 * Expands the context of a standard port node: each ticked dialog entry becomes a node to insert,
 * or that node's owner, plus an edge from the port to the element. Unlike the other context
 * commands, it looks up the node builder itself. For generalisation-set and port-like builders it
 * passes the other element's owner id, so the builder can also return an owner node. When an owner
 * is present, it goes into the insertion list. The insert operation named here runs on the block
 * diagram service.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Extensions;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    [CommandPosition(400)]
    public class InternalStandardPortNodeViewShowContextCommand : ShowNodeContextCommand<StandardPortNodeViewModel>
    {
        protected override void BuildContext(DiagramViewModel diagramViewModel, ViewModel nodeContextViewModel,
            StandardPortNodeViewModel contextViewModel,
            List<KeyValuePair<GraphNodeViewModel, Direction>> nodesToInsert, List<GraphEdgeViewModel> linksToInsert)
        {
            // Unticked entries are skipped, and a dialog view model of another type throws
            // InvalidCastException.
            foreach (var edge in ((ShowNodeContextDialogModel) nodeContextViewModel).Entries.Where(c => c.IsSelected))
            {
                var otherNode = BuildNodeByExtension(diagramViewModel, edge.OtherElementViewDataFullName,
                    edge.OtherElementId, edge.OtherElementOwnerId,
                    edge.DirectionName, out var direction, out var ownerNode);

                // When the builder returned an owner, the owner takes the element's place in
                // nodesToInsert, paired with the resolved direction.
                nodesToInsert.Add(new KeyValuePair<GraphNodeViewModel, Direction>(ownerNode ?? otherNode, direction));

                // The edge still targets otherNode, not the owner node queued above.
                var edgeToInsert = BuildEdgeByExtension(diagramViewModel, contextViewModel, otherNode,
                    edge.RelationshipViewDataFullName, edge.DirectionName, edge.RelationshipId);

                linksToInsert.Add(edgeToInsert);
            }
        }

        /// <summary>
        /// This picks the first node builder that accepts the other element's view data name. First
        /// throws InvalidOperationException when none does, which leaves entries handled earlier
        /// already added to both lists.
        /// </summary>
        private GraphNodeViewModel BuildNodeByExtension(DiagramViewModel diagramViewModel,
            string otherElementViewDataFullName, EntityId otherElementId, EntityId otherElementOwnerId,
            string directionName, out Direction direction, out GraphNodeViewModel ownerNode)
        {
            var builder = DiagramContextService.GetDiagramNodeContextBuilders(diagramViewModel)
                .First(c => c.CanBuildContextNode(otherElementViewDataFullName));

            var node = BuildNode(builder, diagramViewModel, otherElementId, otherElementOwnerId, directionName,
                out direction, out ownerNode);
            return node;
        }

        private GraphNodeViewModel BuildNode(IDiagramNodeContextBuilder contextBuilder, DiagramViewModel diagram,
            EntityId otherElementId, EntityId otherElementOwnerId, string directionName,
            out Direction direction, out GraphNodeViewModel ownerNode)
        {
            // ownerNode starts null, so the fallback branch, which has no owner overload, reports
            // no owner.
            GraphNodeViewModel otherNode = null;
            ownerNode = null;
            // The type tests run in order and the first match wins. If one listed builder type
            // derives from another, the subclass must be tested before its base, or reordering
            // will send it to the base overload.
            if (contextBuilder is GeneralisationSetNodeContextBuilder)
            {
                otherNode = ((GeneralisationSetNodeContextBuilder) contextBuilder).BuildNodeForContextEntityId(diagram,
                    otherElementId,
                    otherElementOwnerId, out ownerNode);
            }
            else if (contextBuilder is FlowPortNodeContextBuilder)
            {
                otherNode = ((FlowPortNodeContextBuilder) contextBuilder).BuildNodeForContextEntityId(diagram,
                    otherElementId,
                    otherElementOwnerId, out ownerNode);
            }
            else if (contextBuilder is FlowPortPartNodeContextBuilder)
            {
                otherNode = ((FlowPortPartNodeContextBuilder) contextBuilder).BuildNodeForContextEntityId(diagram,
                    otherElementId,
                    otherElementOwnerId, out ownerNode);
            }
            else if (contextBuilder is StandardPortNodeContextBuilder)
            {
                otherNode = ((StandardPortNodeContextBuilder) contextBuilder).BuildNodeForContextEntityId(
                    diagram, otherElementId,
                    otherElementOwnerId, out ownerNode);
            }
            else if (contextBuilder is StandardPortPartNodeContextBuilder)
            {
                otherNode = ((StandardPortPartNodeContextBuilder) contextBuilder).BuildNodeForContextEntityId(
                    diagram, otherElementId,
                    otherElementOwnerId, out ownerNode);
            }
            else if (contextBuilder is PortNodeContextBuilder)
            {
                otherNode =
                    ((PortNodeContextBuilder) contextBuilder).BuildNodeForContextEntityId(diagram, otherElementId,
                        otherElementOwnerId, out ownerNode);
            }
            else if (contextBuilder is PortPartNodeContextBuilder)
            {
                otherNode =
                    ((PortPartNodeContextBuilder) contextBuilder).BuildNodeForContextEntityId(diagram, otherElementId,
                        otherElementOwnerId, out ownerNode);
            }
            else
            {
                // Builders outside the listed types get only the element id, so the owner id is
                // ignored and ownerNode stays null.
                otherNode = contextBuilder.BuildNodeForContextEntityId(diagram, otherElementId);
            }

            // The chosen builder resolves the direction from the entry's direction name, whichever
            // branch built the node.
            direction = contextBuilder.GetNodePlacementDirection(diagram, directionName);
            return otherNode;
        }

        protected override IEnumerable<ViewModel> GetAvailableBuilderInformation(DiagramViewModel diagramViewModel)
        {
            // This deferred iterator yields node-builder entries first and relationship entries
            // second, and it calls the service only during enumeration.
            foreach (var nodeBuilder in DiagramContextService.GetDiagramNodeContextBuilders(diagramViewModel))
            {
                var vm = new NodeContextElementInformationViewModel();
                vm.InitNew(null);
                vm.ViewDataFullName = nodeBuilder.GetNodeContextViewDataFullName();
                yield return vm;
            }

            var builders = DiagramContextService.GetDiagramEdgeBuilders(diagramViewModel);
            foreach (var contextExtenderBase in builders)
            {
                var vm = new NodeContextRelationshipInformationViewModel();
                vm.InitNew(null);
                vm.ViewDataFullName = contextExtenderBase.GetRelationshipViewDataFullName();
                yield return vm;
            }
        }

        protected override ViewModel GetNodeSemanticElementInformation(StandardPortNodeViewModel contextViewModel)
        {
            // Only the port node's semantic element id is sent.
            var model = new NodeContextInformationViewModel();
            model.InitNew(null);
            model.SemanticElementId = contextViewModel.SemanticElementId;
            return model;
        }

        protected override string DiagramContextCommandsServiceId
            => "Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockDiagramContextCommandsService";

        protected override string GetContextRelationshipsOperationId => "GetContextRelationships";

        /// <summary>
        /// Inserts go to the block diagram service rather than the generic one, through an
        /// operation whose name also covers sub nodes, alongside the owner nodes BuildContext may
        /// queue.
        /// </summary>
        protected override string DiagramServiceId
            => "Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockDiagramService";

        protected override string InsertOperationId => "InsertIntermediaryNodesAndSubNodesAndEdges";
    }
}
