/*
 * Show-context command for port nodes. BuildContext casts the view model it receives to
 * ShowNodeContextDialogModel. Each selected entry names another element and a relationship, and
 * BuildContext turns it into one queued node plus one queued edge in the caller's lists. The node
 * comes from the first node context builder that accepts the entry's view-data name.
 * GetAvailableBuilderInformation describes every registered node and edge builder,
 * GetNodeSemanticElementInformation describes this port, and the four string properties give the
 * base class its service and operation identifiers.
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
    /// Position 1400 and a Read access requirement are declared here; the other port commands in
    /// this folder use positions 1000, 1100 and 1200.
    /// </summary>
    [CommandPosition(1400)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class PortNodeViewShowContextCommand : ShowNodeContextCommand<PortNodeViewModel>
    {
        protected override void BuildContext(DiagramViewModel diagramViewModel, ViewModel nodeContextViewModel, PortNodeViewModel contextViewModel, List<KeyValuePair<GraphNodeViewModel, Direction>> nodesToInsert, List<GraphEdgeViewModel> linksToInsert)
        {
            // The cast throws InvalidCastException if the view model is not a
            // ShowNodeContextDialogModel. Unselected entries are skipped, so with nothing selected
            // both lists are left as they were.
            foreach (var entry in ((ShowNodeContextDialogModel)nodeContextViewModel).Entries.Where(c => c.IsSelected))
            {
                Direction entryDirection;
                GraphNodeViewModel ownerNode;
                GraphNodeViewModel node = BuildNodeByExtension(diagramViewModel, entry.OtherElementViewDataFullName, entry.OtherElementId, entry.OtherElementOwnerId, entry.DirectionName, out entryDirection, out ownerNode);
                // When the builder reports an owner node, the owner is queued instead of the node,
                // paired with the placement direction. Example: if BuildNode returns node N with
                // owner O, the pair (O, direction) is queued, while the edge below is still built
                // against N.
                nodesToInsert.Add(new KeyValuePair<GraphNodeViewModel, Direction>(ownerNode ?? node, entryDirection));

                // BuildEdgeByExtension is inherited. Each loop pass adds exactly one pair and one
                // edge, so the two lists stay the same length and their indexes line up entry by
                // entry.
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
            // First returns the earliest builder whose CanBuildContextNode accepts the name, so
            // the order in which the service returns builders decides which one wins. If none
            // accepts it, First throws InvalidOperationException and the whole BuildContext call
            // fails.
            IDiagramNodeContextBuilder contextBuilder = DiagramContextService.GetDiagramNodeContextBuilders(diagramViewModel).First(c => c.CanBuildContextNode(otherElementViewDataFullName));
            return BuildNode(contextBuilder, diagramViewModel, otherElementId, otherElementOwnerId, directionName, out direction, out ownerNode);
        }

        /// <summary>
        /// Dispatches on the builder's runtime type, so that the listed builder types are called
        /// through their overload that also returns an owner node. ownerNode is set to null first,
        /// so it stays null whenever the fallback branch runs.
        /// </summary>
        private GraphNodeViewModel BuildNode(IDiagramNodeContextBuilder contextBuilder, DiagramViewModel diagram, EntityId otherElementId, EntityId otherElementOwnerId, string directionName, out Direction direction, out GraphNodeViewModel ownerNode)
        {
            GraphNodeViewModel nodeViewModel = null;
            ownerNode = null;
            // The tests run top to bottom and the first match wins. A builder that is an instance
            // of several listed types through inheritance takes the earliest branch, so reordering
            // these tests can change which call runs.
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
                // Any other builder goes through the interface overload without an owner id.
                // ownerNode stays null, so BuildContext queues the node itself.
                nodeViewModel = contextBuilder.BuildNodeForContextEntityId(diagram, otherElementId);
            }
            // For every branch, the chosen builder resolves the direction from the entry's
            // direction name after the node is built.
            direction = contextBuilder.GetNodePlacementDirection(diagram, directionName);
            return nodeViewModel;
        }

        /// <summary>
        /// Iterator method: DiagramContextService is not queried until the caller enumerates, and
        /// it is queried again on each enumeration. All node builder descriptors are yielded before
        /// any relationship builder descriptor.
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
        /// Uses the custom information type, which carries an internal block diagram id alongside
        /// the semantic element id.
        /// </summary>
        protected override ViewModel GetNodeSemanticElementInformation(PortNodeViewModel contextViewModel)
        {
            var nodeInformationViewModel = new CustomNodeContextInformationViewModel();
            nodeInformationViewModel.InitNew();
            var semanticElementId = contextViewModel.SemanticElementId;
            EntityId diagramId = null;
            // The diagram id is filled only when the parent diagram is an
            // InternalBlockDiagramWindowModel. For any other parent, including null,
            // InternalBlockDiagramId stays null.
            if (contextViewModel.ParentDiagram is InternalBlockDiagramWindowModel)
            {
                diagramId = ((InternalBlockDiagramWindowModel)contextViewModel.ParentDiagram).EntityId;
            }
            nodeInformationViewModel.SemanticElementId = semanticElementId;
            nodeInformationViewModel.InternalBlockDiagramId = diagramId;
            return nodeInformationViewModel;
        }

        /// <summary>
        /// Fixed identifier of the block diagram context-commands service, returned to the base
        /// class. The port-part commands in this folder return the same value.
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
        /// Block diagram service identifier. The port-part show-links command returns the general
        /// diagram service instead.
        /// </summary>
        protected override string DiagramServiceId
        {
            get
            {
                return "Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockDiagramService";
            }
        }

        /// <summary>
        /// Insert operation whose name also covers sub-nodes, unlike the
        /// "InsertIntermediaryNodesAndEdges" used by the show-links command.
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
