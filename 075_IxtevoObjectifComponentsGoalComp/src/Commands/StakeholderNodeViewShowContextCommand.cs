/*
 * Builds the context of a stakeholder node from the entries selected in a show-context dialog.
 * Each selected entry yields a new node, paired with its direction, and an edge joining it to the
 * stakeholder node. It also lists the diagram's node and edge builders and packs the node's
 * semantic element id for the base command.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    [CommandPosition(500)]
    public class StakeholderNodeViewShowContextCommand : ShowNodeContextCommand<StakeholderNodeViewModel>
    {

        /// <summary>
        /// Appends to the given lists in entry order. Items already in them are kept, and the edges
        /// are passed on exactly as built.
        /// </summary>
        protected override void BuildContext(DiagramViewModel diagramViewModel,
                                             ViewModel nodeContextViewModel,
                                             StakeholderNodeViewModel contextViewModel,
                                             List<KeyValuePair<GraphNodeViewModel, Direction>> nodesToInsert,
                                             List<GraphEdgeViewModel> linksToInsert)
        {
            // The cast throws InvalidCastException for any other model type, and entries not
            // marked IsSelected add nothing.
            foreach (ShowNodeContextEntryViewModel entry in ((ShowNodeContextDialogModel)nodeContextViewModel)
                .Entries.Where(c => c.IsSelected))
            {
                Direction direction;
                // The direction arrives through the out parameter and is stored alongside this
                // node.
                GraphNodeViewModel nodeViewModel = BuildNodeByExtension(diagramViewModel, entry.OtherElementViewDataFullName, entry.OtherElementId, entry.DirectionName, out direction);
                nodesToInsert.Add(new KeyValuePair<GraphNodeViewModel, Direction>(nodeViewModel, direction));

                // The edge needs the node just built, so this call must follow it.
                GraphEdgeViewModel linkViewModel = BuildEdgeByExtension(diagramViewModel, contextViewModel, nodeViewModel, entry.RelationshipViewDataFullName, entry.DirectionName, entry.RelationshipId);
                linksToInsert.Add(linkViewModel);
            }
        }
        /// <summary>
        /// Lazy iterator: node-builder items come first, and the edge builders are fetched only
        /// once enumeration reaches them.
        /// </summary>
        protected override IEnumerable<ViewModel> GetAvailableBuilderInformation(DiagramViewModel diagramViewModel)
        {
            IEnumerable<IDiagramNodeContextBuilder> nodeContextBuilders = DiagramContextService.GetDiagramNodeContextBuilders(diagramViewModel);
            foreach (IDiagramNodeContextBuilder nodeContextBuilder in nodeContextBuilders)
            {
                NodeContextElementInformationViewModel view_key_view_id_view_model = new NodeContextElementInformationViewModel();
                view_key_view_id_view_model.InitNew(null);

                view_key_view_id_view_model.ViewDataFullName = nodeContextBuilder.GetNodeContextViewDataFullName();

                yield return view_key_view_id_view_model;
            }

            IEnumerable<IDiagramEdgeContextBuilder> edgeBuilders = DiagramContextService.GetDiagramEdgeBuilders(diagramViewModel);
            foreach (IDiagramEdgeContextBuilder edgeBuilder in edgeBuilders)
            {
                NodeContextRelationshipInformationViewModel view_key_view_id_view_model = new NodeContextRelationshipInformationViewModel();
                view_key_view_id_view_model.InitNew(null);

                view_key_view_id_view_model.ViewDataFullName = edgeBuilder.GetRelationshipViewDataFullName();

                yield return view_key_view_id_view_model;
            }
        }
        /// <summary>
        /// Carries only the stakeholder node's semantic element id, on a newly initialised view
        /// model.
        /// </summary>
        protected override ViewModel GetNodeSemanticElementInformation(StakeholderNodeViewModel contextViewModel)
        {
            NodeContextInformationViewModel view_key_view_id_view_model = new NodeContextInformationViewModel();
            view_key_view_id_view_model.InitNew(null);

            view_key_view_id_view_model.SemanticElementId = contextViewModel.SemanticElementId;
            return view_key_view_id_view_model;
        }

        /// <summary>
        /// Fixed service and operation identifiers, identical to those of the goal node commands.
        /// </summary>
        protected override string DiagramContextCommandsServiceId
        {
            get { return "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramContextCommandsService"; }
        }
        protected override string GetContextRelationshipsOperationId
        {
            get { return "GetContextRelationships"; }
        }
        protected override string DiagramServiceId
        {
            get { return "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramService"; }
        }
        protected override string InsertOperationId
        {
            get { return "InsertIntermediaryNodesAndEdges"; }
        }
    }
}
