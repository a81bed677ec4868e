/*
 * Gathers existing links of a stakeholder node for the relationships selected in a show-context
 * dialog. For each selected entry, it looks up an edge builder and collects the edges that builder
 * yields. It also lists the diagram's node and edge builders and packs the node's semantic element
 * id for the base command.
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
    /// <summary>
    /// This class is responsible to show links of stakeholder node.
    /// </summary>
    [CommandPosition(400)]
    public class StakeholderNodeViewShowLinksCommand : ShowNodeContextLinksCommand<StakeholderNodeViewModel>
    {
        /// <summary>
        /// Adds edges to linksToInsert in entry order. An entry may add none or many, and nothing
        /// already in the list is removed.
        /// </summary>
        protected override void BuildContextLinks(ViewModel nodeContextViewModel, DiagramViewModel diagramViewModel, StakeholderNodeViewModel contextViewModel, List<GraphEdgeViewModel> linksToInsert)
        {
            // The cast throws InvalidCastException for any other model type, and unselected
            // entries are skipped.
            foreach (ShowNodeContextEntryViewModel entry in ((ShowNodeContextDialogModel)nodeContextViewModel).Entries.Where(c => c.IsSelected))
            {
                // The builder is chosen by the entry's relationship view data name.
                IDiagramEdgeContextBuilder builder = GetEdgeContextBuilder(diagramViewModel, entry.RelationshipViewDataFullName);

                // The candidates depend on the entry's direction, relationship id and other
                // element id, all relative to this stakeholder node.
                IEnumerable<GraphEdgeViewModel> candidates =
                    BuildLinksByExtension(builder, diagramViewModel, entry.DirectionName, entry.RelationshipId, entry.OtherElementId, contextViewModel);

                // AddRange enumerates the candidates here, so any lazy sequence is evaluated at
                // this point.
                linksToInsert.AddRange(candidates);
            }
        }
        /// <summary>
        /// Node-builder items are yielded before the edge builders are requested.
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
        /// Returns a new information object holding the node's semantic element id.
        /// </summary>
        protected override ViewModel GetNodeSemanticElementInformation(StakeholderNodeViewModel contextViewModel)
        {
            NodeContextInformationViewModel view_key_view_id_view_model = new NodeContextInformationViewModel();
            view_key_view_id_view_model.InitNew(null);

            view_key_view_id_view_model.SemanticElementId = contextViewModel.SemanticElementId;
            return view_key_view_id_view_model;
        }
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
