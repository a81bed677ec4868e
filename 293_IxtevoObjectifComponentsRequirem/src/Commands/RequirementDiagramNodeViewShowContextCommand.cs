/*
 * Shows the context of a requirement diagram node. For each entry the user selects in the node
 * context dialog, it adds a neighbouring node and an edge from the requirement node to it. The
 * overrides supply what the base ShowNodeContextCommand works with: the node and edge builder
 * information offered for selection, and the semantic element of the node. They also supply the
 * ids of the diagram context commands service with its GetContextRelationships operation, and of
 * the diagram service with its InsertIntermediaryNodesAndEdges operation.
 */
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    [CommandPositionAttribute(300)]
    public class RequirementDiagramNodeViewShowContextCommand : ShowNodeContextCommand<RequirementDiagramNodeViewModel>
    {
        /// <summary>
        /// nodeContextViewModel must be a ShowNodeContextDialogModel; for any other type the as
        /// cast gives null and reading Entries throws. The two output lists grow in step, so with
        /// three selected entries the second edge links the requirement node to the second node.
        /// </summary>
        protected override void BuildContext(DiagramViewModel diagramViewModel, ViewModel nodeContextViewModel, RequirementDiagramNodeViewModel contextViewModel, List<KeyValuePair<GraphNodeViewModel, Direction>> nodesToInsert, List<GraphEdgeViewModel> linksToInsert)
        {
            // only the selected objects are processed
            foreach (var entry in (nodeContextViewModel as ShowNodeContextDialogModel).Entries.Where(c => c.IsSelected))
            {
                Direction direction;
                // The node is built from the entry's element view data name, element id and
                // direction name. The direction found for it comes back through the out parameter
                // and is stored with the node.
                GraphNodeViewModel intermediary = BuildNodeByExtension(diagramViewModel, entry.OtherElementViewDataFullName, entry.OtherElementId, entry.DirectionName, out direction);
                nodesToInsert.Add(new KeyValuePair<GraphNodeViewModel, Direction>(intermediary, direction));
                // The edge runs from contextViewModel to the node just built, using the entry's
                // relationship view data name, direction name and relationship id.
                GraphEdgeViewModel newEdge = BuildEdgeByExtension(diagramViewModel, contextViewModel, intermediary, entry.RelationshipViewDataFullName, entry.DirectionName, entry.RelationshipId);
                linksToInsert.Add(newEdge);
            }

        }

        /// <summary>
        /// Yields element information for every node context builder of the diagram first, then
        /// relationship information for the edge builders. Being an iterator, it calls
        /// DiagramContextService only when the result is enumerated, and again on each new
        /// enumeration.
        /// </summary>
        protected override IEnumerable<ViewModel> GetAvailableBuilderInformation(DiagramViewModel diagramViewModel)
        {
            var builders = DiagramContextService.GetDiagramNodeContextBuilders(diagramViewModel);
            foreach (var builder in builders)
            {
                var information = new NodeContextElementInformationViewModel();
                information.InitNew();
                information.ViewDataFullName = builder.GetNodeContextViewDataFullName();
                yield return information;
            }

            // iterate through the edge builders of the disgram and only output the ones that could be relevant
            var edgeBuilders = DiagramContextService.GetDiagramEdgeBuilders(diagramViewModel);
            foreach (var builder in edgeBuilders)
            {
                var relationship = builder.GetRelationshipViewDataFullName();
                if (relationship != "ChildPackagesRelationship") // this edge builder is for ui constraints when creating child systems
                {
                    var information = new NodeContextRelationshipInformationViewModel();
                    information.InitNew();
                    information.ViewDataFullName = relationship;
                    yield return information;
                }
            }
        }

        /// <summary>
        /// Only the node's SemanticElementId is carried over, into a fresh
        /// NodeContextInformationViewModel. As with the builder information, InitNew runs before
        /// the property is set.
        /// </summary>
        protected override ViewModel GetNodeSemanticElementInformation(RequirementDiagramNodeViewModel contextViewModel)
        {
            var nodeContextVM = new NodeContextInformationViewModel();
            nodeContextVM.InitNew();
            nodeContextVM.SemanticElementId = contextViewModel.SemanticElementId;
            return nodeContextVM;
        }

        /// <summary>
        /// The four id properties return fixed strings naming the services and operations used for
        /// this command, so changing one redirects that call.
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
