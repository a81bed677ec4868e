/*
 * Shows the surroundings of an activity diagram node. The user picks related elements in a
 * ShowNodeContextDialogModel, and BuildContext turns each selected entry into a new node plus an
 * edge joining it to the current node. GetAvailableBuilderInformation and
 * GetNodeSemanticElementInformation describe the element kinds, the relationship kinds and the
 * semantic element the context query covers. The four id properties name the services and
 * operations the ShowNodeContextCommand base uses to fetch relationships and insert the result.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
  public class ActivityDiagramNodeViewShowContextCommand :
    ShowNodeContextCommand
        <ActivityDiagramNodeViewModel
        >
    {
        /// <summary>
        /// Fills the two lists in step: for each selected entry the node goes into nodesToInsert,
        /// paired with its direction, and its edge goes into linksToInsert, so the i-th edge
        /// belongs to the i-th node.
        /// </summary>
        protected override void BuildContext(DiagramViewModel diagramViewModel, ViewModel nodeContextViewModel, ActivityDiagramNodeViewModel contextViewModel,
                                             List<KeyValuePair<GraphNodeViewModel, Direction>> nodesToInsert, List<GraphEdgeViewModel> linksToInsert)
        {
            Direction direction;

            // The cast requires the context view model to be a ShowNodeContextDialogModel, or an
            // InvalidCastException is thrown. Unselected entries are skipped.
            foreach (var entry in  ((ShowNodeContextDialogModel)nodeContextViewModel).Entries.Where(c => c.IsSelected))
            {
                // BuildNodeByExtension sets direction from the entry's direction name; the single
                // variable is overwritten for each entry before it is stored.
                var nodeViewModel = BuildNodeByExtension(diagramViewModel, entry.OtherElementViewDataFullName, entry.OtherElementId, entry.DirectionName, out direction);
                nodesToInsert.Add(new KeyValuePair<GraphNodeViewModel, Direction>(nodeViewModel,direction));

                // The edge is built after the node because it takes nodeViewModel as its far end.
                var edgeViewModel = BuildEdgeByExtension(diagramViewModel, contextViewModel, nodeViewModel, entry.RelationshipViewDataFullName, entry.DirectionName, entry.RelationshipId);
                linksToInsert.Add(edgeViewModel);
            }
        }


        /// <summary>
        /// As an iterator this runs only when enumerated. It yields one element information per
        /// node context builder, then one relationship information per edge builder.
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
                // Edge builders for ChildPackagesRelationship are left out of the offered
                // relationship kinds.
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
            // Only the semantic element id is copied from the node; the rest of the information
            // model stays as InitNew left it.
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
