/*
 * Supplies the block-value-type parts of a show-links command built on
 * ShowNodeContextLinksCommand. It reports which node and edge context builders the diagram offers
 * and describes the node by its semantic element id. It also turns the entries the user selected
 * in the context dialog into graph edges. The four id properties name the diagram services and
 * operations the command addresses by string. None of the overrides keeps state of its own.
 */
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    public class BlockValueTypeNodeViewShowLinksCommand : ShowNodeContextLinksCommand<BlockValueTypeNodeViewModel>
    {
        /// <summary>
        /// nodeContextViewModel must be a ShowNodeContextDialogModel: otherwise the `as` cast
        /// yields null and reading Entries throws. Unselected entries are skipped. For each
        /// selected entry, the edge builder is looked up by its relationship view data name. The
        /// links built for its direction, relationship and other element are appended to
        /// linksToInsert, so results reach the caller only through that list.
        /// </summary>
        protected override void BuildContextLinks(ViewModel nodeContextViewModel, DiagramViewModel diagramViewModel,
                                                  BlockValueTypeNodeViewModel contextViewModel, List<GraphEdgeViewModel> linksToInsert)
        {
            foreach (ShowNodeContextEntryViewModel curEntry in (nodeContextViewModel as ShowNodeContextDialogModel).Entries.Where(cur => cur.IsSelected))
            {
                IDiagramEdgeContextBuilder relationshipBuilder = GetEdgeContextBuilder(diagramViewModel, curEntry.RelationshipViewDataFullName);

                IEnumerable<GraphEdgeViewModel> linksForExtension = BuildLinksByExtension(relationshipBuilder, diagramViewModel,
                                                                                          curEntry.DirectionName, curEntry.RelationshipId, curEntry.OtherElementId,
                                                                                          contextViewModel);

                linksToInsert.AddRange(linksForExtension);
            }
        }

        /// <summary>
        /// Iterator, so nothing is queried until the caller enumerates. It yields one
        /// element-information item per node context builder first, then one
        /// relationship-information item per edge builder. Each item gets InitNew before its view
        /// data name is set. With no builders of either kind, the sequence is empty.
        /// </summary>
        protected override IEnumerable<ViewModel> GetAvailableBuilderInformation(DiagramViewModel diagramViewModel)
        {
            IEnumerable<IDiagramNodeContextBuilder> nodeBuilders = DiagramContextService.GetDiagramNodeContextBuilders(diagramViewModel);
            foreach (IDiagramNodeContextBuilder curBuilder in nodeBuilders)
            {
                NodeContextElementInformationViewModel item =
                    new NodeContextElementInformationViewModel();
                item.InitNew();
                item.ViewDataFullName = curBuilder.GetNodeContextViewDataFullName();
                yield return item;
            }

            IEnumerable<IDiagramEdgeContextBuilder> connectionBuilders = DiagramContextService.GetDiagramEdgeBuilders(diagramViewModel);
            foreach (IDiagramEdgeContextBuilder edgeContextBuild in connectionBuilders)
            {
                NodeContextRelationshipInformationViewModel item = new NodeContextRelationshipInformationViewModel();
                item.InitNew();
                item.ViewDataFullName = edgeContextBuild.GetRelationshipViewDataFullName();
                yield return item;
            }
        }

        /// <summary>
        /// Carries only the node's SemanticElementId, in a freshly initialised information view
        /// model.
        /// </summary>
        protected override ViewModel GetNodeSemanticElementInformation(BlockValueTypeNodeViewModel contextViewModel)
        {
            NodeContextInformationViewModel nodeViewModel = new NodeContextInformationViewModel();
            nodeViewModel.InitNew();
            nodeViewModel.SemanticElementId = contextViewModel.SemanticElementId;
            return nodeViewModel;
        }

        /// <summary>
        /// Ids are returned verbatim, so editing a string changes which service or operation is
        /// addressed by name.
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
