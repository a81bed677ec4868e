/*
 * Supplies the activity final node's show-links command with its node-specific steps. Ticked
 * context dialog entries are turned into edges anchored on this node, and the node's semantic
 * element is described. The diagram's node and edge context builders are listed. The
 * ShowNodeContextLinksCommand base calls these overrides, and the string properties give it fixed
 * service and operation identifiers.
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
    /// ModelActivity : ActivityFinalNodeViewShowLinksCommand
    /// </summary>
    /// <remarks>
    /// This expression was generated do not modify its content.
    /// </remarks>
    [CommandPosition(400)]
    public class ActivityFinalNodeViewShowLinksCommand : ShowNodeContextLinksCommand<ActivityFinalNodeViewModel>
    {
        #region protected function

        /// <summary>
        /// Results go into the caller-supplied linksToInsert list; nothing already in it is
        /// removed, and each selected entry appends its edges in dialog order.
        /// </summary>
        protected override void BuildContextLinks
        (
              ViewModel                      nodeContextViewModel
            , DiagramViewModel               diagramViewModel
            , ActivityFinalNodeViewModel    contextViewModel
            , List<GraphEdgeViewModel>       linksToInsert
        )
        {
            // The cast throws InvalidCastException unless the dialog view model is a
            // ShowNodeContextDialogModel. Only entries with IsSelected equal to true count, so no
            // selection leaves the list as it was.
            foreach (var entry in ((ShowNodeContextDialogModel)nodeContextViewModel).Entries.Where(c => c.IsSelected == true))
            {
                var contextBuilder = GetEdgeContextBuilder(diagramViewModel, entry.RelationshipViewDataFullName);
                // Links come from the entry's direction, relationship id and other element id,
                // with this node as anchor; three selected entries giving one link each add three
                // links.
                var newLinks = BuildLinksByExtension(contextBuilder
                    , diagramViewModel
                    , entry.DirectionName
                    , entry.RelationshipId
                    , entry.OtherElementId
                    , contextViewModel);
                linksToInsert.AddRange(newLinks);
            }
        }

        protected override ViewModel GetNodeSemanticElementInformation(ActivityFinalNodeViewModel contextViewModel)
        {
            var nodeInformation = new NodeContextInformationViewModel();
            nodeInformation.InitNew(null);
            nodeInformation.SemanticElementId = contextViewModel.SemanticElementId;
            return nodeInformation;
        }

        /// <summary>
        /// Iterator: DiagramContextService is only queried once the sequence is enumerated, and
        /// again each time. Element entries for node context builders come before relationship
        /// entries for edge builders.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<ViewModel> GetAvailableBuilderInformation(DiagramViewModel diagramViewModel)
        {
            var nodeContextBuilders = DiagramContextService.GetDiagramNodeContextBuilders(diagramViewModel);
            foreach (var nodeContextBuilder in nodeContextBuilders)
            {
                var contextViewFullName = new NodeContextElementInformationViewModel();
                contextViewFullName.InitNew(null);
                contextViewFullName.ViewDataFullName = nodeContextBuilder.GetNodeContextViewDataFullName();
                yield return contextViewFullName;
            }

            var edgeContextBuilders = DiagramContextService.GetDiagramEdgeBuilders(diagramViewModel);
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

        /// <summary>
        /// Fixed identifiers passed to the base class; this node uses GetContextRelationships,
        /// while the diagram window command uses GetDiagramContextRelationships.
        /// </summary>
        protected override string DiagramContextCommandsServiceId => "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramContextCommandsService";

        protected override string GetContextRelationshipsOperationId => "GetContextRelationships";

        protected override string DiagramServiceId => "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramService";
        protected override string InsertOperationId => "InsertIntermediaryNodesAndEdges";

        #endregion
    }
}
