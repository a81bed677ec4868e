/*
 * Provides the show-context command for block value-type nodes. BuildContext converts each
 * selected dialog entry into a node with a placement direction and an edge from the value-type
 * node. The builder-information and semantic-information methods describe what can be built.
 * Unlike the block and flow-port commands, owner nodes play no part here, and context
 * relationships come from the general diagram context commands service.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    [CommandPosition(400)]
    public class BlockValueTypeNodeViewShowContextCommand : ShowNodeContextCommand<BlockValueTypeNodeViewModel>
    {
        protected override void BuildContext(DiagramViewModel diagramViewModel, ViewModel nodeContextViewModel, BlockValueTypeNodeViewModel contextViewModel,
            List<KeyValuePair<GraphNodeViewModel, Direction>> nodesToInsert, List<GraphEdgeViewModel> linksToInsert)
        {
            // Declared once outside the loop, but each BuildNodeByExtension call overwrites it
            // through out before it is read, so no value carries over between entries.
            Direction relationshipDirection;
            foreach (var n in ((ShowNodeContextDialogModel) nodeContextViewModel).Entries.Where(c => c.IsSelected))
            {
                var node = BuildNodeByExtension(diagramViewModel, n.OtherElementViewDataFullName, n.OtherElementId, n.DirectionName, out relationshipDirection);
                // The node itself is queued, never an owner, and the edge below targets the same
                // node. Each selected entry therefore adds one node pair and one edge, in entry
                // order.
                nodesToInsert.Add(new KeyValuePair<GraphNodeViewModel, Direction>(node, relationshipDirection));
                var link = BuildEdgeByExtension(diagramViewModel, contextViewModel, node, n.RelationshipViewDataFullName, n.DirectionName,
                    n.RelationshipId);
                linksToInsert.Add(link);
            }
        }

        /// <summary>
        /// Yields lazily: all node-builder element entries first, then one relationship entry per
        /// edge builder.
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
        /// Creates a new information view model that carries only the node's semantic element id.
        /// </summary>
        protected override ViewModel GetNodeSemanticElementInformation(BlockValueTypeNodeViewModel contextViewModel)
        {
            var semanticElementInformationViewModel = new NodeContextInformationViewModel();
            semanticElementInformationViewModel.InitNew(null);
            semanticElementInformationViewModel.SemanticElementId = contextViewModel.SemanticElementId;
            return semanticElementInformationViewModel;
        }

        /// <summary>
        /// Uses the diagram component's context commands service rather than the block one, while
        /// DiagramServiceId still names the block diagram service.
        /// </summary>
        protected override string DiagramContextCommandsServiceId
        {
            get { return "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramContextCommandsService";}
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
