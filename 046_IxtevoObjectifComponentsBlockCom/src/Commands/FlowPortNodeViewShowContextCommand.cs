/*
 * Supplies the show-context command for flow-port nodes, converting selected dialog entries into
 * nodes and edges to insert around the port. BuildContext resolves a node builder for each entry.
 * BuildNode dispatches on the builder's concrete type so owned elements can report an owner node.
 * If there is an owner, it is queued in place of the element, while the edge stays on the element.
 * CanExecute limits the command to ports whose parent view model is a diagram.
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
    public class FlowPortNodeViewShowContextCommand : ShowNodeContextCommand<FlowPortNodeViewModel>
    {
        protected override void BuildContext(DiagramViewModel diagramViewModel, ViewModel nodeContextViewModel, FlowPortNodeViewModel contextViewModel,
            List<KeyValuePair<GraphNodeViewModel, Direction>> nodesToInsert, List<GraphEdgeViewModel> linksToInsert)
        {
            // Each selected entry appends one node pair and one edge, in entry order. The cast
            // throws InvalidCastException for any other dialog model type.
            foreach (var n in ((ShowNodeContextDialogModel) nodeContextViewModel).Entries.Where(c => c.IsSelected))
            {
                Direction relationshipDirection;
                GraphNodeViewModel ownerNode;
                var node = BuildNodeByExtension(diagramViewModel, n.OtherElementViewDataFullName, n.OtherElementId, n.OtherElementOwnerId, n.DirectionName, out relationshipDirection,
                    out ownerNode);

                //if node is owned, then use the owner node instead.
                nodesToInsert.Add(new KeyValuePair<GraphNodeViewModel, Direction>(ownerNode ?? node, relationshipDirection));

                // Built against the element node even when ownerNode replaced it in the insert
                // list, so the link ends on the owned element.
                var link = BuildEdgeByExtension(diagramViewModel, contextViewModel, node, n.RelationshipViewDataFullName, n.DirectionName,
                n.RelationshipId);
                linksToInsert.Add(link);
            }


        }


        /// <summary>
        /// Picks the first builder whose CanBuildContextNode accepts the view-data name. With no
        /// match, First throws InvalidOperationException and the remaining entries are not
        /// processed.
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
        /// Only five builder types receive the owner id here. A builder that is none of them falls
        /// to the else branch, gets only the element id, and leaves ownerNode null, so the node
        /// itself is inserted.
        /// </summary>
        private GraphNodeViewModel BuildNode(IDiagramNodeContextBuilder contextBuilder, DiagramViewModel diagram, Ixtevo.RiaFramework.RiaViewData.EntityId otherElementId,
            Ixtevo.RiaFramework.RiaViewData.EntityId otherElementOwnerId, string directionName, out Direction direction, out GraphNodeViewModel ownerNode)
        {
            GraphNodeViewModel node = null;
            ownerNode = null;

            // The first matching type check wins, so branch order decides which overload a builder
            // of several listed types receives.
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
            else
            {
                node = contextBuilder.BuildNodeForContextEntityId(diagram, otherElementId);
            }

            // The direction is resolved by the same builder in every branch, from the entry's
            // direction name.
            direction = contextBuilder.GetNodePlacementDirection(diagram, directionName);

            return node;
        }


        /// <summary>
        /// The service is called only on enumeration. Element entries all precede relationship
        /// entries: for example, three node builders and two edge builders yield three element
        /// entries, then two relationship entries.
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
        /// Carries only the port's semantic element id, set after InitNew(null).
        /// </summary>
        protected override ViewModel GetNodeSemanticElementInformation(FlowPortNodeViewModel contextViewModel)
        {
            var semanticElementInformationViewModel = new NodeContextInformationViewModel();
            semanticElementInformationViewModel.InitNew(null);
            semanticElementInformationViewModel.SemanticElementId = contextViewModel.SemanticElementId;
            return semanticElementInformationViewModel;
        }

        /// <summary>
        /// Same block context commands service as the block-node command.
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


        /// <summary>
        /// Returns false for a null port, or for one whose ParentViewModel is null or any type
        /// other than DiagramViewModel.
        /// </summary>
        public override bool CanExecute(FlowPortNodeViewModel contextViewModel)
        {
            return contextViewModel != null && (contextViewModel.ParentViewModel as DiagramViewModel) != null;
        }

    }
}
