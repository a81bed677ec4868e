/*
 * Builds a requirement node's context for a diagram through the hooks of ShowNodeContextCommand.
 * It lists the available node and edge builders and wraps the node's semantic element id. It then
 * turns the entries a user selected in the context dialog into nodes and links to insert. Fixed
 * service and operation identifiers are handed to the base class through property overrides.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
   [CommandPosition(500)]
   public class RequirementNodeViewShowContextCommand : ShowNodeContextCommand<RequirementNodeViewModel>
   {
      protected override void BuildContext(
          DiagramViewModel diagramViewModel,
          ViewModel nodeContextViewModel,
          RequirementNodeViewModel contextViewModel,
          List<KeyValuePair<GraphNodeViewModel, Direction>> nodesToInsert,
          List<GraphEdgeViewModel> linksToInsert)
      {
         Direction direction;

         // nodeContextViewModel must be a ShowNodeContextDialogModel, or the cast throws.
         // Unselected entries are skipped, so with no selection both lists stay exactly as passed
         // in.
         foreach (var selectedEntry in ((ShowNodeContextDialogModel)nodeContextViewModel).Entries.Where(c => c.IsSelected))
         {
            // The out parameter sets direction fresh for each entry from its DirectionName; the
            // one variable is reused across iterations.
            var node = BuildNodeByExtension(
                diagramViewModel, selectedEntry.OtherElementViewDataFullName, selectedEntry.OtherElementId, selectedEntry.DirectionName, out direction);

            // Each selected entry adds one node and then one edge, so index i of nodesToInsert
            // matches index i of linksToInsert; two selected entries grow each list by two.
            nodesToInsert.Add(new KeyValuePair<GraphNodeViewModel, Direction>(node, direction));
            // The edge joins the requirement node to the node just built, using the entry's
            // relationship view data name, direction and relationship id.
            var edge = BuildEdgeByExtension(
                diagramViewModel, contextViewModel, node, selectedEntry.RelationshipViewDataFullName, selectedEntry.DirectionName, selectedEntry.RelationshipId);

            linksToInsert.Add(edge);
         }
      }

      /// <summary>
      /// Runs lazily through yield: no builder is queried until the result is enumerated, and every
      /// node-builder entry comes before any edge-builder entry.
      /// </summary>
      protected override IEnumerable<ViewModel> GetAvailableBuilderInformation(DiagramViewModel diagramViewModel)
      {
         var nodeBuilders = DiagramContextService.GetDiagramNodeContextBuilders(diagramViewModel);

         foreach (var nodeBuilder in nodeBuilders)
         {
            var node = new NodeContextElementInformationViewModel();
            // InitNew runs first, so ViewDataFullName is set on an entry that has already been
            // initialized; the edge entries below follow the same order.
            node.InitNew();
            node.ViewDataFullName = nodeBuilder.GetNodeContextViewDataFullName();
            yield return node;
         }

         var edgeBuilders = DiagramContextService.GetDiagramEdgeBuilders(diagramViewModel);

         foreach (var edgeBuilder in edgeBuilders)
         {
            var edge = new NodeContextRelationshipInformationViewModel();
            edge.InitNew();
            edge.ViewDataFullName = edgeBuilder.GetRelationshipViewDataFullName();
            yield return edge;
         }
      }

      protected override ViewModel GetNodeSemanticElementInformation(RequirementNodeViewModel contextViewModel)
      {
         // Only the requirement node's semantic element id is copied into the new information
         // model.
         ViewModel viewModel = new NodeContextInformationViewModel();
         viewModel.InitNew();
         var elementId = contextViewModel.SemanticElementId;

         ((NodeContextInformationViewModel)viewModel).SemanticElementId = elementId;

         return viewModel;
      }

      /// <summary>
      /// This getter and the three that follow return constant identifiers, so renaming a service
      /// or an operation means changing these strings.
      /// </summary>
      protected override string DiagramContextCommandsServiceId
      {
         get { return "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramContextCommandsService"; }
      }

      protected override string GetContextRelationshipsOperationId
      {
         get { return "GetContextRelationships"; }
      }

      protected override string DiagramServiceId
      {
         get { return "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramService"; }
      }

      protected override string InsertOperationId
      {
         get { return "InsertIntermediaryNodesAndEdges"; }
      }
   }
}
