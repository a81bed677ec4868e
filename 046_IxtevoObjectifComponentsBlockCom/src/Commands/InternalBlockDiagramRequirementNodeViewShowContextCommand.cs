/*
 * Lets the user pick, from a context dialog, which related elements of a requirement graph node to
 * add to a diagram. Each ticked entry becomes one placed node plus one edge back to the clicked
 * node. The overrides supply what ShowNodeContextCommand needs: request data describing the
 * clicked node and the available builders, service and operation names as strings, and
 * BuildContext, which fills the node and edge lists it is handed.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    [CommandPosition(400)]
    public class InternalBlockDiagramRequirementNodeViewShowContextCommand
        : ShowNodeContextCommand<GraphNodeViewModel>
    {
        protected override void BuildContext(DiagramViewModel diagramViewModel, ViewModel nodeContextViewModel,
            GraphNodeViewModel contextViewModel,
            List<KeyValuePair<GraphNodeViewModel, Direction>> nodesToInsert, List<GraphEdgeViewModel> linksToInsert)
        {
            // Only ticked entries are used, so with none ticked both lists stay unchanged. The
            // cast throws InvalidCastException if the dialog view model is any other type.
            foreach (var edge in ((ShowNodeContextDialogModel) nodeContextViewModel).Entries.Where(c => c.IsSelected))
            {
                // The builder reports the direction as an out value, and that direction is kept
                // paired with the new node in nodesToInsert.
                var otherNode = BuildNodeByExtension(diagramViewModel, edge.OtherElementViewDataFullName,
                    edge.OtherElementId, edge.DirectionName, out var direction);

                nodesToInsert.Add(new KeyValuePair<GraphNodeViewModel, Direction>(otherNode, direction));

                // The edge joins the clicked node to the node just built, using the relationship
                // view data name and id from the same entry, so the two lists grow in step.
                var edgeToInsert = BuildEdgeByExtension(diagramViewModel, contextViewModel, otherNode,
                    edge.RelationshipViewDataFullName, edge.DirectionName, edge.RelationshipId);

                linksToInsert.Add(edgeToInsert);
            }
        }

        protected override IEnumerable<ViewModel> GetAvailableBuilderInformation(DiagramViewModel diagramViewModel)
        {
            // This is a lazy iterator. The context service is queried only when the caller
            // enumerates, and edge builders are fetched only after every node-builder entry has
            // been consumed. Node-element entries always come before relationship entries.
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

        protected override ViewModel GetNodeSemanticElementInformation(GraphNodeViewModel contextViewModel)
        {
            // Only the clicked node's semantic element id is carried; nothing else is set after
            // InitNew.
            var model = new NodeContextInformationViewModel();
            model.InitNew(null);
            model.SemanticElementId = contextViewModel.SemanticElementId;
            return model;
        }

        /// <summary>
        /// This command asks for requirement-specific context relationships but inserts through the
        /// generic diagram service.
        /// </summary>
        protected override string DiagramContextCommandsServiceId
            => "Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockDiagramContextCommandsService";

        protected override string GetContextRelationshipsOperationId =>
            "GetInternalBlockDiagramRequirementContextRelationships";

        protected override string DiagramServiceId
            => "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramService";

        protected override string InsertOperationId => "InsertIntermediaryNodesAndEdges";
    }
}
