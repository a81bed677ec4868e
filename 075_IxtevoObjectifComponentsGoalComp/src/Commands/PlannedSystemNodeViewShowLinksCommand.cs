/*
 * Adds edges between a planned system node and related elements that the user ticked in a
 * node-context dialog. BuildContextLinks turns each selected entry into edges, using the edge
 * context builder that matches the entry's relationship, and appends them to a list the caller
 * owns. GetAvailableBuilderInformation and GetNodeSemanticElementInformation return, as view
 * models, the registered context builders and the node's semantic element. The service and
 * operation ids at the end override the base command's configuration.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    /// <summary>
    /// This class is responsible to build edges for context information.
    /// </summary>
    [CommandPosition(400)]
    public class PlannedSystemNodeViewShowLinksCommand : ShowNodeContextLinksCommand<PlannedSystemNodeViewModel>
    {
        #region Overridden Methods

        /// <inheritdoc />
        protected override void BuildContextLinks(ViewModel nodeContextViewModel, DiagramViewModel diagramViewModel, PlannedSystemNodeViewModel contextViewModel, List<GraphEdgeViewModel> linksToInsert)
        {
            // The cast assumes the context view model is a ShowNodeContextDialogModel; any other
            // type throws InvalidCastException. Unselected entries are skipped, so a dialog with
            // nothing ticked leaves linksToInsert unchanged.
            foreach (ShowNodeContextEntryViewModel information in ((ShowNodeContextDialogModel)nodeContextViewModel).Entries.Where(static c => c.IsSelected))
            {
                // The builder is looked up by the relationship's view data full name, so each
                // entry can use a different builder.
                IDiagramEdgeContextBuilder builder = GetEdgeContextBuilder(diagramViewModel, information.RelationshipViewDataFullName);

                // The entry's direction, relationship id and other element id, together with this
                // node, tell the base method which edges to build.
                var linksToInsertTmp = base.BuildLinksByExtension(
                    builder,
                    diagramViewModel,
                    information.DirectionName,
                    information.RelationshipId,
                    information.OtherElementId,
                    contextViewModel);

                // Edges accumulate across entries into the caller's list rather than replacing it.
                // Two selected entries yielding one and two edges leave three new edges.
                linksToInsert.AddRange(linksToInsertTmp);
            }
        }

        /// <inheritdoc />
        protected override IEnumerable<ViewModel> GetAvailableBuilderInformation(DiagramViewModel diagramViewModel)
        {
            // This is a lazy iterator, so neither service call runs until the sequence is
            // enumerated.
            IEnumerable<IDiagramNodeContextBuilder> builders = DiagramContextService.GetDiagramNodeContextBuilders(diagramViewModel);

            // Every node context builder yields one element description holding the builder's view
            // data full name.
            foreach (IDiagramNodeContextBuilder builder in builders)
            {
                NodeContextElementInformationViewModel viewModel = new();
                viewModel.InitNew();
                viewModel.ViewDataFullName = builder.GetNodeContextViewDataFullName();
                yield return viewModel;
            }

            // Edge builders are fetched only after all node builder descriptions have been
            // consumed, so element entries always come before relationship entries.
            IEnumerable<IDiagramEdgeContextBuilder> edgeBuilders = DiagramContextService.GetDiagramEdgeBuilders(diagramViewModel);

            foreach (IDiagramEdgeContextBuilder builder in edgeBuilders)
            {
                NodeContextRelationshipInformationViewModel viewModel = new();
                viewModel.InitNew();
                viewModel.ViewDataFullName = builder.GetRelationshipViewDataFullName();
                yield return viewModel;
            }
        }

        /// <inheritdoc />
        protected override ViewModel GetNodeSemanticElementInformation(PlannedSystemNodeViewModel contextViewModel)
        {
            // The information model is initialised before its id is set.
            NodeContextInformationViewModel information = new();
            information.InitNew();

            // Only the node's semantic element id is passed on, not the node itself.
            EntityId semanticElementId = contextViewModel.SemanticElementId;
            information.SemanticElementId = semanticElementId;

            return information;
        }
        #endregion Overridden Methods

        #region Service Configuration

        /// <summary>
        /// The id of the <see cref="IService" /> that handles the diagram context specific commands.
        /// </summary>
        protected override string DiagramContextCommandsServiceId => "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramContextCommandsService";

        /// <summary>
        /// The id of the operation that gets the context relationships.
        /// </summary>
        protected override string GetContextRelationshipsOperationId => "GetContextRelationships";

        /// <summary>
        /// The id of the <see cref="IService" /> providing the diagram operations.
        /// </summary>
        protected override string DiagramServiceId => "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramService";

        /// <summary>
        /// The id of the operation that inserts more nodes or edges into a diagram.
        /// </summary>
        protected override string InsertOperationId => "InsertIntermediaryNodesAndEdges";

        #endregion Service Configuration
    }
}
