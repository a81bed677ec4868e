/*
 * Lets a persona node show its context links on a diagram. The base command gets builder
 * descriptions from GetAvailableBuilderInformation and the node's semantic element id from
 * GetNodeSemanticElementInformation. It gets service and operation names from the four properties.
 * BuildContextLinks then turns the entries selected in the dialog into graph edges: each entry is
 * resolved to an edge builder by its relationship view-data name, and the built links are appended
 * to the caller's list.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    public class PersonaNodeViewShowLinksCommand : ShowNodeContextLinksCommand<PersonaNodeViewModel>
    {
        protected override void BuildContextLinks(
            ViewModel nodeContextViewModel,
            DiagramViewModel diagramViewModel,
            PersonaNodeViewModel contextViewModel,
            List<GraphEdgeViewModel> linksToInsert)
        {
            // nodeContextViewModel must be a ShowNodeContextDialogModel, otherwise the cast
            // throws. Unselected entries are skipped, so an empty selection leaves linksToInsert
            // unchanged.
            foreach (var entry in ((ShowNodeContextDialogModel) nodeContextViewModel).Entries.Where(
                c => c.IsSelected))
            {
                var extendedGraphEdgeBuilder = GetEdgeContextBuilder(diagramViewModel, entry.RelationshipViewDataFullName);

                var ret =
                    BuildLinksByExtension(extendedGraphEdgeBuilder, diagramViewModel, entry.DirectionName,
                        entry.RelationshipId,
                        entry.OtherElementId, contextViewModel);
                // Results accumulate across entries, and the list is not cleared here, so links
                // the caller already placed in it stay.
                linksToInsert.AddRange(ret);
            }
        }

        /// <summary>
        /// As an iterator, this runs only when enumerated. It yields one element entry per node
        /// context builder first, then one relationship entry per edge builder. Each entry is
        /// initialised with InitNew before its view-data name is set.
        /// </summary>
        protected override IEnumerable<ViewModel> GetAvailableBuilderInformation(DiagramViewModel diagramViewModel)
        {
            var nodeContextBuilders = DiagramContextService.GetDiagramNodeContextBuilders(diagramViewModel);

            foreach (var nodeContextBuilder in nodeContextBuilders)
            {
                var info = new NodeContextElementInformationViewModel();
                info.InitNew();
                info.ViewDataFullName = nodeContextBuilder.GetNodeContextViewDataFullName();
                yield return info;
            }
        
            var extendedGraphEdgeBuilders = DiagramContextService.GetDiagramEdgeBuilders(diagramViewModel);

            foreach (var builder in extendedGraphEdgeBuilders)
            {
                var info = new NodeContextRelationshipInformationViewModel();
                info.InitNew();
                info.ViewDataFullName = builder.GetRelationshipViewDataFullName();
                yield return info;
            }
        }

        protected override ViewModel GetNodeSemanticElementInformation(
            PersonaNodeViewModel contextViewModel)
        {
            var semanticElementInfo = new NodeContextInformationViewModel();
            semanticElementInfo.InitNew();
            semanticElementInfo.SemanticElementId = contextViewModel.SemanticElementId;

            return semanticElementInfo;
        }

        /// <summary>
        /// These four names are plain strings, so a misspelt service or operation name is not
        /// caught at compile time.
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
