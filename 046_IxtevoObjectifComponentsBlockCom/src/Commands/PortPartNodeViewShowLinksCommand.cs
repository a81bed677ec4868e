/*
 * Shows existing links for a port part node. BuildContextLinks casts the view model it receives to
 * ShowNodeContextDialogModel and, for each selected entry, looks up an edge builder by the
 * relationship's view-data name. It then appends every edge that builder produces to the caller's
 * list, and no nodes are built. The builder descriptors and semantic element information match
 * those of the port part show-context command. Insertion goes through the general diagram service
 * with an operation that names only nodes and edges.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    /// <summary>
    /// Position 1200 places this command after the port part delete (1000) and show-context (1100)
    /// commands.
    /// </summary>
    [CommandPosition(1200)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class PortPartNodeViewShowLinksCommand : ShowNodeContextLinksCommand<PortPartNodeViewModel>
    {
        /// <summary>
        /// The cast throws InvalidCastException for any other view model type. Unselected entries
        /// are skipped, and with none selected linksToInsert is unchanged.
        /// </summary>
        protected override void BuildContextLinks(ViewModel nodeContextViewModel, DiagramViewModel diagramViewModel, PortPartNodeViewModel contextViewModel, List<GraphEdgeViewModel> linksToInsert)
        {
            foreach (var entry in ((ShowNodeContextDialogModel)nodeContextViewModel).Entries.Where(c => c.IsSelected))
            {
                IEnumerable <GraphEdgeViewModel> relationships;
                // The edge builder is resolved separately for every entry from its relationship
                // view-data name, using the inherited GetEdgeContextBuilder.
                IDiagramEdgeContextBuilder edgeContextBuilder = GetEdgeContextBuilder(diagramViewModel, entry.RelationshipViewDataFullName);
                // The entry's direction, relationship id and other element id go to the inherited
                // BuildLinksByExtension together with this port part. Its sequence result is added
                // with AddRange, so one entry can add any number of edges.
                relationships = BuildLinksByExtension(edgeContextBuilder, diagramViewModel, entry.DirectionName, entry.RelationshipId, entry.OtherElementId, contextViewModel);
                linksToInsert.AddRange(relationships);
            }
        }   
        
        /// <summary>
        /// Deferred iterator: node builder descriptors are yielded first, then relationship builder
        /// descriptors, and each enumeration queries DiagramContextService again.
        /// </summary>
        protected override IEnumerable<ViewModel> GetAvailableBuilderInformation(DiagramViewModel diagramViewModel)
        {
            var nodeBuilders = DiagramContextService.GetDiagramNodeContextBuilders(diagramViewModel);
            foreach (IDiagramNodeContextBuilder nodeBuilder in nodeBuilders)
            {
                var nodeContextElement = new NodeContextElementInformationViewModel();
                nodeContextElement.InitNew();
                nodeContextElement.ViewDataFullName = nodeBuilder.GetNodeContextViewDataFullName();
                yield return nodeContextElement;
            }

            var relationshipBuilders = DiagramContextService.GetDiagramEdgeBuilders(diagramViewModel);
            foreach (IDiagramEdgeContextBuilder relationshipBuilder in relationshipBuilders)
            {
                var relationshipContextViewModel = new NodeContextRelationshipInformationViewModel();
                relationshipContextViewModel.InitNew();
                relationshipContextViewModel.ViewDataFullName = relationshipBuilder.GetRelationshipViewDataFullName();
                yield return relationshipContextViewModel;
            }
        }

        /// <summary>
        /// Carries only the port part's semantic element id.
        /// </summary>
        protected override ViewModel GetNodeSemanticElementInformation(PortPartNodeViewModel contextViewModel)
        {
            var nodeInformationViewModel = new NodeContextInformationViewModel();
            nodeInformationViewModel.InitNew();
            var semanticElementId = contextViewModel.SemanticElementId;
            nodeInformationViewModel.SemanticElementId = semanticElementId;
            return nodeInformationViewModel;
        }
        
        protected override string DiagramContextCommandsServiceId
        {
            get { return "Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockDiagramContextCommandsService"; }
        }

        protected override string GetContextRelationshipsOperationId
        {
            get { return "GetContextRelationships"; }
        }
        
        /// <summary>
        /// General diagram service from the diagram component, not the block diagram service used
        /// by the show-context commands.
        /// </summary>
        protected override string DiagramServiceId
        {
            get { return "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramService"; }
        }

        /// <summary>
        /// Insert operation without sub-nodes, matching a command that only adds edges.
        /// </summary>
        protected override string InsertOperationId
        {
            get { return "InsertIntermediaryNodesAndEdges"; }
        }
    }
}
