/*
 * Adds chosen relationship links, without any new nodes, around an interface node in a block
 * diagram. BuildContextLinks turns each ticked dialog entry into edges through the edge builder
 * picked by that entry's relationship kind. The other overrides supply the request data describing
 * the node and the available builders, plus the service and operation names used by
 * ShowNodeContextLinksCommand.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    public class InternalBlockInterfaceNodeViewShowLinksCommand
        : ShowNodeContextLinksCommand<BlockInterfaceNodeViewModel>
    {
        protected override void BuildContextLinks(ViewModel nodeContextViewModel, DiagramViewModel diagramViewModel,
            BlockInterfaceNodeViewModel contextViewModel, List<GraphEdgeViewModel> linksToInsert)
        {
            // Unticked entries are skipped. The cast throws InvalidCastException if the dialog
            // view model is another type.
            foreach (var edge in ((ShowNodeContextDialogModel) nodeContextViewModel).Entries.Where(c => c.IsSelected))
            {
                // The edge builder is chosen by the entry's relationship view data name rather
                // than by the other element.
                var builder = GetEdgeContextBuilder(diagramViewModel, edge.RelationshipViewDataFullName);

                var buildLinks =
                    BuildLinksByExtension(builder, diagramViewModel, edge.DirectionName, edge.RelationshipId,
                        edge.OtherElementId, contextViewModel);

                // The builder returns a sequence, so one entry may add any number of edges;
                // linksToInsert accumulates them across all entries.
                linksToInsert.AddRange(buildLinks);
            }
        }

        protected override IEnumerable<ViewModel> GetAvailableBuilderInformation(DiagramViewModel diagramViewModel)
        {
            // This deferred iterator produces node-builder entries first, then relationship
            // entries, and neither service call runs until the result is enumerated.
            foreach (var nodeBuilder in DiagramContextService.GetDiagramNodeContextBuilders(diagramViewModel))
            {
                var vm = new NodeContextElementInformationViewModel();
                vm.InitNew(null);
                vm.ViewDataFullName = nodeBuilder.GetNodeContextViewDataFullName();
                yield return vm;
            }

            var builders = DiagramContextService.GetDiagramEdgeBuilders(diagramViewModel);
            foreach (var contextExtenderBase in builders)
            {
                var vm = new NodeContextRelationshipInformationViewModel();
                vm.InitNew(null);
                vm.ViewDataFullName = contextExtenderBase.GetRelationshipViewDataFullName();
                yield return vm;
            }
        }

        protected override string DiagramContextCommandsServiceId
            => "Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockDiagramContextCommandsService";

        /// <summary>
        /// It uses the generic relationship query, unlike the requirement-node command in the same
        /// namespace, which names its own operation.
        /// </summary>
        protected override string GetContextRelationshipsOperationId => "GetContextRelationships";

        protected override string DiagramServiceId
            => "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramService";

        protected override string InsertOperationId => "InsertIntermediaryNodesAndEdges";

        protected override ViewModel GetNodeSemanticElementInformation(BlockInterfaceNodeViewModel contextViewModel)
        {
            // Only the interface node's semantic element id is passed on.
            var model = new NodeContextInformationViewModel();
            model.InitNew(null);
            model.SemanticElementId = contextViewModel.SemanticElementId;
            return model;
        }
    }
}
