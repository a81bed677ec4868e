/*
 * Builds the "show context" result for a requirement internal block diagram node. For each ticked
 * dialog entry it builds the neighbouring node and an edge from the context node to it, and
 * appends both to the caller's lists. No owner node is involved, so the built node itself is
 * queued. The relationship names offered to the dialog leave out ChildPackagesRelationship, and
 * the string properties point at the generic diagram component services.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
    using Ixtevo.RiaFramework.RiaDiagram;
    using Ixtevo.RiaFramework.RiaDiagram.Commands;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    [CommandPosition(300)]
    public class RequirementInternalBlockDiagramNodeViewShowContextCommand : ShowNodeContextCommand<RequirementInternalBlockDiagramNodeViewModel>
    {
        protected override void BuildContext(
            DiagramViewModel diagramViewModel,
            ViewModel nodeContextViewModel,
            RequirementInternalBlockDiagramNodeViewModel contextViewModel,
            List<KeyValuePair<GraphNodeViewModel, Direction>> nodesToInsert,
            List<GraphEdgeViewModel> linksToInsert)
        {
            // This cast throws when the dialog model is not a ShowNodeContextDialogModel. Only
            // ticked entries are processed.
            foreach (var selctedEntry in ((ShowNodeContextDialogModel)nodeContextViewModel).Entries.Where(c => c.IsSelected))
            {
                // No owner id is passed and no owner node is returned, so the node that was built
                // is the one inserted at the returned direction.
                var otherNode = this.BuildNodeByExtension(diagramViewModel, selctedEntry.OtherElementViewDataFullName, selctedEntry.OtherElementId, selctedEntry.DirectionName, out var direction);

                nodesToInsert.Add(new KeyValuePair<GraphNodeViewModel, Direction>(otherNode, direction));

                var link = this.BuildEdgeByExtension(diagramViewModel, contextViewModel, otherNode, selctedEntry.RelationshipViewDataFullName, selctedEntry.DirectionName, selctedEntry.RelationshipId);

                // As in the block interface command, each entry contributes one node and one link,
                // so both lists keep the same order.
                linksToInsert.Add(link);
            }
        }

        protected override IEnumerable<ViewModel> GetAvailableBuilderInformation(DiagramViewModel diagramViewModel)
        {
            var nodeBuilders = DiagramContextService.GetDiagramNodeContextBuilders(diagramViewModel);

            foreach (var builder in nodeBuilders)
            {
                var viewModel = new NodeContextElementInformationViewModel();
                viewModel.InitNew(null);

                viewModel.ViewDataFullName = builder.GetNodeContextViewDataFullName();

                yield return viewModel;
            }

            var edgeBuilders = DiagramContextService.GetDiagramEdgeBuilders(diagramViewModel);

            foreach (var builder in edgeBuilders)
            {
                var name = builder.GetRelationshipViewDataFullName();
                // The comparison is an exact, case-sensitive match. Only the edge builder
                // reporting this precise name is dropped, and all the others are yielded.
                if (name == "ChildPackagesRelationship")
                {
                    // This is not a part of requirement diagram. It would be nice to tell it to the edge builder already
                    continue;
                }

                var viewModel = new NodeContextRelationshipInformationViewModel();
                viewModel.InitNew(null);

                viewModel.ViewDataFullName = name;

                yield return viewModel;
            }
        }

        /// <summary>
        /// Only the semantic element id of the context node is forwarded.
        /// </summary>
        protected override ViewModel GetNodeSemanticElementInformation(RequirementInternalBlockDiagramNodeViewModel contextViewModel)
        {
            var viewModel = new NodeContextInformationViewModel();
            viewModel.InitNew(null);
            viewModel.SemanticElementId = contextViewModel.SemanticElementId;

            return viewModel;
        }

        /// <summary>
        /// These are the generic diagram component services. Their insert operation handles
        /// intermediary nodes and edges but no sub-nodes.
        /// </summary>
        protected override string DiagramContextCommandsServiceId => "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramContextCommandsService";

        protected override string GetContextRelationshipsOperationId => "GetContextRelationships";

        protected override string DiagramServiceId => "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramService";

        protected override string InsertOperationId => "InsertIntermediaryNodesAndEdges";
    }
}
