/*
 * Lets a user add links to a block interface node on a diagram by extending edges from it, as an
 * override set for ShowNodeContextLinksCommand. GetNodeSemanticElementInformation sends the node's
 * semantic element id, and GetAvailableBuilderInformation describes every node-context and
 * edge-context builder known for the diagram. BuildContextLinks then reads the user's choices from
 * a ShowNodeContextDialogModel, builds edge view models through the matching edge builder, and
 * collects them in the caller's list. The service and operation ids are fixed strings, so a
 * renamed service or operation must be changed here as well.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    /// <summary>
    /// Command for showing links by edge-extension for semantical elements on a diagram
    /// </summary>
    public class BlockInterfaceNodeViewShowLinksCommand : ShowNodeContextLinksCommand<BlockInterfaceNodeViewModel>
    {
        /// <summary> BuildContextLinks </summary>
        protected override void BuildContextLinks(ViewModel nodeContextViewModel, DiagramViewModel diagramViewModel, BlockInterfaceNodeViewModel contextViewModel, List<GraphEdgeViewModel> linksToInsert)
        {
            // The explicit cast throws InvalidCastException if any other model type is passed.
            // Only entries with IsSelected set are processed. With none selected, linksToInsert is
            // left as it came in.
            foreach (ShowNodeContextEntryViewModel entry in ((ShowNodeContextDialogModel)nodeContextViewModel).Entries.Where(c => c.IsSelected))
            {
                // The entry's relationship view data full name chooses the edge builder, so each
                // selected entry can use a different builder.
                IDiagramEdgeContextBuilder edgeContextBuilder = GetEdgeContextBuilder(diagramViewModel, entry.RelationshipViewDataFullName);
                // Direction, relationship id and the other element's id from the entry, together
                // with this node, decide which edges are built by extension.
                IEnumerable<GraphEdgeViewModel> edgeViewModels = BuildLinksByExtension(edgeContextBuilder, diagramViewModel, entry.DirectionName, entry.RelationshipId, entry.OtherElementId, contextViewModel);
                // Edges are appended in the order the entries were selected and are never cleared
                // here, so links from earlier calls or other entries stay in the list.
                linksToInsert.AddRange(edgeViewModels);
            }
        }

        /// <summary> GetAvailableBuilderInformation </summary>
        protected override IEnumerable<ViewModel> GetAvailableBuilderInformation(DiagramViewModel diagramViewModel)
        {
            // This is an iterator, so the context service is only queried when the result is
            // enumerated. All node-builder descriptors come before any edge-builder descriptor.
            IEnumerable<IDiagramNodeContextBuilder> nodeBuilders = DiagramContextService.GetDiagramNodeContextBuilders(diagramViewModel);
            foreach (IDiagramNodeContextBuilder builder in nodeBuilders)
            {
                // A fresh view model per builder, set up with InitNew before its only field is
                // filled.
                NodeContextElementInformationViewModel info = new NodeContextElementInformationViewModel();
                info.InitNew();
                info.ViewDataFullName = builder.GetNodeContextViewDataFullName();
                yield return info;
            }
            // Edge builders are listed only after every node builder has been yielded.
            IEnumerable<IDiagramEdgeContextBuilder> edgeBuilders = DiagramContextService.GetDiagramEdgeBuilders(diagramViewModel);
            foreach (IDiagramEdgeContextBuilder builder in edgeBuilders)
            {
                // Each edge builder is described by the full name of its relationship view data,
                // matching what BuildContextLinks later uses to look up a builder.
                NodeContextRelationshipInformationViewModel info = new NodeContextRelationshipInformationViewModel();
                info.InitNew();
                info.ViewDataFullName = builder.GetRelationshipViewDataFullName();
                yield return info;
            }
        }

        /// <summary> GetNodeSemanticElementInformation </summary>
        protected override ViewModel GetNodeSemanticElementInformation(BlockInterfaceNodeViewModel contextViewModel)
        {
            // A new, InitNew-initialised model carrying only the node's SemanticElementId, which
            // identifies the element whose context relationships are requested.
            NodeContextInformationViewModel result = new NodeContextInformationViewModel();
            result.InitNew();
            result.SemanticElementId = contextViewModel.SemanticElementId;
            return result;
        }

        /// <summary> Gets the diagram context commands service Id </summary>
        protected override string DiagramContextCommandsServiceId { get => "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramContextCommandsService"; }

        /// <summary> Gets the Id of the operation to retrieve node context relationships </summary>
        protected override string GetContextRelationshipsOperationId => "GetContextRelationships";

        /// <summary> Gets the diagram service Id </summary>
        protected override string DiagramServiceId => "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramService";

        /// <summary> InsertOperationId </summary>
        protected override string InsertOperationId => "InsertIntermediaryNodesAndEdges";
    }

}
