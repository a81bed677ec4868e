/*
 * Handles drops on a package diagram. Dragged packages and package nodes become new package nodes,
 * and dragged import links become new edges that share the link's existing entity. IsDroppable
 * decides acceptance, and TryBuildNode and TryBuildEdge build the items. The edge builder looks up
 * its endpoints in a mapping from dragged node ids to the intermediary ids of the nodes built for
 * the drop.
 */
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using static Ixtevo.RiaFramework.RiaViewModel.Handler.BaseSemanticStateMachine;
using System.Collections.Generic;
using System;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Handlers
{
    public class PackageDiagramDragDropStateMachine : DiagramDragDropStateMachine<PackageDiagramWindowModel>
    {
        /// <summary>
        /// The checks run in order and each later match overwrites the earlier result. So an import
        /// link is always accepted, and a package node only when it is not already in this
        /// diagram's PackageNodes.
        /// </summary>
        public override bool IsDroppable(
            ViewModel dragViewModel,
            ViewModel targetViewModel,
            SemanticModifierKeys semanticModifierKeys)
        {
            var isDropable = false;
            var diagramViewModel = (PackageDiagramWindowModel)targetViewModel;
            // A dragged package entity is accepted only when IsSameContext holds.
            if (dragViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage")
            {
                isDropable = IsSameContext(dragViewModel, targetViewModel);
            }

            if (dragViewModel is PackageNodeViewModel)
            {
                isDropable = !diagramViewModel.PackageNodes.Contains(dragViewModel as PackageNodeViewModel);
            }

            if (dragViewModel is PackageImportLinkViewModel)  // egal welche context
            {
                isDropable = true;
            }

            return isDropable;
        }

        protected override Boolean TryBuildNode(
            PackageDiagramWindowModel diagramViewModel,
            ViewModel dragViewModel,
            double dropDeltaX,
            double dropDeltaY,
            out GraphNodeViewModel newNode)
        {
            // The entity-type check runs first, so an item matching both branches becomes a fresh
            // package node with base properties set, not a copy.
            if (dragViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage")
            {
                // Ziel: kopie von diesem paket.... Semantik
                newNode = BuildPackageNode(diagramViewModel, dragViewModel.EntityId);
                SetNodeBaseProperties(newNode);
                return true;
            }

            if (dragViewModel is PackageNodeViewModel)
            {
                var dragNodeViewModel = (PackageNodeViewModel)dragViewModel; //eigene node (diagramm)
                newNode = BuildPackageNode(diagramViewModel, dragViewModel.EntityId);
                // Copies the dragged node's base properties, shifted by the drop delta.
                CopyNodeBaseProperties(dragNodeViewModel, dropDeltaX, dropDeltaY, newNode);
                return true;
            }

            // Anything else yields no node and false.
            newNode = null;
            return false;
        }

        /// <summary>
        /// Creates the node in PackageNodes with a query-only package view model on the given
        /// entity id; coordinates are left to the caller.
        /// </summary>
        private GraphNodeViewModel BuildPackageNode(PackageDiagramWindowModel diagramViewModel,
            EntityId dragViewModelEntityId)
        {
            var newNodeViewModel = diagramViewModel.CreateItemInPackageNodes();
            newNodeViewModel.Package = new PackageNodePackageViewModel();
            newNodeViewModel.Package.Init(dragViewModelEntityId, null);
            newNodeViewModel.Package.IsQueryOnly = true;
            return newNodeViewModel;
        }

        protected override Boolean TryBuildEdge(
            PackageDiagramWindowModel diagramViewModel,
            ViewModel dragViewModel,
            double dropDeltaX,
            double dropDeltaY,
            Dictionary<string, string> dragNodeIdToDropNodeIntermediateIdMapping,
            out GraphEdgeViewModel newEdge)
        {
            // Only import links produce an edge; any other drag returns true with newEdge null.
            if (dragViewModel is PackageImportLinkViewModel)
            {
                var dragEdgeViewModel = (PackageImportLinkViewModel)dragViewModel;
                newEdge = BuildImportEdge(diagramViewModel, dragEdgeViewModel, dragNodeIdToDropNodeIntermediateIdMapping);
                CopyEdgeBaseProperties(dropDeltaX, dropDeltaY, dragEdgeViewModel, newEdge);
                return true;
            }

            newEdge = null;
            return true;

        }
        private GraphEdgeViewModel BuildImportEdge(PackageDiagramWindowModel diagramViewModel,
        PackageImportLinkViewModel dragEdgeViewModel,
        Dictionary<string, string> dragNodeIdToDropNodeIntermediateIdMapping)
        {
            var newEdgeViewModel = diagramViewModel.CreateItemInPackageImportLinks();
            newEdgeViewModel.PackageImport = new PackageImportLinkSingleSemanticViewModel();
            newEdgeViewModel.PackageImport.Init(dragEdgeViewModel.PackageImport.EntityId, null);
            newEdgeViewModel.PackageImport.IsQueryOnly = true;  // hier ist ein share, nicht create
            // The indexer throws KeyNotFoundException when an endpoint node of the dragged link
            // has no entry in the mapping.
            newEdgeViewModel.SourceNodeIntermediaryId = dragNodeIdToDropNodeIntermediateIdMapping[dragEdgeViewModel.SourceNodeId.Id];
            newEdgeViewModel.TargetNodeIntermediaryId = dragNodeIdToDropNodeIntermediateIdMapping[dragEdgeViewModel.TargetNodeId.Id];
            return newEdgeViewModel;
        }
        
        /// <summary>
        /// The same service and operation ids that the add-elements handler uses to insert new
        /// nodes.
        /// </summary>
        protected override string DiagramServiceId => "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramService";

        protected override string InsertOperationId =>  "InsertIntermediaryNodesAndEdges";
    }
}
