/*
 * Builds the "show links" result for a requirement internal block diagram node. It adds edges only
 * and builds no nodes. For each ticked dialog entry it looks up an edge builder by the entry's
 * relationship view data name, builds every link that builder produces between the context node
 * and the other element, and appends them to the caller's list. The builder names offered to the
 * dialog match the requirement context command, including the ChildPackagesRelationship exclusion,
 * and so do the service and operation identifiers.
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

    [CommandPosition(200)]
    public class RequirementInternalBlockDiagramNodeViewShowLinksCommand : ShowNodeContextLinksCommand<RequirementInternalBlockDiagramNodeViewModel>
    {
        protected override void BuildContextLinks(
            ViewModel nodeContextViewModel,
            DiagramViewModel diagramViewModel,
            RequirementInternalBlockDiagramNodeViewModel contextViewModel,
            List<GraphEdgeViewModel> linksToInsert)
        {
            // The cast requires a ShowNodeContextDialogModel. Entries that are not ticked add
            // nothing.
            foreach (var selctedEntry in ((ShowNodeContextDialogModel)nodeContextViewModel).Entries.Where(c => c.IsSelected))
            {
                // The edge builder is chosen by the relationship view data name alone. The other
                // element's view data name is not used here.
                var contextBuilder = this.GetEdgeContextBuilder(diagramViewModel, selctedEntry.RelationshipViewDataFullName);

                // A single entry can yield several links or none, and AddRange appends all of them
                // in the order the builder returns them.
                IEnumerable<GraphEdgeViewModel> newLinks = this.BuildLinksByExtension(contextBuilder, diagramViewModel, selctedEntry.DirectionName, selctedEntry.RelationshipId, selctedEntry.OtherElementId, contextViewModel);
                linksToInsert.AddRange(newLinks);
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
                // This filter is the same as in the requirement context command. The relationship
                // is never offered, but every node builder is still listed above.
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
        /// Only the context node's semantic element id is forwarded.
        /// </summary>
        protected override ViewModel GetNodeSemanticElementInformation(RequirementInternalBlockDiagramNodeViewModel contextViewModel)
        {
            var viewModel = new NodeContextInformationViewModel();
            viewModel.InitNew(null);
            viewModel.SemanticElementId = contextViewModel.SemanticElementId;

            return viewModel;
        }

        /// <summary>
        /// These match the requirement context command's generic service and operation identifiers.
        /// </summary>
        protected override string DiagramContextCommandsServiceId => "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramContextCommandsService";

        protected override string GetContextRelationshipsOperationId => "GetContextRelationships";

        protected override string DiagramServiceId => "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramService";

        protected override string InsertOperationId => "InsertIntermediaryNodesAndEdges";
    }
}
