/*
 * Show-links command for requirement package diagram nodes, filling the hooks of
 * ShowNodeContextLinksCommand. Unlike the show-context command, it inserts only edges, never
 * nodes. For each selected dialog entry, it looks up the edge context builder for the entry's
 * relationship and lets that builder produce the links to the other element, appending them to the
 * base class's list. Builder descriptions, the node's semantic element id and the service and
 * operation ids match those of the show-context command.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands {
    public class
        RequirementPackageDiagramNodeViewShowLinksCommand : ShowNodeContextLinksCommand<
        RequirementPackageDiagramNodeViewModel> {
        protected override void BuildContextLinks(ViewModel nodeContextViewModel, DiagramViewModel diagramViewModel,
            RequirementPackageDiagramNodeViewModel contextViewModel, List<GraphEdgeViewModel> linksToInsert) {
            // The dialog model is expected to be a ShowNodeContextDialogModel; its Entries are
            // read directly, with no null check.
            var model = nodeContextViewModel as ShowNodeContextDialogModel;
            foreach (
                var selectedEntryContext in model.Entries.Where(c => c.IsSelected))
            {
            
               // The builder is chosen per entry by the relationship view data name, so entries of
               // different relationships can use different builders.
               var edgeContextBuilder=GetEdgeContextBuilder(diagramViewModel, selectedEntryContext.RelationshipViewDataFullName);
               // One entry can yield several links, or none, which is why AddRange is used rather
               // than Add.
               var links = BuildLinksByExtension(edgeContextBuilder,
                    diagramViewModel, selectedEntryContext.DirectionName, selectedEntryContext.RelationshipId,
                    selectedEntryContext.OtherElementId,contextViewModel);
                linksToInsert.AddRange(links);
            }
        }

        /// <summary>
        /// This is a lazy iterator: information models for node context builders are yielded first,
        /// then information models for edge builders, and lookups run only during enumeration.
        /// </summary>
        protected override IEnumerable<ViewModel> GetAvailableBuilderInformation(DiagramViewModel diagramViewModel) {
            var nodeBuilders = DiagramContextService.GetDiagramNodeContextBuilders(diagramViewModel);

            foreach (var builder in nodeBuilders) {
                var nodeInformation = new NodeContextElementInformationViewModel();
                nodeInformation.InitNew(null);
                nodeInformation.ViewDataFullName = builder.GetNodeContextViewDataFullName();
                yield return nodeInformation;
            }

            var edgeBuilders = DiagramContextService.GetDiagramEdgeBuilders(diagramViewModel);

            foreach (var builder in edgeBuilders) {
                var relationshipViewDataFullName = builder.GetRelationshipViewDataFullName();
                // ChildPackagesRelationship builders are left out of the offered relationships,
                // the same filter the show-context command uses.
                if (relationshipViewDataFullName == "ChildPackagesRelationship") {
                    continue;
                }

                var edgeInformation = new NodeContextRelationshipInformationViewModel();
                edgeInformation.InitNew(null);
                edgeInformation.ViewDataFullName = relationshipViewDataFullName;
                yield return edgeInformation;
            }
        }

        /// <summary>
        /// The returned information model carries only the node's semantic element id.
        /// </summary>
        protected override ViewModel GetNodeSemanticElementInformation(
            RequirementPackageDiagramNodeViewModel contextViewModel) {
            var semanticElementInformation = new NodeContextInformationViewModel();
            semanticElementInformation.InitNew(null);
            var semanticElementId = contextViewModel.SemanticElementId;

            semanticElementInformation.SemanticElementId = semanticElementId;

            return semanticElementInformation;
        }

        /// <summary>
        /// These four properties return fixed strings: the context-commands service and its
        /// GetContextRelationships operation, and the diagram service and its
        /// InsertIntermediaryNodesAndEdges operation.
        /// </summary>
        protected override string DiagramContextCommandsServiceId {
            get { return "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramContextCommandsService"; }
        }

        protected override string GetContextRelationshipsOperationId {
            get { return "GetContextRelationships"; }
        }

        protected override string DiagramServiceId {
            get {
                return "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramService";
            }
        }

        protected override string InsertOperationId {
            get {
                return "InsertIntermediaryNodesAndEdges";
            }
        }
    }
}
