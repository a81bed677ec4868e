/*
 * Show-context command for port part nodes. BuildContext reads the selected entries of a
 * ShowNodeContextDialogModel and, for each one, builds the other element's node and the connecting
 * edge, queuing both in lists supplied by the caller. The node comes from the first node context
 * builder that accepts the entry's view-data name, dispatched by builder type so that owner-aware
 * builders can report an owner node. GetNodeSemanticElementInformation sends only this port part's
 * semantic element id, and the string properties name the block services and operations the base
 * uses.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Extensions;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaAccessScopes;
using System.Linq;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    /// <summary>
    /// Position 1100 and a Read access requirement; the port node show-context command uses 1400.
    /// </summary>
    [CommandPosition(1100)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class PortPartNodeViewShowContextCommand : ShowNodeContextCommand<PortPartNodeViewModel>
    {
        protected override void BuildContext(DiagramViewModel diagramViewModel, ViewModel nodeContextViewModel, PortPartNodeViewModel contextViewModel, List<KeyValuePair<GraphNodeViewModel, Direction>> nodesToInsert, List<GraphEdgeViewModel> linksToInsert)
        {
            // The cast throws InvalidCastException for any other view model type. Only entries
            // with IsSelected set are processed, so with none selected nothing is queued.
            foreach (var entry in ((ShowNodeContextDialogModel)nodeContextViewModel).Entries.Where(c => c.IsSelected))
            {
                Direction entryDirection;
                GraphNodeViewModel ownerNode;
                GraphNodeViewModel node = BuildNodeByExtension(diagramViewModel, entry.OtherElementViewDataFullName, entry.OtherElementId, entry.OtherElementOwnerId, entry.DirectionName, out entryDirection, out ownerNode);
                // The owner node, when present, is inserted in place of the built node. Example:
                // node N with owner O queues (O, direction), while the edge below still targets N.
                nodesToInsert.Add(new KeyValuePair<GraphNodeViewModel, Direction>(ownerNode ?? node, entryDirection));

                // Exactly one edge is appended per entry, in step with the node list, so index i
                // of both lists comes from the same entry.
                GraphEdgeViewModel edgeViewModel = BuildEdgeByExtension(diagramViewModel, contextViewModel, node, entry.RelationshipViewDataFullName, entry.DirectionName, entry.RelationshipId);
                linksToInsert.Add(edgeViewModel);
            }
        }

        /// <summary>
        /// Resolves the node builder for the entry's element type, then hands the work to
        /// BuildNode.
        /// </summary>
        private GraphNodeViewModel BuildNodeByExtension(DiagramViewModel diagramViewModel, string otherElementViewDataFullName, EntityId otherElementId, EntityId otherElementOwnerId, string directionName, out Direction direction, out GraphNodeViewModel ownerNode)
        {
            // First picks the earliest accepting builder in the order the service returns them,
            // and throws InvalidOperationException when none accepts the name, which aborts
            // BuildContext.
            IDiagramNodeContextBuilder contextBuilder = DiagramContextService.GetDiagramNodeContextBuilders(diagramViewModel).First(c => c.CanBuildContextNode(otherElementViewDataFullName));
            return BuildNode(contextBuilder, diagramViewModel, otherElementId, otherElementOwnerId, directionName, out direction, out ownerNode);
        }

        /// <summary>
        /// Calls the owner-aware overload for the listed builder types and the plain interface
        /// overload otherwise. ownerNode is reset first so that the fallback leaves it null.
        /// </summary>
        private GraphNodeViewModel BuildNode(IDiagramNodeContextBuilder contextBuilder, DiagramViewModel diagram, EntityId otherElementId, EntityId otherElementOwnerId, string directionName, out Direction direction, out GraphNodeViewModel ownerNode)
        {
            GraphNodeViewModel nodeViewModel = null;
            ownerNode = null;
            // The first matching type test wins. A builder that derives from several listed types
            // takes the earliest branch, so the order of these tests matters.
            if (contextBuilder is GeneralisationSetNodeContextBuilder)
            {
                nodeViewModel = ((GeneralisationSetNodeContextBuilder)contextBuilder).BuildNodeForContextEntityId(diagram, otherElementId, otherElementOwnerId, out ownerNode);
            }
            else if (contextBuilder is FlowPortNodeContextBuilder)
            {
                nodeViewModel = ((FlowPortNodeContextBuilder)contextBuilder).BuildNodeForContextEntityId(diagram, otherElementId, otherElementOwnerId, out ownerNode);
            }
            else if (contextBuilder is FlowPortPartNodeContextBuilder)
            {
                nodeViewModel = ((FlowPortPartNodeContextBuilder)contextBuilder).BuildNodeForContextEntityId(diagram, otherElementId, otherElementOwnerId, out ownerNode);
            }
            else if (contextBuilder is StandardPortNodeContextBuilder)
            {
                nodeViewModel = ((StandardPortNodeContextBuilder)contextBuilder).BuildNodeForContextEntityId(diagram, otherElementId, otherElementOwnerId, out ownerNode);
            }
            else if (contextBuilder is StandardPortPartNodeContextBuilder)
            {
                nodeViewModel = ((StandardPortPartNodeContextBuilder)contextBuilder).BuildNodeForContextEntityId(diagram, otherElementId, otherElementOwnerId, out ownerNode);
            }
            else if (contextBuilder is PortNodeContextBuilder)
            {
                nodeViewModel = ((PortNodeContextBuilder)contextBuilder).BuildNodeForContextEntityId(diagram, otherElementId, otherElementOwnerId, out ownerNode);
            }
            else if (contextBuilder is PortPartNodeContextBuilder)
            {
                nodeViewModel = ((PortPartNodeContextBuilder)contextBuilder).BuildNodeForContextEntityId(diagram, otherElementId, otherElementOwnerId, out ownerNode);
            }
            else
            {
                // Builders outside the listed types receive no owner id and report no owner node.
                nodeViewModel = contextBuilder.BuildNodeForContextEntityId(diagram, otherElementId);
            }
            // Every branch resolves the direction through the chosen builder, from the entry's
            // direction name.
            direction = contextBuilder.GetNodePlacementDirection(diagram, directionName);
            return nodeViewModel;
        }

        /// <summary>
        /// Deferred iterator: the service is queried only when the result is enumerated, and again
        /// on each enumeration. It yields node builder descriptors first, then relationship builder
        /// descriptors.
        /// </summary>
        protected override IEnumerable<ViewModel> GetAvailableBuilderInformation(DiagramViewModel diagramViewModel)
        {
            var nodeBuilders = DiagramContextService.GetDiagramNodeContextBuilders(diagramViewModel);
            foreach (IDiagramNodeContextBuilder nodeBuilder in nodeBuilders)
            {
                var nodeContextElement = new NodeContextElementInformationViewModel();
                nodeContextElement.InitNew();
                nodeContextElement.ViewDataFullName = nodeBuilder.GetNodeContextViewDataFullName();
                yield return nodeContextElement;
            }

            var relationshipBuilders = DiagramContextService.GetDiagramEdgeBuilders(diagramViewModel);
            foreach (IDiagramEdgeContextBuilder relationshipBuilder in relationshipBuilders)
            {
                var relationshipContextViewModel = new NodeContextRelationshipInformationViewModel();
                relationshipContextViewModel.InitNew();
                relationshipContextViewModel.ViewDataFullName = relationshipBuilder.GetRelationshipViewDataFullName();
                yield return relationshipContextViewModel;
            }
        }

        /// <summary>
        /// Unlike the port node command, this sends only the semantic element id, with no diagram
        /// id.
        /// </summary>
        protected override ViewModel GetNodeSemanticElementInformation(PortPartNodeViewModel contextViewModel)
        {
            var nodeInformationViewModel = new NodeContextInformationViewModel();
            nodeInformationViewModel.InitNew();
            var semanticElementId = contextViewModel.SemanticElementId;
            nodeInformationViewModel.SemanticElementId = semanticElementId;
            return nodeInformationViewModel;
        }

        /// <summary>
        /// Same context-commands service identifier as the port node show-context command.
        /// </summary>
        protected override string DiagramContextCommandsServiceId
        {
            get
            {
                return "Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockDiagramContextCommandsService";
            }
        }

        /// <summary>
        /// Operation name that goes with the context-commands service above.
        /// </summary>
        protected override string GetContextRelationshipsOperationId
        {
            get
            {
                return "GetContextRelationships";
            }
        }

        /// <summary>
        /// Block diagram service identifier, which differs from the general diagram service used by
        /// the show-links command.
        /// </summary>
        protected override string DiagramServiceId
        {
            get
            {
                return "Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockDiagramService";
            }
        }

        /// <summary>
        /// Insert operation that also names sub-nodes, unlike "InsertIntermediaryNodesAndEdges" in
        /// the show-links command.
        /// </summary>
        protected override string InsertOperationId
        {
            get
            {
                return "InsertIntermediaryNodesAndSubNodesAndEdges";
            }
        }
    }
}
