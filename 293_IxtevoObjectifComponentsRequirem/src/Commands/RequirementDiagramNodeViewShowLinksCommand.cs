/*
 * Shows links of a requirement diagram node. For each entry the user selects in the node context
 * dialog, the edge builder matching the entry's relationship produces edges, and all of them are
 * collected for insertion. Unlike the context command, no nodes are added. The builder
 * information, the semantic element info and the four service and operation ids are produced
 * exactly as in RequirementDiagramNodeViewShowContextCommand, including the same
 * InsertIntermediaryNodesAndEdges operation.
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
    [CommandPositionAttribute(200)]
    public class RequirementDiagramNodeViewShowLinksCommand : ShowNodeContextLinksCommand<RequirementDiagramNodeViewModel>
    {

        /// <summary>
        /// nodeContextViewModel must be a ShowNodeContextDialogModel; the as cast yields null for
        /// any other type, and reading Entries then throws. Entries that are not selected add
        /// nothing.
        /// </summary>
        protected override void BuildContextLinks(ViewModel nodeContextViewModel, DiagramViewModel diagramViewModel, RequirementDiagramNodeViewModel contextViewModel, List<GraphEdgeViewModel> linksToInsert)
        {
            // only the selected objects are processed
            foreach (var entry in (nodeContextViewModel as ShowNodeContextDialogModel).Entries.Where(c => c.IsSelected))
            {
                // The edge builder is chosen by the entry's relationship view data name.
                var edgeBuilder = GetEdgeContextBuilder(diagramViewModel, entry.RelationshipViewDataFullName);
                // One entry can yield several edges, each built from the direction name,
                // relationship id, other element id and the requirement node, so AddRange is used
                // rather than Add.
                IEnumerable<GraphEdgeViewModel> newEdges = BuildLinksByExtension(edgeBuilder, diagramViewModel, entry.DirectionName, entry.RelationshipId, entry.OtherElementId, contextViewModel);
                linksToInsert.AddRange(newEdges);
            }

        }
        /// <summary>
        /// Lists element information for each node context builder, then relationship information
        /// for the edge builders, as separate view models. The iterator defers the
        /// DiagramContextService calls until enumeration.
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
        /// Passes only the node's SemanticElementId, set on a new NodeContextInformationViewModel
        /// after InitNew.
        /// </summary>
        protected override ViewModel GetNodeSemanticElementInformation(RequirementDiagramNodeViewModel contextViewModel)
        {
            var nodeContextVM = new NodeContextInformationViewModel();
            nodeContextVM.InitNew();
            nodeContextVM.SemanticElementId = contextViewModel.SemanticElementId;
            return nodeContextVM;
        }

        /// <summary>
        /// The id properties return fixed strings identical to those of the context command, so
        /// both commands call the same services and operations.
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
