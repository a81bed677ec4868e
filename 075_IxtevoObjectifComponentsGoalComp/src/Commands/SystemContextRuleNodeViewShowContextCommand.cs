/*
 * Inserts related elements and their connecting edges around a system context rule node, based on
 * the entries the user selected in a node-context dialog. BuildContext creates one node and one
 * edge for each selected entry and adds them to two lists the caller owns.
 * GetAvailableBuilderInformation describes the registered node and edge context builders, and
 * GetNodeSemanticElementInformation wraps the node's semantic element id. The service and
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
    /// This class is responsible to build the nodes for context information.
    /// </summary>
    [CommandPosition(500)]
    public class SystemContextRuleNodeViewShowContextCommand : ShowNodeContextCommand<SystemContextRuleNodeViewModel>
    {
        #region Overridden Methods

        /// <inheritdoc />
        protected override void BuildContext(DiagramViewModel diagramViewModel, ViewModel nodeContextViewModel, SystemContextRuleNodeViewModel contextViewModel, List<KeyValuePair<GraphNodeViewModel, Direction>> nodesToInsert, List<GraphEdgeViewModel> linksToInsert)
        {
            // The context view model must be a ShowNodeContextDialogModel, or the cast throws.
            // Entries that are not selected add nothing.
            foreach (ShowNodeContextEntryViewModel information in ((ShowNodeContextDialogModel)nodeContextViewModel).Entries.Where(static c => c.IsSelected))
            {
                // The node for the other element is built from its view data full name and id. The
                // base method returns the direction to place it in through the out parameter.
                GraphNodeViewModel node = base.BuildNodeByExtension(diagramViewModel, information.OtherElementViewDataFullName, information.OtherElementId, information.DirectionName, out Direction direction);
                // The node is stored together with its direction, so each insert knows where the
                // node goes relative to the context node.
                nodesToInsert.Add(new(node, direction));
                // The edge joins this rule node and the node just built, using the entry's
                // relationship view data, direction and relationship id.
                GraphEdgeViewModel link = base.BuildEdgeByExtension(diagramViewModel, contextViewModel, node, information.RelationshipViewDataFullName, information.DirectionName, information.RelationshipId);
                // Each selected entry adds exactly one node and one edge, so both lists grow in
                // step. Three selected entries add three nodes and three edges.
                linksToInsert.Add(link);
            }
        }

                /// <inheritdoc />
        protected override IEnumerable<ViewModel> GetAvailableBuilderInformation(DiagramViewModel diagramViewModel)
        {
            // Because the method uses yield, these service calls are deferred until the caller
            // enumerates the result.
            IEnumerable<IDiagramNodeContextBuilder> builders = DiagramContextService.GetDiagramNodeContextBuilders(diagramViewModel);

            // Every node context builder yields one element description that carries the builder's
            // view data full name.
            foreach (IDiagramNodeContextBuilder builder in builders)
            {
                NodeContextElementInformationViewModel viewModel = new();
                viewModel.InitNew();
                viewModel.ViewDataFullName = builder.GetNodeContextViewDataFullName();
                yield return viewModel;
            }

            // Edge builders are requested only after all node entries have been enumerated, which
            // keeps element descriptions ahead of relationship descriptions.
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
            // The information model is initialised before the id is assigned.
            NodeContextInformationViewModel information = new();
            information.InitNew();

            // Only the semantic element id of the rule node is handed on.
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
