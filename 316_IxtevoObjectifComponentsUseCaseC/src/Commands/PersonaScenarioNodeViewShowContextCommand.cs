/*
 * Brings the surrounding elements of a persona-scenario node into a diagram. The base
 * ShowNodeContextCommand calls the hooks defined here. GetNodeSemanticElementInformation
 * identifies the node, and GetAvailableBuilderInformation describes the node and edge builders
 * registered for the diagram. BuildContext turns each selected dialog entry into a new node plus a
 * connecting edge. The four properties return fixed service and operation names.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    public class PersonaScenarioNodeViewShowContextCommand : ShowNodeContextCommand<PersonaScenarioNodeViewModel>
    {
        /// <summary>
        /// nodeContextViewModel must be a ShowNodeContextDialogModel; otherwise the as-cast yields
        /// null and reading Entries throws. Only entries with IsSelected set are used, and an empty
        /// selection leaves both lists untouched.
        /// </summary>
        protected override void BuildContext(DiagramViewModel diagramViewModel, ViewModel nodeContextViewModel, PersonaScenarioNodeViewModel contextViewModel, List<KeyValuePair<GraphNodeViewModel, Direction>> nodesToInsert, List<GraphEdgeViewModel> linksToInsert)
        {
            // build elements and links specific to this node
            foreach (ShowNodeContextEntryViewModel entry in (nodeContextViewModel as ShowNodeContextDialogModel).Entries.Where(c => c.IsSelected))
            {
                Direction direction;
                // The extension call returns the built node and, through direction, the direction
                // derived from the entry's DirectionName; the two are stored together as one pair.
                GraphNodeViewModel nodeViewModel = BuildNodeByExtension(diagramViewModel, entry.OtherElementViewDataFullName, entry.OtherElementId,
                    entry.DirectionName, out direction);
                nodesToInsert.Add(new KeyValuePair<GraphNodeViewModel, Direction>(nodeViewModel, direction));
                // The edge joins the context node to the node just built, so each selected entry
                // adds exactly one node and one edge; three selected entries give three of each.
                GraphEdgeViewModel edgeViewModel = BuildEdgeByExtension(diagramViewModel, contextViewModel, nodeViewModel,
                    entry.RelationshipViewDataFullName, entry.DirectionName, entry.RelationshipId);
                linksToInsert.Add(edgeViewModel);
            }
        }

        /// <summary>
        /// This is an iterator: nothing runs until the result is enumerated, and the edge builders
        /// are queried only after every node builder has been yielded. With two node builders and
        /// three edge builders, the sequence is two element infos followed by three relationship
        /// infos.
        /// </summary>
        protected override IEnumerable<ViewModel> GetAvailableBuilderInformation(DiagramViewModel diagramViewModel)
        {
            IEnumerable<IDiagramNodeContextBuilder> diagramNodeContextBuilders = DiagramContextService.GetDiagramNodeContextBuilders(diagramViewModel);
            foreach (IDiagramNodeContextBuilder diagramNodeContextBuilder in diagramNodeContextBuilders)
            {
                NodeContextElementInformationViewModel nodeContextElementInformationViewModel = new NodeContextElementInformationViewModel();
                // Each info object is initialised with InitNew before its ViewDataFullName is
                // assigned, and every info created in this class follows that order.
                nodeContextElementInformationViewModel.InitNew();
                nodeContextElementInformationViewModel.ViewDataFullName = diagramNodeContextBuilder.GetNodeContextViewDataFullName();
                yield return nodeContextElementInformationViewModel;
            }
            IEnumerable<IDiagramEdgeContextBuilder> diagramEdgeContextBuilders = DiagramContextService.GetDiagramEdgeBuilders(diagramViewModel);
            foreach (var diagramEdgeContextBuilder in diagramEdgeContextBuilders)
            {
                NodeContextRelationshipInformationViewModel nodeContextRelationshipInformationViewModel = new NodeContextRelationshipInformationViewModel();
                nodeContextRelationshipInformationViewModel.InitNew();
                nodeContextRelationshipInformationViewModel.ViewDataFullName = diagramEdgeContextBuilder.GetRelationshipViewDataFullName();
                yield return nodeContextRelationshipInformationViewModel;
            }
        }

        protected override ViewModel GetNodeSemanticElementInformation(PersonaScenarioNodeViewModel contextViewModel)
        {
            NodeContextInformationViewModel nodeContextInformationViewModel = new NodeContextInformationViewModel();
            nodeContextInformationViewModel.InitNew();
            // Only the semantic element id is carried over from the node.
            nodeContextInformationViewModel.SemanticElementId = contextViewModel.SemanticElementId;
            return nodeContextInformationViewModel;
        }

        /// <summary>
        /// These four properties return constant strings on every read, and the ShowLinks command
        /// for the same node returns identical values.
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
    }
}
