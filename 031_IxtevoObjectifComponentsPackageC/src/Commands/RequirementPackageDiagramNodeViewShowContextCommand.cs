/*
 * Show-context command for requirement package diagram nodes, filling the hooks of
 * ShowNodeContextCommand. It describes the available node and edge builders and identifies the
 * context node by its semantic element id. It also returns the fixed service and operation ids the
 * base class asks for. Once entries are chosen in the dialog model, BuildContext turns each
 * selected entry into one new node and one edge joining that node to the context node, appending
 * both to the lists the base class passes in.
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
    public class RequirementPackageDiagramNodeViewShowContextCommand : ShowNodeContextCommand<RequirementPackageDiagramNodeViewModel>
    {
        protected override void BuildContext(DiagramViewModel diagramViewModel, ViewModel nodeContextViewModel,
            RequirementPackageDiagramNodeViewModel contextViewModel, List<KeyValuePair<GraphNodeViewModel,Direction>> nodesToInsert, List<GraphEdgeViewModel> linksToInsert) {
            // The dialog model must be a ShowNodeContextDialogModel, because model.Entries is read
            // without a null check.
            var model = nodeContextViewModel as ShowNodeContextDialogModel;
            foreach (
                var selectedEntryContext in model.Entries.Where(c => c.IsSelected))
            {
                // BuildNodeByExtension reports through the out parameter which side of the context
                // node the new node lies on, and that direction is stored in the pair with the
                // node.
                Direction directionOfOtherNode;
                var nodeToInsert = BuildNodeByExtension(diagramViewModel, selectedEntryContext.OtherElementViewDataFullName,
                    selectedEntryContext.OtherElementId, selectedEntryContext.DirectionName, out directionOfOtherNode);
                // Each selected entry adds exactly one node pair here and one link below, so with
                // three selected entries both lists grow by three and stay in the same order.
                nodesToInsert.Add(new KeyValuePair<GraphNodeViewModel,Direction>(nodeToInsert,directionOfOtherNode));
                // The edge is built between the context node and the node just created, using the
                // entry's relationship name, direction and relationship id.
                var linkToInsert = BuildEdgeByExtension(diagramViewModel,contextViewModel, nodeToInsert,  selectedEntryContext.RelationshipViewDataFullName,selectedEntryContext.DirectionName,selectedEntryContext.RelationshipId);
           
                linksToInsert.Add(linkToInsert);
            }
        }

        /// <summary>
        /// This is an iterator, so the builder lookups run only when the caller enumerates the
        /// result. Node information models come first, one per node context builder, followed by
        /// relationship information models for the edge builders.
        /// </summary>
        protected override IEnumerable<ViewModel> GetAvailableBuilderInformation(DiagramViewModel diagramViewModel) {
            var nodeBuilders = DiagramContextService.GetDiagramNodeContextBuilders(diagramViewModel);
            
            foreach (var builder in nodeBuilders) {
                var nodeInformation = new NodeContextElementInformationViewModel();
                // InitNew runs before ViewDataFullName is set, the same order used for every
                // information model in this class.
                nodeInformation.InitNew(null);
                nodeInformation.ViewDataFullName = builder.GetNodeContextViewDataFullName();
                yield return nodeInformation;
            }

            var edgeBuilders = DiagramContextService.GetDiagramEdgeBuilders(diagramViewModel);

            foreach (var builder in edgeBuilders) {
                var relationshipViewDataFullName = builder.GetRelationshipViewDataFullName();
                // Builders for ChildPackagesRelationship are skipped, so that relationship is
                // never offered; every other relationship name passes through.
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
        /// Only the semantic element id is copied into the new information model; nothing else from
        /// the node is carried over.
        /// </summary>
        protected override ViewModel GetNodeSemanticElementInformation(RequirementPackageDiagramNodeViewModel contextViewModel) {
            var semanticElementInformation = new NodeContextInformationViewModel();
            semanticElementInformation.InitNew(null);
            var semanticElementId = contextViewModel.SemanticElementId;

            semanticElementInformation.SemanticElementId = semanticElementId;
            
            return semanticElementInformation;
        }

        /// <summary>
        /// The four properties below return fixed strings: the context-commands service with its
        /// GetContextRelationships operation, and the diagram service with its
        /// InsertIntermediaryNodesAndEdges operation.
        /// </summary>
        protected override string DiagramContextCommandsServiceId {
            get {
                return "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramContextCommandsService";
            }
        }

        protected override string GetContextRelationshipsOperationId {
            get {
                return "GetContextRelationships";
            }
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
