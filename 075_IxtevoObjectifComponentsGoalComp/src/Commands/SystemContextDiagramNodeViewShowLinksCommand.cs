/*
 * Supports showing context links for a system-context diagram node. It lists the available node
 * and edge builders, describes the node's semantic element, and turns the entries selected in the
 * dialog into edges. The overrides are called through the ShowNodeContextLinksCommand base, which
 * receives service and operation names from the string properties at the end.
 */
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Commands;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    public class SystemContextDiagramNodeViewShowLinksCommand : ShowNodeContextLinksCommand<SystemContextDiagramNodeViewModel>
    {
        protected override void BuildContextLinks(ViewModel nodeContextViewModel, DiagramViewModel diagramViewModel, SystemContextDiagramNodeViewModel contextViewModel, List<GraphEdgeViewModel> linksToInsert)
        {
            // The cast throws InvalidCastException for any other view model type. Only selected
            // entries produce links, and with none selected linksToInsert is left unchanged.
            foreach (var nodeContextDialogEntry in ((ShowNodeContextDialogModel)nodeContextViewModel).Entries.Where(c => c.IsSelected))
            {
                // The builder is looked up by the entry's relationship view data name. The entry's
                // direction, relationship id and other element id then choose which links get
                // built.
                var builder = GetEdgeContextBuilder(diagramViewModel, nodeContextDialogEntry.RelationshipViewDataFullName);
                var links = BuildLinksByExtension(builder, diagramViewModel, nodeContextDialogEntry.DirectionName, nodeContextDialogEntry.RelationshipId, nodeContextDialogEntry.OtherElementId, contextViewModel);
                linksToInsert.AddRange(links);
            }
        }

        /// <summary>
        /// Iterator method: the services are queried only when the result is enumerated, and again
        /// on every enumeration. Node element entries come before relationship entries.
        /// </summary>
        protected override IEnumerable<ViewModel> GetAvailableBuilderInformation(DiagramViewModel diagramViewModel)
        {
            var nodeBuilders = DiagramContextService.GetDiagramNodeContextBuilders(diagramViewModel);
            foreach (var nodeBuilder in nodeBuilders)
            {
                var elementInformation = new NodeContextElementInformationViewModel();
                elementInformation.InitNew();
                elementInformation.ViewDataFullName = nodeBuilder.GetNodeContextViewDataFullName();
                yield return elementInformation;
            }

            var edgeBuilders = DiagramContextService.GetDiagramEdgeBuilders(diagramViewModel);
            foreach (var edgeBuilder in edgeBuilders)
            {
                // Edge builders for ChildPackagesRelationship are left out. Every other edge
                // builder yields one relationship entry.
                if (edgeBuilder.GetRelationshipViewDataFullName() == "ChildPackagesRelationship") continue;

                var relationshipInformation = new NodeContextRelationshipInformationViewModel();
                relationshipInformation.InitNew();
                relationshipInformation.ViewDataFullName = edgeBuilder.GetRelationshipViewDataFullName();
                yield return relationshipInformation;
            }
        }

        protected override ViewModel GetNodeSemanticElementInformation(SystemContextDiagramNodeViewModel contextViewModel)
        {
            NodeContextInformationViewModel semanticElementInformation = new NodeContextInformationViewModel();
            semanticElementInformation.InitNew();
            // Only the node's semantic element id is copied into the freshly initialized
            // information object.
            var semanticId = contextViewModel.SemanticElementId;
            semanticElementInformation.SemanticElementId = semanticId;
            return semanticElementInformation;
        }

        /// <summary>
        /// These fixed service and operation names go to the base class, so editing a string
        /// changes which operation it addresses.
        /// </summary>
        protected override string DiagramContextCommandsServiceId { get { return "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramContextCommandsService"; } }

        protected override string GetContextRelationshipsOperationId { get { return "GetContextRelationships"; } }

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
