/*
 * Supplies the block-diagram parts of the show-context-links command. It describes which
 * node-context and relationship builders exist, lists the semantic element ids of the diagram's
 * nodes and their ports, and turns the entries of a node-context dialog model into diagram edges.
 * The base command reads the identifier properties at the end to reach the diagram services. Each
 * method is a lazy iterator, so its lookups run only as the caller enumerates the results.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    public class BlockDiagramWindowShowLinksCommand : ShowDiagramNodesContextLinksCommand<BlockDiagramWindowModel>
    {
        protected override IEnumerable<GraphEdgeViewModel> BuildLinks(ViewModel nodeContextViewModel,
            BlockDiagramWindowModel contextViewModel)
        {
            // Throws InvalidCastException unless the argument is a ShowNodeContextDialogModel.
            var nodeContext = (ShowNodeContextDialogModel)nodeContextViewModel;
            foreach (var entry in nodeContext.Entries)
            {
                // The first edge builder that accepts the entry's relationship view data name is
                // used, and First throws InvalidOperationException if none accepts it. The lookup
                // runs for every entry, even one that matches no node.
                var contextBuilder = DiagramContextService.GetDiagramEdgeBuilders(contextViewModel)
                    .First(c => c.CanBuildContextEdge(entry.RelationshipViewDataFullName));

                var nodeContexts = contextViewModel.Nodes
                    .Where(n => n.SemanticElementId == entry.ContextElementId);

                // Port sub-nodes are searched under every node in Nodes, so an entry whose context
                // element is a port still gets edges anchored at that port.
                var subNodeContext = contextViewModel.Nodes
                    .SelectMany(node => node.GetSubNodes().OfType<PortNodeViewModel>()
                        .Where(n => n.SemanticElementId == entry.ContextElementId));

                // Edges are built once per matching node, so if two nodes carry the same
                // SemanticElementId, each gets its own edges from BuildLinksByExtension.
                foreach (var node in nodeContexts.Concat(subNodeContext))
                {
                    var edges = BuildLinksByExtension(contextBuilder, contextViewModel, entry.DirectionName,
                        entry.RelationshipId, entry.OtherElementId, node);
                    foreach (var graphEdgeViewModel in edges)
                        yield return graphEdgeViewModel;
                }
            }
        }

        /// <summary>
        /// Yields one element-information model per node-context builder, then one
        /// relationship-information model per edge builder. Each model is initialised with InitNew
        /// before its view data name is set.
        /// </summary>
        protected override IEnumerable<ViewModel> GetAvailableBuilderInformation(BlockDiagramWindowModel contextViewModel)
        {
            var nodeContextBuilders = DiagramContextService.GetDiagramNodeContextBuilders(contextViewModel);
            foreach (var builder in nodeContextBuilders)
            {
                var info = new NodeContextElementInformationViewModel();
                info.InitNew();
                info.ViewDataFullName = builder.GetNodeContextViewDataFullName();
                yield return info;
            }

            var edgeBuilders = DiagramContextService.GetDiagramEdgeBuilders(contextViewModel);
            foreach (var builder in edgeBuilders)
            {
                var info = new NodeContextRelationshipInformationViewModel();
                info.InitNew();
                info.ViewDataFullName = builder.GetRelationshipViewDataFullName();
                yield return info;
            }
        }

        protected override IEnumerable<ViewModel> GetNodesSemanticElementInformation(
            BlockDiagramWindowModel contextViewModel)
        {
            // Yields one id model per node from GetNodes, followed directly by one for each port
            // sub-node when the node is a BlockNodeViewModel. Ports under other node kinds are not
            // listed here.
            var nodes = contextViewModel.GetNodes();

            foreach (var node in nodes)
            {
                var info = new NodeContextInformationViewModel();
                info.InitNew();
                info.SemanticElementId = node.SemanticElementId;
                yield return info;

                // handle sub nodes
                if (node is BlockNodeViewModel)
                {
                    foreach (var portNode in node.GetSubNodes().OfType<PortNodeViewModel>())
                    {
                        // A new model is created for each port, so every yielded item is a
                        // distinct object even though the variable is reused.
                        info = new NodeContextInformationViewModel();
                        info.InitNew();
                        info.SemanticElementId = portNode.SemanticElementId;
                        yield return info;
                    }
                }
            }
        }

        /// <summary>
        /// Plain string identifiers the base command uses to pick the diagram services and the
        /// operations it invokes. A rename on the service side is not caught at compile time.
        /// </summary>
        protected override string InsertOperationId => "InsertIntermediaryNodesAndEdges";
        protected override string DiagramServiceId => "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramService";
        protected override string GetContextRelationshipsOperationId => "GetDiagramContextRelationships";
        protected override string DiagramContextCommandsServiceId => "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramContextCommandsService";
    }
}
