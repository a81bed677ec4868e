/*
 * Adds to a diagram the context of a standard port node, meaning the related elements and
 * relationships the user selected in the show-context dialog. The base command calls three
 * overridden hooks. One lists descriptors for every node and edge builder available on the
 * diagram. One identifies the port by its semantic element id. The third converts each selected
 * entry into a node with a placement direction, plus an edge back to the port. Each node is built
 * by the first builder that accepts the entry's view data name.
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
    /// The class is typed on StandardPortNodeViewModel, so the hooks receive the clicked port as
    /// that type.
    /// </summary>
    [CommandPosition(400)]
    public class StandardPortNodeViewShowContextCommand : ShowNodeContextCommand<StandardPortNodeViewModel>
    {
        #region Override Methods

        /// <summary>
        /// Each selected entry adds exactly one node/direction pair and one edge, so the two lists
        /// grow by the same count. For example, two selected entries add two pairs and two edges.
        /// </summary>
        protected override void BuildContext(DiagramViewModel diagramViewModel, ViewModel nodeContextViewModel,
            StandardPortNodeViewModel contextViewModel,
            List<KeyValuePair<GraphNodeViewModel, Direction>> nodesToInsert,
            List<GraphEdgeViewModel> linksToInsert)
        {
            // The cast fails with InvalidCastException if the dialog model is another type.
            // Entries that are not selected are ignored.
            foreach (var entry in ((ShowNodeContextDialogModel) nodeContextViewModel).Entries.Where(c => c.IsSelected))
            {
                Direction direction;
                GraphNodeViewModel ownerNode;
                var otherElement = BuildNodeByExtension(diagramViewModel, entry.OtherElementViewDataFullName,
                    entry.OtherElementId, entry.OtherElementOwnerId, entry.DirectionName, out direction, out ownerNode);

                // If an owner node came back, that owner is queued instead of the element, with
                // the same direction. Otherwise the element itself is queued.
                nodesToInsert.Add(new KeyValuePair<GraphNodeViewModel, Direction>(ownerNode ?? otherElement, direction));

                // The edge joins the port to otherElement itself, even when only the element's
                // owner was queued for insertion.
                var nonSharedEdge = BuildEdgeByExtension(diagramViewModel, contextViewModel, otherElement,
                    entry.RelationshipViewDataFullName, entry.DirectionName, entry.RelationshipId);

                linksToInsert.Add(nonSharedEdge);
            }
        }

        #endregion

        #region Template method overrides

        /// <summary>
        /// Because this method uses yield, no service call happens until a caller enumerates the
        /// result, and each enumeration repeats the calls. All node descriptors are yielded before
        /// any relationship descriptor.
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

            // Edge builders are fetched only after the node loop has finished.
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
        /// Only the port's semantic element id is recorded. No context block id is added, unlike
        /// the internal block interface command.
        /// </summary>
        protected override ViewModel GetNodeSemanticElementInformation(StandardPortNodeViewModel contextViewModel)
        {
            var nodeViewModelInformation = new NodeContextInformationViewModel();
            nodeViewModelInformation.InitNew();
            nodeViewModelInformation.SemanticElementId = contextViewModel.SemanticElementId;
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
            // First throws InvalidOperationException if no builder accepts the name. If several
            // builders accept it, the first one in the service's order is used.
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

            // The first matching type pattern wins, so a builder derived from a listed type must
            // be placed above that type's case. The five listed types are given the owner id and
            // may set ownerNode.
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
                // Any other builder gets only the element id, so ownerNode stays null.
                default:
                    node = contextBuilder.BuildNodeForContextEntityId(diagram, otherElementId);
                    break;
            }

            // The direction is resolved from the entry's direction name by the builder that made
            // the node.
            direction = contextBuilder.GetNodePlacementDirection(diagram, directionName);
            return node;
        }


        /// <summary>
        /// This is the only command of the three that names the diagram component's context
        /// commands service instead of the block component's.
        /// </summary>
        protected override string DiagramContextCommandsServiceId =>
            "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramContextCommandsService";

        protected override string GetContextRelationshipsOperationId => "GetContextRelationships";
        protected override string DiagramServiceId => "Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockDiagramService";
        protected override string InsertOperationId => "InsertIntermediaryNodesAndSubNodesAndEdges";

        #endregion
    }
}
