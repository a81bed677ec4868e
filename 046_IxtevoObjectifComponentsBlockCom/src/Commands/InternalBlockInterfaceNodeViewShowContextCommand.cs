/*
 * Expands a block-interface node on a diagram by adding the elements and relationships selected in
 * the show-context dialog. The base command calls the overridden hooks.
 * GetAvailableBuilderInformation describes the node and edge builders the diagram offers.
 * GetNodeSemanticElementInformation identifies the clicked node. BuildContext turns each selected
 * dialog entry into one node and one edge. To build a node, a builder is found by the entry's view
 * data name, and the code then branches on the builder's concrete type so that some builders can
 * also return an owner node.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BlockComponent.BlockServices;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Extensions;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Commands;


namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    /// <summary>
    /// The class is typed on BlockInterfaceNodeViewModel, so BuildContext and
    /// GetNodeSemanticElementInformation receive the clicked node as that type.
    /// </summary>
    [CommandPosition(400)]
    public class InternalBlockInterfaceNodeViewShowContextCommand : ShowNodeContextCommand <
    BlockInterfaceNodeViewModel>
    {

        #region Override Methods
        /// <summary>
        /// Fills both lists in step: each selected entry adds one node/direction pair and one edge,
        /// so three selected entries add three pairs and three edges. Nothing here checks for
        /// duplicates.
        /// </summary>
        protected override void BuildContext(DiagramViewModel diagramViewModel, ViewModel nodeContextViewModel,
        BlockInterfaceNodeViewModel contextViewModel,
        List<KeyValuePair<GraphNodeViewModel, Direction>> nodesToInsert,
        List<GraphEdgeViewModel> linksToInsert)
        {
            // The direct cast throws InvalidCastException for any other dialog model. Unselected
            // entries are skipped, so an empty selection leaves both lists unchanged.
            foreach (var entry in ((ShowNodeContextDialogModel) nodeContextViewModel).Entries.Where(c => c.IsSelected))
            {
                Direction direction;
                GraphNodeViewModel ownerNode;
                var otherElement = BuildNodeByExtension(diagramViewModel, entry.OtherElementViewDataFullName,
                    entry.OtherElementId, entry.OtherElementOwnerId, entry.DirectionName, out direction, out ownerNode);

                // If the builder reported an owner node, the owner is queued in place of the
                // element, with the entry's direction. Otherwise ownerNode is null and the element
                // itself is queued.
                nodesToInsert.Add(new KeyValuePair<GraphNodeViewModel, Direction>(ownerNode ?? otherElement, direction));

                // The edge is built against otherElement, not the owner, so the relationship still
                // ends on the element even when only its owner was queued.
                var nonSharedEdge = BuildEdgeByExtension(diagramViewModel, contextViewModel, otherElement,
                    entry.RelationshipViewDataFullName, entry.DirectionName, entry.RelationshipId);
                
                linksToInsert.Add(nonSharedEdge);
            }

        }

        #endregion

        #region Template method overrides

        /// <summary>
        /// This is an iterator, so the service is only queried when the result is enumerated. Each
        /// enumeration queries again and creates new view models. Node descriptors are yielded
        /// before relationship descriptors.
        /// </summary>
        protected override IEnumerable<ViewModel> GetAvailableBuilderInformation(DiagramViewModel diagramViewModel)
        {
            var contextBuilders =
            DiagramContextService.GetDiagramNodeContextBuilders(diagramViewModel);

            foreach (var entry in contextBuilders)
            {
                var entryViewModel = new NodeContextElementInformationViewModel();
                entryViewModel.InitNew();
                entryViewModel.ViewDataFullName = entry.GetNodeContextViewDataFullName();

                yield return entryViewModel;
            }

            // Edge builders are fetched only after all node descriptors have been consumed, so a
            // caller that stops early never fetches them.
            var contextEdgeBuilders =
                DiagramContextService.GetDiagramEdgeBuilders(diagramViewModel);

            foreach (var builderEntry in contextEdgeBuilders)
            {
                var entryViewModel = new NodeContextRelationshipInformationViewModel();
                entryViewModel.InitNew();
                entryViewModel.ViewDataFullName = builderEntry.GetRelationshipViewDataFullName();

                yield return entryViewModel;
            }

        }

        /// <summary>
        /// When the node's parent diagram is an internal block diagram window, the window's owner
        /// entity id is also recorded as the context block id. In any other diagram that property
        /// keeps its default value.
        /// </summary>
        protected override ViewModel GetNodeSemanticElementInformation(BlockInterfaceNodeViewModel contextViewModel)
        {
            var nodeViewModelInformation = new CustomNodeContextInformationViewModel();
            nodeViewModelInformation.InitNew();
            nodeViewModelInformation.SemanticElementId = contextViewModel.SemanticElementId;
            if (contextViewModel.ParentDiagram is InternalBlockDiagramWindowModel internalBlockDiagramWindowModel)
                nodeViewModelInformation.InternalBlockDiagramContextBlockId = internalBlockDiagramWindowModel.OwnerEntityId;
            return nodeViewModelInformation;
        }
        #endregion

        #region Build new Node and Link

        /// <summary>
        ///     Build a new Node based on Node and Link Builders
        /// </summary>
        /// <param name="otherElementViewDataFullName"></param>
        /// <param name="otherElementId"></param>
        /// <param name="otherElementOwnerId"></param>
        /// <param name="directionName"></param>
        /// <param name="diagramViewModel"></param>
        /// <param name="direction"></param>
        /// <param name="ownerNode"></param>
        private GraphNodeViewModel BuildNodeByExtension(DiagramViewModel diagramViewModel,
            string otherElementViewDataFullName,
            EntityId otherElementId, EntityId otherElementOwnerId, string directionName,
            out Direction direction, out GraphNodeViewModel ownerNode)
        {
            // First throws InvalidOperationException when no builder accepts the name. When
            // several builders accept it, the earliest one in the service's order is used.
            var contextBuilder =
                DiagramContextService.GetDiagramNodeContextBuilders(diagramViewModel)
                    .First(c => c.CanBuildContextNode(otherElementViewDataFullName));

            return BuildNode(contextBuilder, diagramViewModel, otherElementId, otherElementOwnerId, directionName,
                out direction, out ownerNode);
        }

        private GraphNodeViewModel BuildNode(IDiagramNodeContextBuilder contextBuilder, DiagramViewModel diagram,
            EntityId otherElementId,
            EntityId otherElementOwnerId, string directionName, out Direction direction, out GraphNodeViewModel ownerNode)
        {
            GraphNodeViewModel node = null;
            ownerNode = null;

            // Type patterns are tested from top to bottom and the first match wins, so a builder
            // derived from a listed type must appear above that type's case. The five listed
            // builders receive the owner id and may set ownerNode.
            switch (contextBuilder)
            {
                case GeneralisationSetNodeContextBuilder gscb:
                    node = gscb.BuildNodeForContextEntityId(diagram, otherElementId, otherElementOwnerId, out ownerNode);
                    break;
                case FlowPortNodeContextBuilder fpncb:
                    node = fpncb.BuildNodeForContextEntityId(diagram, otherElementId, otherElementOwnerId,
                        out ownerNode);
                    break;
                case FlowPortPartNodeContextBuilder fppncb:
                    node = fppncb.BuildNodeForContextEntityId(diagram, otherElementId, otherElementOwnerId,
                        out ownerNode);
                    break;
                case StandardPortNodeContextBuilder spncb:
                    node = spncb.BuildNodeForContextEntityId(diagram, otherElementId, otherElementOwnerId,
                        out ownerNode);
                    break;
                case StandardPortPartNodeContextBuilder sppncb:
                    node = sppncb.BuildNodeForContextEntityId(diagram, otherElementId, otherElementOwnerId,
                        out ownerNode);
                    break;
                // Any other builder gets only the element id, and ownerNode stays null.
                default:
                    node = contextBuilder.BuildNodeForContextEntityId(diagram, otherElementId);
                    break;
            }

            // The direction comes from the same builder, resolved from the entry's direction name.
            direction = contextBuilder.GetNodePlacementDirection(diagram, directionName);
            return node;
        }


        /// <summary>
        /// This command and the standard port part command name the block component's context
        /// commands service here.
        /// </summary>
        protected override string DiagramContextCommandsServiceId => "Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockDiagramContextCommandsService";
        protected override string GetContextRelationshipsOperationId => "GetContextRelationships";
        protected override string DiagramServiceId => "Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockDiagramService";
        protected override string InsertOperationId => "InsertIntermediaryNodesAndSubNodesAndEdges";
        #endregion
    }
}
