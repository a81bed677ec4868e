/*
 * Lets a user add links to a standard port node on a diagram by extending edges from it, as an
 * override set for ShowNodeContextLinksCommand. GetNodeSemanticElementInformation passes the
 * port's semantic element id, and GetAvailableBuilderInformation describes each node-context and
 * edge-context builder known for the diagram. BuildContextLinks takes the selected entries of a
 * ShowNodeContextDialogModel, builds edge view models through each entry's edge builder, and adds
 * them to the caller's list. Service and operation ids are constant strings matching the diagram
 * services.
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
    public class StandardPortNodeViewShowLinksCommand : ShowNodeContextLinksCommand<StandardPortNodeViewModel>
    {
        /// <summary> BuildContextLinks </summary>
        protected override void BuildContextLinks(ViewModel nodeContextViewModel, DiagramViewModel diagramViewModel, StandardPortNodeViewModel contextViewModel, List<GraphEdgeViewModel> linksToInsert)
        {
            // The explicit cast throws InvalidCastException for another model type. Only selected
            // entries are used, so an empty selection adds no links.
            foreach (ShowNodeContextEntryViewModel entry in ((ShowNodeContextDialogModel)nodeContextViewModel).Entries.Where(c => c.IsSelected))
            {
                // Each entry names its edge builder through its relationship view data full name.
                IDiagramEdgeContextBuilder edgeContextBuilder = GetEdgeContextBuilder(diagramViewModel, entry.RelationshipViewDataFullName);
                // Direction, relationship id and other element id from the entry, with this port
                // node, choose the edges built by extension.
                IEnumerable<GraphEdgeViewModel> edgeViewModels = BuildLinksByExtension(edgeContextBuilder, diagramViewModel, entry.DirectionName, entry.RelationshipId, entry.OtherElementId, contextViewModel);
                // Appends without clearing, keeping earlier content and selection order.
                linksToInsert.AddRange(edgeViewModels);
            }
        }

        /// <summary> GetAvailableBuilderInformation </summary>
        protected override IEnumerable<ViewModel> GetAvailableBuilderInformation(DiagramViewModel diagramViewModel)
        {
            // As an iterator this runs lazily on enumeration. Node-builder descriptors come first,
            // then edge-builder descriptors.
            IEnumerable<IDiagramNodeContextBuilder> nodeBuilders = DiagramContextService.GetDiagramNodeContextBuilders(diagramViewModel);
            foreach (IDiagramNodeContextBuilder builder in nodeBuilders)
            {
                // A new model per builder, initialised with InitNew before ViewDataFullName is
                // set.
                NodeContextElementInformationViewModel info = new NodeContextElementInformationViewModel();
                info.InitNew();
                info.ViewDataFullName = builder.GetNodeContextViewDataFullName();
                yield return info;
            }
            // The edge builder query runs only after all node descriptors have been yielded.
            IEnumerable<IDiagramEdgeContextBuilder> edgeBuilders = DiagramContextService.GetDiagramEdgeBuilders(diagramViewModel);
            foreach (IDiagramEdgeContextBuilder builder in edgeBuilders)
            {
                // The yielded relationship view data full name is the key BuildContextLinks later
                // uses to look up the builder.
                NodeContextRelationshipInformationViewModel info = new NodeContextRelationshipInformationViewModel();
                info.InitNew();
                info.ViewDataFullName = builder.GetRelationshipViewDataFullName();
                yield return info;
            }
        }

        /// <summary> GetNodeSemanticElementInformation </summary>
        protected override ViewModel GetNodeSemanticElementInformation(StandardPortNodeViewModel contextViewModel)
        {
            // Holds only the port's SemanticElementId, identifying the element whose context
            // relationships are requested.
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
