/*
 * Adds edges between a system context rule node and the related elements ticked in a node-context
 * dialog, without creating new nodes. BuildContextLinks picks, for each selected entry, the edge
 * context builder registered for that entry's relationship, and appends the edges it builds to a
 * list the caller owns. GetAvailableBuilderInformation returns descriptions of the registered
 * context builders, and GetNodeSemanticElementInformation returns the node's semantic element id
 * wrapped in a view model. The service and operation ids at the end override the base command's
 * configuration.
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
    public class SystemContextRuleNodeViewShowLinksCommand : ShowNodeContextLinksCommand<SystemContextRuleNodeViewModel>
    {
        #region Overridden Methods

        /// <inheritdoc />
        protected override void BuildContextLinks(ViewModel nodeContextViewModel, DiagramViewModel diagramViewModel, SystemContextRuleNodeViewModel contextViewModel, List<GraphEdgeViewModel> linksToInsert)
        {
            // This cast fails with InvalidCastException for any model that is not a
            // ShowNodeContextDialogModel. With no selected entries the loop body never runs.
            foreach (ShowNodeContextEntryViewModel information in ((ShowNodeContextDialogModel)nodeContextViewModel).Entries.Where(static c => c.IsSelected))
            {
                // Builders are resolved per entry from the relationship's view data full name.
                IDiagramEdgeContextBuilder builder = GetEdgeContextBuilder(diagramViewModel, information.RelationshipViewDataFullName);

                // The base method receives the direction, relationship id and the id of the
                // element at the other end, along with this rule node.
                var linksToInsertTmp = base.BuildLinksByExtension(
                    builder,
                    diagramViewModel,
                    information.DirectionName,
                    information.RelationshipId,
                    information.OtherElementId,
                    contextViewModel);

                // Results from all entries are appended to the same list. Entries producing two
                // and zero edges add two edges in total.
                linksToInsert.AddRange(linksToInsertTmp);
            }
        }

        /// <inheritdoc />
        protected override IEnumerable<ViewModel> GetAvailableBuilderInformation(DiagramViewModel diagramViewModel)
        {
            // Lazy iteration means the builder lookups happen only when the result is enumerated.
            IEnumerable<IDiagramNodeContextBuilder> builders = DiagramContextService.GetDiagramNodeContextBuilders(diagramViewModel);

            // One element description is produced for each node context builder.
            foreach (IDiagramNodeContextBuilder builder in builders)
            {
                NodeContextElementInformationViewModel viewModel = new();
                viewModel.InitNew();
                viewModel.ViewDataFullName = builder.GetNodeContextViewDataFullName();
                yield return viewModel;
            }

            // Relationship descriptions follow after all element descriptions, because edge
            // builders are fetched only once the first loop has finished.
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
        protected override ViewModel GetNodeSemanticElementInformation(SystemContextRuleNodeViewModel contextViewModel)
        {
            // The model is initialised before its semantic element id is assigned.
            NodeContextInformationViewModel information = new();
            information.InitNew();

            // Only the rule node's semantic element id is copied into the returned model.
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
