/*
 * Shows the context of a requirement block diagram node. For each related element the user selects
 * in the show-context dialog, it adds a new node and an edge joining that node to this one. The
 * base command runs the dialog and the insertion. This class supplies the builders on offer, the
 * semantic element id for the relationship query, and the service and operation names. The node
 * list and the edge list are filled in step, one pair per selected entry, so both lists grow by
 * the same count.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
    using Ixtevo.RiaFramework.RiaDiagram;
    using Ixtevo.RiaFramework.RiaDiagram.Commands;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using System.Collections.Generic;
    using System.Linq;

    [CommandPosition(300)]
    public class RequirementBlockDiagramNodeViewShowContextCommand
        : ShowNodeContextCommand<RequirementBlockDiagramNodeViewModel>
    {
        /// <summary>
        /// This method only appends to the two lists and never clears them. When no entry is
        /// selected, both lists are left untouched.
        /// </summary>
        protected override void BuildContext(
            DiagramViewModel diagramViewModel,
            ViewModel nodeContextViewModel,
            RequirementBlockDiagramNodeViewModel contextViewModel,
            List<KeyValuePair<GraphNodeViewModel, Direction>> nodesToInsert,
            List<GraphEdgeViewModel> linksToInsert)
        {
            var dialogModel = nodeContextViewModel as ShowNodeContextDialogModel;

            var selectedEntries = dialogModel.Entries
                .Where(c => c.IsSelected);

            foreach (var entry in selectedEntries)
            {
                // Builds the node for the entry's other element from its view data name and id.
                // The direction produced here is stored with that node in the next step.
                var nodeViewModel = BuildNodeByExtension(
                    diagramViewModel,
                    entry.OtherElementViewDataFullName,
                    entry.OtherElementId,
                    entry.DirectionName,
                    out var direction);

                nodesToInsert.Add(new KeyValuePair<GraphNodeViewModel, Direction>(
                    nodeViewModel,
                    direction));

                // The edge needs the node just built, so the node must be created first. The edge
                // joins the context node to that node, using the entry's relationship name,
                // direction and id.
                var edgeViewModel = BuildEdgeByExtension(
                    diagramViewModel,
                    contextViewModel,
                    nodeViewModel,
                    entry.RelationshipViewDataFullName,
                    entry.DirectionName,
                    entry.RelationshipId);

                linksToInsert.Add(edgeViewModel);
            }
        }

        /// <summary>
        /// Yields node builder entries first, then edge builder entries. Because this is an
        /// iterator, the builders are only read when the base enumerates it.
        /// </summary>
        protected override IEnumerable<ViewModel> GetAvailableBuilderInformation(DiagramViewModel diagramViewModel)
        {
            var nodeBuilders = DiagramContextService.GetDiagramNodeContextBuilders(
                diagramViewModel);

            foreach (var nodeBuilder in nodeBuilders)
            {
                var elementInfo = new NodeContextElementInformationViewModel();
                elementInfo.InitNew();
                elementInfo.ViewDataFullName = nodeBuilder.GetNodeContextViewDataFullName();
                yield return elementInfo;
            }

            var edgeBuilders = DiagramContextService.GetDiagramEdgeBuilders(
                diagramViewModel);

            foreach (var edgeBuilder in edgeBuilders)
            {
                var fullName = edgeBuilder.GetRelationshipViewDataFullName();
                // Exact, case-sensitive comparison. Matching edge builders are left out of the
                // list, so that relationship is never offered.
                if (fullName == "ChildPackagesRelationship")
                {
                    // do not enable extension of packages
                    continue;
                }
                var relationshipInfo = new NodeContextRelationshipInformationViewModel();
                relationshipInfo.InitNew();
                relationshipInfo.ViewDataFullName = fullName;
                yield return relationshipInfo;
            }
        }

        /// <summary>
        /// Only the semantic element id is sent; it identifies whose relationships are listed.
        /// </summary>
        protected override ViewModel GetNodeSemanticElementInformation(
            RequirementBlockDiagramNodeViewModel contextViewModel)
        {
            var elementInfo = new NodeContextInformationViewModel();
            elementInfo.InitNew();
            elementInfo.SemanticElementId = contextViewModel.SemanticElementId;
            return elementInfo;
        }
        /// <summary>
        /// These are the names the base uses. This pair lists context relationships; the next pair
        /// inserts the built nodes and edges.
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
