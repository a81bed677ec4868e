/*
 * Lets a user add links to a block node on a diagram by extending edges from it, as an override
 * set for ShowNodeContextLinksCommand. GetNodeSemanticElementInformation supplies the node's
 * semantic element id, and GetAvailableBuilderInformation describes every node-context and
 * edge-context builder registered for the diagram. BuildContextLinks turns each selected entry of
 * a ShowNodeContextDialogModel into edge view models via the edge builder named by that entry and
 * adds them to the caller's list. Service and operation ids are hard-coded strings that must match
 * the diagram services.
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
    public class BlockNodeViewShowLinksCommand : ShowNodeContextLinksCommand<BlockNodeViewModel>
    {
        /// <summary> BuildContextLinks </summary>
        protected override void BuildContextLinks(ViewModel nodeContextViewModel, DiagramViewModel diagramViewModel, BlockNodeViewModel contextViewModel, List<GraphEdgeViewModel> linksToInsert)
        {
            // The cast throws InvalidCastException for any other model type. Unselected entries
            // are ignored, and with nothing selected the list is unchanged.
            foreach (ShowNodeContextEntryViewModel entry in ((ShowNodeContextDialogModel)nodeContextViewModel).Entries.Where(c => c.IsSelected))
            {
                // The builder is looked up per entry by its relationship view data full name.
                IDiagramEdgeContextBuilder edgeContextBuilder = GetEdgeContextBuilder(diagramViewModel, entry.RelationshipViewDataFullName);
                // The entry's direction, relationship id and other element id, plus this block
                // node, determine which edges are built.
                IEnumerable<GraphEdgeViewModel> edgeViewModels = BuildLinksByExtension(edgeContextBuilder, diagramViewModel, entry.DirectionName, entry.RelationshipId, entry.OtherElementId, contextViewModel);
                // Results are appended, never replaced, so existing list content is kept and
                // selection order is preserved.
                linksToInsert.AddRange(edgeViewModels);
            }
        }

        /// <summary> GetAvailableBuilderInformation </summary>
        protected override IEnumerable<ViewModel> GetAvailableBuilderInformation(DiagramViewModel diagramViewModel)
        {
            // Lazy iterator: the service calls run only when the caller enumerates. Node-builder
            // descriptors are yielded first, then edge-builder ones.
            IEnumerable<IDiagramNodeContextBuilder> nodeBuilders = DiagramContextService.GetDiagramNodeContextBuilders(diagramViewModel);
            foreach (IDiagramNodeContextBuilder builder in nodeBuilders)
            {
                // Each descriptor is a new model initialised with InitNew before ViewDataFullName
                // is set.
                NodeContextElementInformationViewModel info = new NodeContextElementInformationViewModel();
                info.InitNew();
                info.ViewDataFullName = builder.GetNodeContextViewDataFullName();
                yield return info;
            }
            // Edge builders are queried only after all node builders have been yielded.
            IEnumerable<IDiagramEdgeContextBuilder> edgeBuilders = DiagramContextService.GetDiagramEdgeBuilders(diagramViewModel);
            foreach (IDiagramEdgeContextBuilder builder in edgeBuilders)
            {
                // The relationship view data full name yielded here is the same key
                // BuildContextLinks uses to find a builder.
                NodeContextRelationshipInformationViewModel info = new NodeContextRelationshipInformationViewModel();
                info.InitNew();
                info.ViewDataFullName = builder.GetRelationshipViewDataFullName();
                yield return info;
            }
        }

        /// <summary> GetNodeSemanticElementInformation </summary>
        protected override ViewModel GetNodeSemanticElementInformation(BlockNodeViewModel contextViewModel)
        {
            // Carries only the node's SemanticElementId, which identifies the element whose
            // context is queried.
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
