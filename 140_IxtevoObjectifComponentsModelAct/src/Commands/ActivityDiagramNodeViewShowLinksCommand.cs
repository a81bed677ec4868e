/*
 * Adds links from an activity diagram node for the relationships the user selects in a
 * ShowNodeContextDialogModel. Unlike the context command, BuildContextLinks creates no nodes: each
 * selected entry only yields edges between the current node and the entry's other element. The
 * builder information, the semantic element information and the service and operation ids match
 * the context command, so both query and insert through the same operations.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
  public class ActivityDiagramNodeViewShowLinksCommand :
    ShowNodeContextLinksCommand
        <ActivityDiagramNodeViewModel
        >
    {
        /// <summary>
        /// Appends to the caller's linksToInsert list rather than replacing it, so edges from every
        /// selected entry accumulate in entry order.
        /// </summary>
        protected override void BuildContextLinks(
            ViewModel nodeContextViewModel, DiagramViewModel diagramViewModel, ActivityDiagramNodeViewModel contextViewModel, List<GraphEdgeViewModel> linksToInsert)
        {
            // The cast requires a ShowNodeContextDialogModel or throws an InvalidCastException.
            // Only selected entries produce links.
            foreach (var entry in  ((ShowNodeContextDialogModel)nodeContextViewModel).Entries.Where(c => c.IsSelected))
            {
                // The edge builder is looked up by the entry's relationship view data name and
                // then passed into BuildLinksByExtension.
                IDiagramEdgeContextBuilder builder = GetEdgeContextBuilder(diagramViewModel, entry.RelationshipViewDataFullName);

                // One entry can yield several edges, or none, and all of them are added with
                // AddRange.
                IEnumerable<GraphEdgeViewModel> edgeViewModels =
                    BuildLinksByExtension(builder, diagramViewModel, entry.DirectionName, entry.RelationshipId, entry.OtherElementId, contextViewModel);
                
                linksToInsert.AddRange(edgeViewModels);
            }
        }

        /// <summary>
        /// Lazily yields node context element kinds first, then relationship kinds from the edge
        /// builders, in builder order.
        /// </summary>
        protected override IEnumerable<ViewModel> GetAvailableBuilderInformation(DiagramViewModel diagramViewModel)
        {
            var nodeContextBuilders = DiagramContextService.GetDiagramNodeContextBuilders(diagramViewModel);
            foreach (var nodeContextBuilder in nodeContextBuilders)
            {
                var elementInformation = new NodeContextElementInformationViewModel();
                elementInformation.InitNew(null);
                elementInformation.ViewDataFullName = nodeContextBuilder.GetNodeContextViewDataFullName();
                yield return elementInformation;
            }

            var availableBuilders = DiagramContextService.GetDiagramEdgeBuilders(diagramViewModel);
            foreach (var availableBuilder in availableBuilders)
            {
                string relationshipViewDataFullName = availableBuilder.GetRelationshipViewDataFullName();
                // ChildPackagesRelationship builders are excluded, as in the context command.
                if (relationshipViewDataFullName != "ChildPackagesRelationship")
                {
                    var relationshipInformation = new NodeContextRelationshipInformationViewModel();
                    relationshipInformation.InitNew(null);
                    relationshipInformation.ViewDataFullName = relationshipViewDataFullName;
                    yield return relationshipInformation;
                }
            }
        }

        protected override ViewModel GetNodeSemanticElementInformation(ActivityDiagramNodeViewModel contextViewModel)
        {
            var information = new NodeContextInformationViewModel();
            information.InitNew(null);
            // The semantic element id of the node is the only value set on the information model.
            information.SemanticElementId = contextViewModel.SemanticElementId;
            return information;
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
}
