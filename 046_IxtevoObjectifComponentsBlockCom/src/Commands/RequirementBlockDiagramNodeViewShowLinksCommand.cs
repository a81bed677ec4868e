/*
 * Adds diagram edges between an existing requirement block diagram node and the elements the user
 * picked in the show-links dialog. The base command drives the dialog and the insertion. This
 * class supplies the builders on offer, the semantic element id for the relationship query, and
 * the service and operation names. For each selected entry, it looks up the edge builder by
 * relationship view data name and appends that builder's edges to the shared insert list. No nodes
 * are created here; only links are added.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
    using Ixtevo.RiaFramework.RiaDiagram;
    using Ixtevo.RiaFramework.RiaDiagram.Commands;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using System.Collections.Generic;
    using System.Linq;

    [CommandPosition(200)]
    public class RequirementBlockDiagramNodeViewShowLinksCommand
        : ShowNodeContextLinksCommand<RequirementBlockDiagramNodeViewModel>
    {
        /// <summary>
        /// This method only appends to linksToInsert and never clears it. When no entry is
        /// selected, nothing is added.
        /// </summary>
        protected override void BuildContextLinks(
            ViewModel nodeContextViewModel,
            DiagramViewModel diagramViewModel,
            RequirementBlockDiagramNodeViewModel contextViewModel,
            List<GraphEdgeViewModel> linksToInsert)
        {
            var dialogModel = nodeContextViewModel as ShowNodeContextDialogModel;
            var selectedRelationships = dialogModel.Entries
                .Where(c => c.IsSelected);

            foreach (var viewModel in selectedRelationships)
            {
                // The builder is chosen per entry, so entries of different relationship kinds use
                // different edge builders.
                var edgeBuilder = GetEdgeContextBuilder(
                    diagramViewModel,
                    viewModel.RelationshipViewDataFullName);

                // The entry's direction, relationship id and other element id are passed so the
                // edges are built between this node and that entry's other element.
                IEnumerable<GraphEdgeViewModel> linkNodes = BuildLinksByExtension(
                    edgeBuilder,
                    diagramViewModel,
                    viewModel.DirectionName,
                    viewModel.RelationshipId,
                    viewModel.OtherElementId,
                    contextViewModel);
                linksToInsert.AddRange(linkNodes);
            }
        }

        /// <summary>
        /// Yields node builder entries first, then edge builder entries. Each enumeration creates
        /// fresh view models, because this is an iterator.
        /// </summary>
        protected override IEnumerable<ViewModel> GetAvailableBuilderInformation(DiagramViewModel diagramViewModel)
        {
            var nodeBuilders = DiagramContextService.GetDiagramNodeContextBuilders(
                diagramViewModel);

            foreach (var nodeBuilder in nodeBuilders)
            {
                var elementInfo = new NodeContextElementInformationViewModel();
                elementInfo.InitNew();
                elementInfo.ViewDataFullName = nodeBuilder.GetNodeContextViewDataFullName();
                yield return elementInfo;
            }

            var edgeBuilders = DiagramContextService.GetDiagramEdgeBuilders(
                diagramViewModel);

            foreach (var edgeBuilder in edgeBuilders)
            {
                var fullName = edgeBuilder.GetRelationshipViewDataFullName();
                // Exact, case-sensitive comparison. Skipped builders never reach the list, so the
                // dialog cannot offer that relationship.
                if (fullName == "ChildPackagesRelationship")
                {
                    // do not enable extension of packages
                    continue;
                }

                var relationshipInfo = new NodeContextRelationshipInformationViewModel();
                relationshipInfo.InitNew();
                relationshipInfo.ViewDataFullName = fullName;
                yield return relationshipInfo;
            }
        }

        /// <summary>
        /// Only the semantic element id is sent; it identifies the element whose relationships are
        /// listed.
        /// </summary>
        protected override ViewModel GetNodeSemanticElementInformation(
            RequirementBlockDiagramNodeViewModel contextViewModel)
        {
            var elementInfo = new NodeContextInformationViewModel();
            elementInfo.InitNew();
            elementInfo.SemanticElementId = contextViewModel.SemanticElementId;
            return elementInfo;
        }

        /// <summary>
        /// These are the names the base uses. This pair lists context relationships; the next pair
        /// inserts the built edges.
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
