/*
 * Provides show-links commands for flow port nodes, flow port part nodes, standard port part nodes
 * and internal block diagram windows, each binding a generic base command to its target view model
 * type. The node commands read the selected entries of a ShowNodeContextDialogModel, pick an edge
 * context builder for each entry by relationship view data name, and append the built links to a
 * list the caller owns. The window command does the same work lazily, across every node and
 * sub-node whose semantic element matches an entry. Each class also lists the node and edge
 * builders available for the diagram. Each also names, as strings, the service and operation ids
 * the base class uses to fetch context relationships and insert the result.
 */
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    /// <summary>
    /// Show-links command for a flow port node; apart from its target type, it differs from
    /// FlowPortPartNodeViewShowLinksCommand only by overriding CanExecute.
    /// </summary>
    public class FlowPortNodeViewShowLinksCommand : ShowNodeContextLinksCommand<FlowPortNodeViewModel>
    {

        /// <summary>
        /// Fills linksToInsert in place rather than returning links. nodeContextViewModel must be a
        /// ShowNodeContextDialogModel, otherwise the cast throws InvalidCastException. Unselected
        /// entries are skipped, so with nothing selected the list is left unchanged.
        /// </summary>
        protected override void BuildContextLinks(ViewModel nodeContextViewModel, DiagramViewModel diagramViewModel, FlowPortNodeViewModel contextViewModel, List<GraphEdgeViewModel> linksToInsert)
        {

            foreach (var contextElement in ((ShowNodeContextDialogModel)nodeContextViewModel).Entries.Where(c => c.IsSelected))
            {
                // The builder is chosen by the entry's relationship view data full name.
                // Direction, relationship id and other element id from the same entry then drive
                // BuildLinksByExtension for this single node.
                var contextBuilder = GetEdgeContextBuilder(diagramViewModel, contextElement.RelationshipViewDataFullName);
                var links = BuildLinksByExtension(contextBuilder, diagramViewModel, contextElement.DirectionName, contextElement.RelationshipId, contextElement.OtherElementId, contextViewModel);
                // AddRange enumerates the built links at once, so they are all in the caller's
                // list before the method returns.
                linksToInsert.AddRange(links);
            }
        }
        /// <summary>
        /// Because this is an iterator, nothing is queried until the caller enumerates it, and each
        /// enumeration asks DiagramContextService again. Element entries for every node context
        /// builder come first, then relationship entries for every edge builder; each carries only
        /// its builder's view data full name.
        /// </summary>
        protected override IEnumerable<ViewModel> GetAvailableBuilderInformation(DiagramViewModel diagramViewModel)
        {
            var contextBuilders = DiagramContextService.GetDiagramNodeContextBuilders(diagramViewModel);

            foreach (var contextBuilder in contextBuilders)
            {
                var nodeContextInformation = new NodeContextElementInformationViewModel();
                nodeContextInformation.InitNew();
                nodeContextInformation.ViewDataFullName = contextBuilder.GetNodeContextViewDataFullName();
                yield return nodeContextInformation;
            }

            var edgeContextBuilders = DiagramContextService.GetDiagramEdgeBuilders(diagramViewModel);
            foreach (var contextBuilder in edgeContextBuilders)
            {
                var nodeContextInformation = new NodeContextRelationshipInformationViewModel();
                nodeContextInformation.InitNew();
                nodeContextInformation.ViewDataFullName = contextBuilder.GetRelationshipViewDataFullName();
                yield return nodeContextInformation;
            }
        }

        /// <summary>
        /// These service and operation ids are handed to the base class as plain strings, so the
        /// compiler checks none of them.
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
        /// <summary>
        /// Wraps only the node's SemanticElementId in a fresh NodeContextInformationViewModel. As
        /// with every information object in this file, InitNew runs before any property is set.
        /// </summary>
        protected override ViewModel GetNodeSemanticElementInformation(FlowPortNodeViewModel contextViewModel)
        {
            var nodeContextInformation = new NodeContextInformationViewModel();
            nodeContextInformation.InitNew();
            nodeContextInformation.SemanticElementId = contextViewModel.SemanticElementId;
            return nodeContextInformation;
        }
        /// <summary>
        /// Enabled only for a non-null node whose parent view model is a DiagramViewModel; a node
        /// under any other parent disables the command.
        /// </summary>
        public override bool CanExecute(FlowPortNodeViewModel contextViewModel)
        {
            return contextViewModel != null && contextViewModel.ParentViewModel is DiagramViewModel;
        }
    }


    /// <summary>
    /// Show-links command for a whole internal block diagram window: instead of one node, it builds
    /// links for every node whose semantic element matches a dialog entry.
    /// </summary>
    public class InternalBlockDiagramWindowShowLinksCommand : ShowDiagramNodesContextLinksCommand<InternalBlockDiagramWindowModel>
    {
        /// <summary>
        /// Unlike the node commands, every entry is processed whether or not IsSelected is set, and
        /// links are yielded lazily rather than added to a list. The cast requires a
        /// ShowNodeContextDialogModel.
        /// </summary>
        protected override IEnumerable<GraphEdgeViewModel> BuildLinks(ViewModel nodeContextViewModel, InternalBlockDiagramWindowModel contextViewModel)
        {
            ShowNodeContextDialogModel contextDialogModel = (ShowNodeContextDialogModel)nodeContextViewModel;

            foreach (var entry in contextDialogModel.Entries)
            {
                // The edge builder list is fetched again on every pass of the entry loop.
                var contextBuilders = DiagramContextService.GetDiagramEdgeBuilders(contextViewModel);

                // First throws InvalidOperationException if no edge builder accepts the entry's
                // relationship view data full name. That ends the enumeration at this entry, after
                // links for earlier entries have already been yielded.
                IDiagramEdgeContextBuilder contextBuilder = contextBuilders.First(c => c.CanBuildContextEdge(entry.RelationshipViewDataFullName));

                // Top-level nodes whose semantic element is the entry's context element.
                var semanticElementNodes = contextViewModel.Nodes.Where(n => n.SemanticElementId == entry.ContextElementId);

                // Also matches sub-nodes returned by each top-level node's GetSubNodes, so an
                // element drawn inside another node is covered too.
                var subNodes = contextViewModel.Nodes.SelectMany((node) => node.GetSubNodes().Where((n) => n.SemanticElementId == entry.ContextElementId));

                // One BuildLinksByExtension call per matching node. For example, if element X sits
                // on two top-level nodes and inside one sub-node, the call runs three times for
                // that entry and all resulting links are yielded. An entry with no matching node
                // yields nothing.
                foreach (var contextNode in semanticElementNodes.Concat(subNodes))
                {
                    var links = BuildLinksByExtension(contextBuilder, contextViewModel, entry.DirectionName, entry.RelationshipId, entry.OtherElementId, contextNode);
                    foreach (var link in links)
                        yield return link;
                }
            }
        }
        /// <summary>
        /// Same builder listing as in the node commands, but the builders are looked up for the
        /// window model rather than for a DiagramViewModel.
        /// </summary>
        protected override IEnumerable<ViewModel> GetAvailableBuilderInformation(InternalBlockDiagramWindowModel contextViewModel)
        {
            var contextBuilders = DiagramContextService.GetDiagramNodeContextBuilders(contextViewModel);

            foreach (var contextBuilder in contextBuilders)
            {
                var nodeContextInformation = new NodeContextElementInformationViewModel();
                nodeContextInformation.InitNew();
                nodeContextInformation.ViewDataFullName = contextBuilder.GetNodeContextViewDataFullName();
                yield return nodeContextInformation;
            }

            var edgeContextBuilders = DiagramContextService.GetDiagramEdgeBuilders(contextViewModel);
            foreach (var contextBuilder in edgeContextBuilders)
            {
                var nodeContextInformation = new NodeContextRelationshipInformationViewModel();
                nodeContextInformation.InitNew();
                nodeContextInformation.ViewDataFullName = contextBuilder.GetRelationshipViewDataFullName();
                yield return nodeContextInformation;
            }
        }
        /// <summary>
        /// Yields one information object per top-level node, followed directly by one per sub-node
        /// of that node. Ids are not de-duplicated, so an element shown twice is reported twice.
        /// </summary>
        protected override IEnumerable<ViewModel> GetNodesSemanticElementInformation(InternalBlockDiagramWindowModel contextViewModel)
        {
            var nodes = contextViewModel.GetNodes();

            foreach (var node in nodes)
            {
                var nodeContextInformation = new NodeContextInformationViewModel();
                nodeContextInformation.InitNew();
                nodeContextInformation.SemanticElementId = node.SemanticElementId;
                yield return nodeContextInformation;

                foreach (var n in node.GetSubNodes())
                {
                    // A new object is created for each sub-node rather than reusing the one just
                    // yielded, because the caller may still hold that earlier instance.
                    nodeContextInformation = new NodeContextInformationViewModel();
                    nodeContextInformation.InitNew();
                    nodeContextInformation.SemanticElementId = n.SemanticElementId;
                    yield return nodeContextInformation;
                }
            }
        }

        protected override string InsertOperationId
        {
            get
            {
                return "InsertIntermediaryNodesAndEdges";
            }
        }
        protected override string DiagramServiceId
        {
            get
            {
                return "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramService";
            }
        }

        /// <summary>
        /// Unlike the node commands, the window reads its relationships through a dedicated
        /// operation, on the block diagram context commands service named below.
        /// </summary>
        protected override string GetContextRelationshipsOperationId
        {
            get
            {
                return "GetInternalBlockDiagramContextRelationships";
            }
        }

        protected override string DiagramContextCommandsServiceId
        {
            get
            {
                return "Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockDiagramContextCommandsService";
            }
        }

    }

    /// <summary>
    /// Show-links command for a flow port part node. It uses the same services and operations as
    /// the flow port node command, but keeps the base CanExecute.
    /// </summary>
    public class FlowPortPartNodeViewShowLinksCommand : ShowNodeContextLinksCommand<FlowPortPartNodeViewModel>
    {

        /// <summary>
        /// Same flow as the flow port node version: only selected entries are used, with one edge
        /// builder per entry and the links appended to the caller's list.
        /// </summary>
        protected override void BuildContextLinks(ViewModel nodeContextViewModel, DiagramViewModel diagramViewModel, FlowPortPartNodeViewModel contextViewModel, List<GraphEdgeViewModel> linksToInsert)
        {

            foreach (var contextElement in ((ShowNodeContextDialogModel)nodeContextViewModel).Entries.Where(c => c.IsSelected))
            {
                var contextBuilder = GetEdgeContextBuilder(diagramViewModel, contextElement.RelationshipViewDataFullName);
                var links = BuildLinksByExtension(contextBuilder, diagramViewModel, contextElement.DirectionName, contextElement.RelationshipId, contextElement.OtherElementId, contextViewModel);
                linksToInsert.AddRange(links);
            }
        }

        protected override IEnumerable<ViewModel> GetAvailableBuilderInformation(DiagramViewModel diagramViewModel)
        {
            var contextBuilders = DiagramContextService.GetDiagramNodeContextBuilders(diagramViewModel);

            foreach (var contextBuilder in contextBuilders)
            {
                var nodeContextInformation = new NodeContextElementInformationViewModel();
                nodeContextInformation.InitNew();
                nodeContextInformation.ViewDataFullName = contextBuilder.GetNodeContextViewDataFullName();
                yield return nodeContextInformation;
            }

            var edgeContextBuilders = DiagramContextService.GetDiagramEdgeBuilders(diagramViewModel);
            foreach (var contextBuilder in edgeContextBuilders)
            {
                var nodeContextInformation = new NodeContextRelationshipInformationViewModel();
                nodeContextInformation.InitNew();
                nodeContextInformation.ViewDataFullName = contextBuilder.GetRelationshipViewDataFullName();
                yield return nodeContextInformation;
            }
        }

        protected override ViewModel GetNodeSemanticElementInformation(FlowPortPartNodeViewModel contextViewModel)
        {
            var nodeContextInformation = new NodeContextInformationViewModel();
            nodeContextInformation.InitNew();
            nodeContextInformation.SemanticElementId = contextViewModel.SemanticElementId;
            return nodeContextInformation;
        }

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


    /// <summary>
    /// Show-links command for a standard port part node. Unlike the flow port commands, it names
    /// the block diagram context commands service, while keeping the GetContextRelationships
    /// operation.
    /// </summary>
    public class StandardPortPartNodeViewShowLinksCommand : ShowNodeContextLinksCommand<StandardPortPartNodeViewModel>
    {

        protected override void BuildContextLinks(ViewModel nodeContextViewModel, DiagramViewModel diagramViewModel, StandardPortPartNodeViewModel contextViewModel, List<GraphEdgeViewModel> linksToInsert)
        {

            foreach (var contextElement in ((ShowNodeContextDialogModel)nodeContextViewModel).Entries.Where(c => c.IsSelected))
            {
                var contextBuilder = GetEdgeContextBuilder(diagramViewModel, contextElement.RelationshipViewDataFullName);
                var links = BuildLinksByExtension(contextBuilder, diagramViewModel, contextElement.DirectionName, contextElement.RelationshipId, contextElement.OtherElementId, contextViewModel);
                linksToInsert.AddRange(links);
            }
        }

        protected override IEnumerable<ViewModel> GetAvailableBuilderInformation(DiagramViewModel diagramViewModel)
        {
            var contextBuilders = DiagramContextService.GetDiagramNodeContextBuilders(diagramViewModel);

            foreach (var contextBuilder in contextBuilders)
            {
                var nodeContextInformation = new NodeContextElementInformationViewModel();
                nodeContextInformation.InitNew();
                nodeContextInformation.ViewDataFullName = contextBuilder.GetNodeContextViewDataFullName();
                yield return nodeContextInformation;
            }

            var edgeContextBuilders = DiagramContextService.GetDiagramEdgeBuilders(diagramViewModel);
            foreach (var contextBuilder in edgeContextBuilders)
            {
                var nodeContextInformation = new NodeContextRelationshipInformationViewModel();
                nodeContextInformation.InitNew();
                nodeContextInformation.ViewDataFullName = contextBuilder.GetRelationshipViewDataFullName();
                yield return nodeContextInformation;
            }
        }

        protected override ViewModel GetNodeSemanticElementInformation(StandardPortPartNodeViewModel contextViewModel)
        {
            var nodeContextInformation = new NodeContextInformationViewModel();
            nodeContextInformation.InitNew();
            nodeContextInformation.SemanticElementId = contextViewModel.SemanticElementId;
            return nodeContextInformation;
        }

        protected override string DiagramContextCommandsServiceId
        {
            get
            {
                return "Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockDiagramContextCommandsService";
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

        /// <summary>
        /// Every command in this file inserts its links through this same operation of the diagram
        /// service.
        /// </summary>
        protected override string InsertOperationId
        {
            get
            {
                return "InsertIntermediaryNodesAndEdges";
            }
        }


    }
}
