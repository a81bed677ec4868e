/*
 * Adds existing relationships of a persona-scenario node to a diagram as edges, without adding any
 * nodes. The base ShowNodeContextLinksCommand uses the node information from
 * GetNodeSemanticElementInformation and the builder descriptions from
 * GetAvailableBuilderInformation. BuildContextLinks then turns each selected dialog entry into
 * edges through the matching edge builder. The builder descriptions and constant names match those
 * of the ShowContext command.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    public partial class PersonaScenarioNodeViewShowLinksCommand : ShowNodeContextLinksCommand<PersonaScenarioNodeViewModel>
    {
        /// <summary>
        /// nodeContextViewModel must be a ShowNodeContextDialogModel, or the as-cast gives null and
        /// reading Entries throws. Unselected entries are skipped, and linksToInsert only grows.
        /// </summary>
        protected override void BuildContextLinks(ViewModel nodeContextViewModel, DiagramViewModel diagramViewModel,
            PersonaScenarioNodeViewModel contextViewModel, List<GraphEdgeViewModel> linksToInsert)
        {
            // build links specific to this node
            foreach (ShowNodeContextEntryViewModel entry in (nodeContextViewModel as ShowNodeContextDialogModel).Entries.Where(c => c.IsSelected))
            {
                // The builder is looked up by the entry's relationship view data name, so each
                // entry can use a different builder.
                IDiagramEdgeContextBuilder edgeContextBuilder =
                   GetEdgeContextBuilder(diagramViewModel, entry.RelationshipViewDataFullName);
                // One entry may yield zero, one or several edges, all added with AddRange; entries
                // producing two edges and zero edges add two in total.
                IEnumerable<GraphEdgeViewModel> edgeViewModels = BuildLinksByExtension(edgeContextBuilder, diagramViewModel, entry.DirectionName,
                    entry.RelationshipId,
                    entry.OtherElementId, contextViewModel);
                linksToInsert.AddRange(edgeViewModels);
            }
        }

        /// <summary>
        /// Lazily yields one element info per node builder, then one relationship info per edge
        /// builder; the edge builders are fetched only once the node builders are exhausted.
        /// </summary>
        protected override IEnumerable<ViewModel> GetAvailableBuilderInformation(DiagramViewModel diagramViewModel)
        {
            IEnumerable<IDiagramNodeContextBuilder> diagramNodeContextBuilders = DiagramContextService.GetDiagramNodeContextBuilders(diagramViewModel);
            foreach (IDiagramNodeContextBuilder diagramNodeContextBuilder in diagramNodeContextBuilders)
            {
                NodeContextElementInformationViewModel nodeContextElementInformationViewModel = new NodeContextElementInformationViewModel();
                nodeContextElementInformationViewModel.InitNew();
                nodeContextElementInformationViewModel.ViewDataFullName = diagramNodeContextBuilder.GetNodeContextViewDataFullName();
                yield return nodeContextElementInformationViewModel;
            }
            IEnumerable<IDiagramEdgeContextBuilder> diagramEdgeContextBuilders = DiagramContextService.GetDiagramEdgeBuilders(diagramViewModel);
            foreach (var diagramEdgeContextBuilder in diagramEdgeContextBuilders)
            {
                NodeContextRelationshipInformationViewModel nodeContextRelationshipInformationViewModel = new NodeContextRelationshipInformationViewModel();
                nodeContextRelationshipInformationViewModel.InitNew();
                nodeContextRelationshipInformationViewModel.ViewDataFullName = diagramEdgeContextBuilder.GetRelationshipViewDataFullName();
                yield return nodeContextRelationshipInformationViewModel;
            }
        }

        protected override ViewModel GetNodeSemanticElementInformation(PersonaScenarioNodeViewModel contextViewModel)
        {
            NodeContextInformationViewModel nodeContextInformationViewModel = new NodeContextInformationViewModel();
            nodeContextInformationViewModel.InitNew();
            // The returned info holds only the node's SemanticElementId.
            nodeContextInformationViewModel.SemanticElementId = contextViewModel.SemanticElementId;
            return nodeContextInformationViewModel;
        }

        /// <summary>
        /// These fixed names are returned unchanged on every read and match those of the
        /// ShowContext command.
        /// </summary>
        protected override string DiagramContextCommandsServiceId
        {
            get
            {
                return "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramContextCommandsService";
            }
        }

        protected override string GetContextRelationshipsOperationId
        {
            get
            {
                return "GetContextRelationships";
            }
        }

        protected override string DiagramServiceId
        {
            get
            {
                return "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramService";
            }
        }

        protected override string InsertOperationId
        {
            get
            {
                return "InsertIntermediaryNodesAndEdges";
            }
        }
    }
}
