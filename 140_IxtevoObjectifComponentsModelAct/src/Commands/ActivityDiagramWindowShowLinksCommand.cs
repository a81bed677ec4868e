/*
 * Runs show-links over a whole activity diagram window instead of one node. Every dialog entry is
 * matched to an edge builder and to each diagram node showing the entry's context element, and the
 * resulting edges are streamed out lazily. The command also reports one information view model per
 * node from GetNodes and lists node and edge context builders. Its properties give the
 * ShowDiagramNodesContextLinksCommand base its identifiers, using GetDiagramContextRelationships
 * instead of the single-node operation.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    /// <summary>
    /// ModelActivity : ActivityDiagramWindowShowLinksCommand
    /// </summary>
    /// <remarks>
    /// This expression was generated do not modify its content.
    /// </remarks>
    [CommandPosition(400)]
    public class ActivityDiagramWindowShowLinksCommand : ShowDiagramNodesContextLinksCommand<ActivityDiagramWindowModel>
    {
        #region protected function

        /// <summary>
        /// Lazy iterator: no lookup or building happens until the caller enumerates. Every dialog
        /// entry is used; there is no IsSelected filter here, unlike the single-node commands.
        /// </summary>
        protected override IEnumerable<GraphEdgeViewModel> BuildLinks
        (
              ViewModel                         nodeContextViewModel
            , ActivityDiagramWindowModel    contextViewModel
        )
        {
            var nodeContextDialog = (ShowNodeContextDialogModel)nodeContextViewModel;
            foreach (var entry in nodeContextDialog.Entries)
            {
                // First throws InvalidOperationException when no edge builder reports
                // CanBuildContextEdge for the entry's relationship view data full name. The
                // builder list is requested again for each entry.
                var contextBuilder = DiagramContextService.GetDiagramEdgeBuilders(contextViewModel).First(c => c.CanBuildContextEdge(entry.RelationshipViewDataFullName));
                // Several nodes can show the same semantic element, so one entry yields links for
                // each. For example, two matching nodes with two links each give four links, and
                // no matching node gives none.
                var selectedNodes = contextViewModel.Nodes.Where(n => n.SemanticElementId == entry.ContextElementId);
                foreach (var selectedNode in selectedNodes)
                {
                    var newLinks = BuildLinksByExtension(contextBuilder
                        , contextViewModel
                        , entry.DirectionName
                        , entry.RelationshipId
                        , entry.OtherElementId
                        , selectedNode);

                    // Links are passed on one at a time, in entry order and then node order.
                    foreach (var link in newLinks)
                    {
                        yield return link;
                    }
                }
          
            }
        }
        /// <summary>
        /// Yields one NodeContextInformationViewModel per node from GetNodes, carrying only its
        /// SemanticElementId; nodes showing the same element give repeated ids.
        /// </summary>
        protected override IEnumerable<ViewModel> GetNodesSemanticElementInformation(ActivityDiagramWindowModel contextViewModel)
        {
            var selectedNodes = contextViewModel.GetNodes();
            foreach (var selectedNode in selectedNodes)
            {
                var nodeInformation = new NodeContextInformationViewModel();
                nodeInformation.InitNew(null);
                nodeInformation.SemanticElementId = selectedNode.SemanticElementId;
                yield return nodeInformation;
            }
        }

        /// <summary>
        /// Node context builder entries come first, then relationship entries, and both lists are
        /// re-queried on every enumeration.
        /// </summary>
        protected override IEnumerable<ViewModel> GetAvailableBuilderInformation(ActivityDiagramWindowModel contextViewModel)
        {
            var nodeContextBuilders = DiagramContextService.GetDiagramNodeContextBuilders(contextViewModel);
            foreach (var nodeContextBuilder in nodeContextBuilders)
            {
                var contextViewFullName = new NodeContextElementInformationViewModel();
                contextViewFullName.InitNew(null);
                contextViewFullName.ViewDataFullName = nodeContextBuilder.GetNodeContextViewDataFullName();
                yield return contextViewFullName;
            }

            var edgeContextBuilders = DiagramContextService.GetDiagramEdgeBuilders(contextViewModel);
            foreach (var edgeContextBuilder in edgeContextBuilders)
            {
                var relationshipViewFullName = new NodeContextRelationshipInformationViewModel();
                relationshipViewFullName.InitNew(null);
                relationshipViewFullName.ViewDataFullName = edgeContextBuilder.GetRelationshipViewDataFullName();
                yield return relationshipViewFullName;
            }
        }
    
        #endregion
        #region protected properties

        protected override string InsertOperationId => "InsertIntermediaryNodesAndEdges";

        protected override string DiagramServiceId => "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramService";

        protected override string GetContextRelationshipsOperationId => "GetDiagramContextRelationships";

        protected override string DiagramContextCommandsServiceId => "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramContextCommandsService";

        #endregion
    }
}
