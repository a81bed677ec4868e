/*
 * Controls copying of class diagram content by drag and drop. IsDroppable accepts a view model
 * whose entity is a class, a class node, or any of five class link kinds, but only within the same
 * context as the target. On drop, TryBuildNode makes a new collapsed or copied class node, and
 * TryBuildEdge makes a new edge of the matching kind. Each new item points at the dragged item's
 * existing entity id in query-only mode, so no new semantic element is created. New edges find
 * their ends through a mapping from dragged node ids to intermediate ids of the newly dropped
 * nodes. The insert is performed through the diagram service and insert operation named by the two
 * string properties.
 */
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Handlers
{
    /// <summary>
    /// Beschreibung des Drag und Drop-Verhaltens im Klassendiagramm.<br />
    /// Eine Klasse kann per Drag und Drop in das Diagramm kopiert werden.<br />
    /// Eine Beziehung zwischen Klassen kann per Drag und Drop kopiert werden.<br />
    /// </summary>
    public class ClassDiagramDragDropStateMachine
        : DiagramDragDropStateMachine<ClassDiagramWindowModel>
    {
        /// <inheritdoc />
        protected override string DiagramServiceId
        {
            get
            {
                // The service is identified by its full type name as a string and resolved by the
                // base class.
                return "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramService";
            }
        }

        /// <inheritdoc />
        protected override string InsertOperationId
        {
            get
            {
                // Names the service operation used to insert the new intermediary nodes and edges.
                return "InsertIntermediaryNodesAndEdges";
            }
        }

        /// <inheritdoc />
        public override bool IsDroppable(ViewModel dragViewModel, ViewModel targetViewModel, SemanticModifierKeys semanticModifierKeys)
        {
            bool draggable = false;
            // Checked first, so any view model whose entity type is the class entity qualifies,
            // whatever its view model type.
            if (dragViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.IClass")
            {
                draggable = true;
            }
            else if (dragViewModel is ClassDiagramClassNodeViewModel dragNodeViewModel)
            {
                draggable = true;
            }
            else if (dragViewModel is ClassDiagramClassAssociationLinkViewModel dragEdgeViewModel)
            {
                draggable = true;
            }
            else if (dragViewModel is ClassAggregationLinkViewModel aggregationDragEdgeViewModel)
            {
                draggable = true;
            }
            else if (dragViewModel is ClassDependsRelationshipLinkViewModel dependsDragEdgeViewModel)
            {
                draggable = true;
            }
            else if (dragViewModel is ClassDiagramClassExtendsRelationshipLinkViewModel extendsDragEdgeViewModel)
            {
                draggable = true;
            }
            else if (dragViewModel is ClassGeneralisationLinkViewModel generalizationDragEdgeViewModel)
            {
                draggable = true;
            }
            // A recognised kind is not enough, because the drag source and the target must also
            // share a context. For example, a class node dragged onto another diagram's context is
            // refused.
            return draggable && IsSameContext(dragViewModel, targetViewModel);
        }

        /// <inheritdoc />
        protected override bool TryBuildNode(ClassDiagramWindowModel diagramViewModel, ViewModel dragViewModel, double dropDeltaX, double dropDeltaY, out GraphNodeViewModel newNode)
        {
            // This test precedes the class node test, so a view model meeting both builds its node
            // from the entity id alone.
            if (dragViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.IClass")
            {
                // The new node is built from the entity id only and starts collapsed, so base
                // properties are set fresh rather than copied.
                newNode = BuildClassNode(diagramViewModel, dragViewModel.EntityId);

                SetNodeBaseProperties(newNode);

                return true;
            }
            else if (dragViewModel is ClassDiagramClassNodeViewModel dragNodeViewModel)
            {
                // A dragged class node is copied, keeping its class, name and expanded state.
                newNode = BuildClassNode(diagramViewModel, dragNodeViewModel);

                // The copied base properties are shifted by the drop deltas, so the copy keeps its
                // relative placement.
                CopyNodeBaseProperties(dragNodeViewModel, dropDeltaX, dropDeltaY, newNode);

                return true;
            }

            // Any other dragged kind, including every link, gives no node.
            newNode = null;
            return false;
        }

        private GraphNodeViewModel BuildClassNode(ClassDiagramWindowModel diagramViewModel, EntityId dragViewModelEntityId)
        {
            // The node is created in the window model's class node collection before its class
            // view model is attached.
            ClassDiagramClassNodeViewModel newNode = diagramViewModel.CreateItemInClassNodes(true);

            newNode.Class = new ClassNodeClassViewModel();
            // The node is bound to the existing class entity with a null second argument, and it
            // is not created anew.
            newNode.Class.Init(dragViewModelEntityId, null);
            // Query-only marks the node as a view of an existing class rather than a new class to
            // be saved.
            newNode.Class.IsQueryOnly = true;
            newNode.IsExpanded = false;
            return newNode;
        }

        private GraphNodeViewModel BuildClassNode(ClassDiagramWindowModel diagramViewModel, GraphNodeViewModel dragNodeViewModel)
        {
            ClassDiagramClassNodeViewModel newNode = diagramViewModel.CreateItemInClassNodes(true);

            newNode.Class = new ClassNodeClassViewModel();
            // The as-casts cannot give null here because TryBuildNode only calls this overload
            // with a class node view model.
            newNode.Class.Init((dragNodeViewModel as ClassDiagramClassNodeViewModel).Class.EntityId, null);
            newNode.Class.IsQueryOnly = true;
            // Unlike the entity-id overload, the name and expanded state are taken over from the
            // dragged node.
            newNode.Class.Name = (dragNodeViewModel as ClassDiagramClassNodeViewModel).Class.Name;
            newNode.IsExpanded = (dragNodeViewModel as ClassDiagramClassNodeViewModel).IsExpanded;
            return newNode;
        }

        /// <inheritdoc />
        protected override bool TryBuildEdge(ClassDiagramWindowModel diagramViewModel, ViewModel dragViewModel, double dropDeltaX, double dropDeltaY, Dictionary<string, string> dragNodeIdToDropNodeIntermediateIdMapping, out GraphEdgeViewModel newEdge)
        {
            // Each link kind builds its own edge and then copies the base properties shifted by
            // the drop deltas. Any other kind returns false with a null edge.
            if (dragViewModel is ClassDiagramClassAssociationLinkViewModel dragEdgeViewModel)
            {
                newEdge = BuildAssociationEdge(diagramViewModel, dragEdgeViewModel, dropDeltaX, dropDeltaY, dragNodeIdToDropNodeIntermediateIdMapping);

                CopyEdgeBaseProperties(dropDeltaX, dropDeltaY, dragEdgeViewModel, newEdge);

                return true;
            }
            else if (dragViewModel is ClassAggregationLinkViewModel aggregationDragEdgeViewModel)
            {
                newEdge = BuildAggregationEdge(diagramViewModel, aggregationDragEdgeViewModel, dropDeltaX, dropDeltaY, dragNodeIdToDropNodeIntermediateIdMapping);

                CopyEdgeBaseProperties(dropDeltaX, dropDeltaY, aggregationDragEdgeViewModel, newEdge);

                return true;
            }
            else if (dragViewModel is ClassDependsRelationshipLinkViewModel dependsDragEdgeViewModel)
            {
                newEdge = BuildDependsEdge(diagramViewModel, dependsDragEdgeViewModel, dropDeltaX, dropDeltaY, dragNodeIdToDropNodeIntermediateIdMapping);

                CopyEdgeBaseProperties(dropDeltaX, dropDeltaY, dependsDragEdgeViewModel, newEdge);

                return true;
            }
            else if (dragViewModel is ClassDiagramClassExtendsRelationshipLinkViewModel extendsDragEdgeViewModel)
            {
                newEdge = BuildExtendsEdge(diagramViewModel, extendsDragEdgeViewModel, dropDeltaX, dropDeltaY, dragNodeIdToDropNodeIntermediateIdMapping);

                CopyEdgeBaseProperties(dropDeltaX, dropDeltaY, extendsDragEdgeViewModel, newEdge);

                return true;
            }
            else if (dragViewModel is ClassGeneralisationLinkViewModel generalizationDragEdgeViewModel)
            {
                newEdge = BuildGeneralizationEdge(diagramViewModel, generalizationDragEdgeViewModel, dropDeltaX, dropDeltaY, dragNodeIdToDropNodeIntermediateIdMapping);

                CopyEdgeBaseProperties(dropDeltaX, dropDeltaY, generalizationDragEdgeViewModel, newEdge);

                return true;
            }

            newEdge = null;
            return false;
        }

        private GraphEdgeViewModel BuildExtendsEdge(ClassDiagramWindowModel diagramViewModel, ClassDiagramClassExtendsRelationshipLinkViewModel dragEdgeViewModel, double dropDeltaX, double dropDeltaY, Dictionary<string, string> dragNodeIdToDropNodeIntermediateIdMapping)
        {
            // The edge is created in the window model's extends link collection.
            ClassDiagramClassExtendsRelationshipLinkViewModel newEdge = diagramViewModel.CreateItemInClassExtendsRelationshipLinks(true);

            // Both ends are looked up by the dragged edge's node ids. If the dragged source node
            // id were n1 and it mapped to i7, the new edge's source intermediary id would be i7. A
            // missing id throws KeyNotFoundException, so both end nodes must already be in the
            // mapping.
            newEdge.SourceNodeIntermediaryId = dragNodeIdToDropNodeIntermediateIdMapping[dragEdgeViewModel.SourceNodeId.Id];
            newEdge.TargetNodeIntermediaryId = dragNodeIdToDropNodeIntermediateIdMapping[dragEdgeViewModel.TargetNodeId.Id];

            newEdge.ClassExtendsRelationship = new ClassDiagramClassExtendsRelationshipLinkSemanticViewModel();
            // The new edge references the dragged edge's existing relationship entity through
            // Init, whereas the add handlers use InitNew.
            newEdge.ClassExtendsRelationship.Init(dragEdgeViewModel.ClassExtendsRelationship.EntityId, null);
            newEdge.ClassExtendsRelationship.IsQueryOnly = true;

            return newEdge;
        }

        private GraphEdgeViewModel BuildGeneralizationEdge(ClassDiagramWindowModel diagramViewModel, ClassGeneralisationLinkViewModel dragEdgeViewModel, double dropDeltaX, double dropDeltaY, Dictionary<string, string> dragNodeIdToDropNodeIntermediateIdMapping)
        {
            // Generalisation edges go to their own collection in the window model.
            ClassGeneralisationLinkViewModel newEdge = diagramViewModel.CreateItemInClassGeneralisationLinks(true);

            // The ends are resolved through the same node id mapping as the other edge kinds, so
            // both ends must be part of the drop.
            newEdge.SourceNodeIntermediaryId = dragNodeIdToDropNodeIntermediateIdMapping[dragEdgeViewModel.SourceNodeId.Id];
            newEdge.TargetNodeIntermediaryId = dragNodeIdToDropNodeIntermediateIdMapping[dragEdgeViewModel.TargetNodeId.Id];

            newEdge.Generalisation = new ClassGeneralisationLinkSemanticViewModel();
            // The copy shares the dragged edge's generalisation entity and is marked query-only.
            newEdge.Generalisation.Init(dragEdgeViewModel.Generalisation.EntityId, null);
            newEdge.Generalisation.IsQueryOnly = true;

            return newEdge;
        }

        private GraphEdgeViewModel BuildAggregationEdge(ClassDiagramWindowModel diagramViewModel, ClassAggregationLinkViewModel dragEdgeViewModel, double dropDeltaX, double dropDeltaY, Dictionary<string, string> dragNodeIdToDropNodeIntermediateIdMapping)
        {
            // Aggregation edges are created in the aggregation link collection.
            ClassAggregationLinkViewModel newEdge = diagramViewModel.CreateItemInClassAggregationLinks(true);

            // The source and target intermediary ids come from the mapping, and an unmapped node
            // id throws.
            newEdge.SourceNodeIntermediaryId = dragNodeIdToDropNodeIntermediateIdMapping[dragEdgeViewModel.SourceNodeId.Id];
            newEdge.TargetNodeIntermediaryId = dragNodeIdToDropNodeIntermediateIdMapping[dragEdgeViewModel.TargetNodeId.Id];

            newEdge.Aggregation = new ClassAggregationLinkSemanticViewModel();
            // The dragged aggregation's entity id is reused, so the copy shows the same
            // aggregation.
            newEdge.Aggregation.Init(dragEdgeViewModel.Aggregation.EntityId, null);
            newEdge.Aggregation.IsQueryOnly = true;

            return newEdge;
        }

        private GraphEdgeViewModel BuildDependsEdge(ClassDiagramWindowModel diagramViewModel, ClassDependsRelationshipLinkViewModel dragEdgeViewModel, double dropDeltaX, double dropDeltaY, Dictionary<string, string> dragNodeIdToDropNodeIntermediateIdMapping)
        {
            // Depends edges use the depends link collection, the same one the add-depends handler
            // is bound to.
            ClassDependsRelationshipLinkViewModel newEdge = diagramViewModel.CreateItemInClassDependsLinks(true);

            // The ends are mapped from the dragged edge's node ids to the intermediate ids of the
            // dropped nodes.
            newEdge.SourceNodeIntermediaryId = dragNodeIdToDropNodeIntermediateIdMapping[dragEdgeViewModel.SourceNodeId.Id];
            newEdge.TargetNodeIntermediaryId = dragNodeIdToDropNodeIntermediateIdMapping[dragEdgeViewModel.TargetNodeId.Id];

            newEdge.DependsRelationship = new ClassDependsRelationshipLinkSemanticViewModel();
            // The dragged depends relationship's entity id is reused in query-only mode rather
            // than starting a new one.
            newEdge.DependsRelationship.Init(dragEdgeViewModel.DependsRelationship.EntityId, null);
            newEdge.DependsRelationship.IsQueryOnly = true;

            return newEdge;
        }

        private ClassDiagramClassAssociationLinkViewModel BuildAssociationEdge(ClassDiagramWindowModel diagramViewModel, ClassDiagramClassAssociationLinkViewModel dragEdgeViewModel, double dropDeltaX, double dropDeltaY, Dictionary<string, string> dragNodeIdToDropNodeIntermediateIdMapping)
        {
            // Association edges return their concrete type, but TryBuildEdge treats them as a
            // plain edge.
            ClassDiagramClassAssociationLinkViewModel newEdge = diagramViewModel.CreateItemInClassAssociationLinks(true);

            newEdge.SourceNodeIntermediaryId = dragNodeIdToDropNodeIntermediateIdMapping[dragEdgeViewModel.SourceNodeId.Id];
            // The target is resolved the same way as the source, so both ends must have been
            // dropped too.
            newEdge.TargetNodeIntermediaryId = dragNodeIdToDropNodeIntermediateIdMapping[dragEdgeViewModel.TargetNodeId.Id];

            newEdge.Association = new ClassAssociationLinkSingleSemanticViewModel();
            // A single-association semantic view model is bound to the dragged edge's association
            // entity id.
            newEdge.Association.Init(dragEdgeViewModel.Association.EntityId, null);
            newEdge.Association.IsQueryOnly = true;

            return newEdge;
        }
    }
}
