/*
 * Adds diagram edges between an existing generalisation set node and the elements the user picked
 * in the show-links dialog. The base command drives the dialog and the insertion. This class
 * supplies four things: the list of node and edge builders on offer, the semantic element id used
 * to query relationships, and the service and operation names the base calls. BuildContextLinks
 * walks each selected entry, looks up the edge builder for its relationship view data name, and
 * appends the edges that builder produces to the shared insert list.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
    using Ixtevo.RiaFramework.RiaDiagram;
    using Ixtevo.RiaFramework.RiaDiagram.Commands;
    using Ixtevo.RiaFramework.RiaViewModel;
    using System.Collections.Generic;
    using System.Linq;

    public class GeneralisationSetNodeViewShowLinksCommand
        : ShowNodeContextLinksCommand<GeneralisationSetNodeViewModel>
    {
        /// <summary>
        /// This method only appends to linksToInsert and never clears it. When no entry is
        /// selected, the list is left untouched.
        /// </summary>
        protected override void BuildContextLinks(
            ViewModel nodeContextViewModel,
            DiagramViewModel diagramViewModel,
            GeneralisationSetNodeViewModel contextViewModel,
            List<GraphEdgeViewModel> linksToInsert)
        {
            var dialogModel = nodeContextViewModel as ShowNodeContextDialogModel;
            var selectedRelationships = dialogModel.Entries
                .Where(c => c.IsSelected);

            foreach (var viewModel in selectedRelationships)
            {
                // The builder is chosen per entry by its relationship view data full name, so
                // entries of different relationship kinds use different edge builders.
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
        /// Yields node builder entries first, then edge builder entries. Because this is an
        /// iterator, nothing is created until the base enumerates it, and each enumeration creates
        /// fresh view models.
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
                var relationshipInfo = new NodeContextRelationshipInformationViewModel();
                relationshipInfo.InitNew();
                relationshipInfo.ViewDataFullName = edgeBuilder.GetRelationshipViewDataFullName();
                yield return relationshipInfo;
            }
        }

        /// <summary>
        /// Carries only the node's semantic element id, which identifies the element whose
        /// relationships are listed.
        /// </summary>
        protected override ViewModel GetNodeSemanticElementInformation(
            GeneralisationSetNodeViewModel contextViewModel)
        {
            var elementInfo = new NodeContextInformationViewModel();
            elementInfo.InitNew();
            elementInfo.SemanticElementId = contextViewModel.SemanticElementId;
            return elementInfo;
        }

        /// <summary>
        /// These are the names the base uses. This pair names the service and operation that list
        /// context relationships; the next pair names the service and operation that insert the
        /// built items.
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
