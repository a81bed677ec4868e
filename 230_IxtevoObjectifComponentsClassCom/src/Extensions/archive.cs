/*
 * Decides where tree-view items for class events, properties, delegates, enumerations, methods and
 * enumeration values may be dropped, and builds association and aggregation edges for
 * class-diagram context menus. Each droppable class overrides up to three position checks: above,
 * below and on. Above and below are for reordering among siblings, and on is for dropping into a
 * new container. The two edge context builders map a direction name to source and target nodes.
 * They create a query-only link on the class diagram, and they list candidate class nodes that are
 * not already joined to the context node by the same relationship.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Extensions
{
    /// <summary>
    /// Drop rules for a class event in the tree. It can be reordered only next to members of the
    /// same owner under a class, or dropped onto a class or diagram class node. A Move onto its own
    /// owner is refused, and copying is allowed.
    /// </summary>
    public class TreeViewClassEventDroppable : ViewModelDroppable<ClassEventViewModel, ViewModel>
    {
        public override bool IsDroppableAbove(ClassEventViewModel dragViewModel, ViewModel targetViewModel,
            DragDropType dropType)
        {
            // An event with a null OwnerEntityId skips this owner test, so only the parent-type
            // check below decides for it.
            if (dragViewModel.OwnerEntityId != null && !dragViewModel.OwnerEntityId.EqualsIgnoreVersion(targetViewModel.OwnerEntityId))
            {
                return false;
            }

            // Reordering is accepted only when the target sits directly under a
            // SystemClassViewModel or ClassNodeClassViewModel. A target under any other parent
            // returns false even with a matching owner.
            return targetViewModel.ParentViewModel is SystemClassViewModel
                   || targetViewModel.ParentViewModel is ClassNodeClassViewModel;
        }

        public override bool IsDroppableBelow(ClassEventViewModel dragViewModel, ViewModel targetViewModel,
            DragDropType dropType)
        {
            if (dragViewModel.OwnerEntityId != null && !dragViewModel.OwnerEntityId.EqualsIgnoreVersion(targetViewModel.OwnerEntityId))
            {
                return false;
            }

            return targetViewModel.ParentViewModel is SystemClassViewModel
                   || targetViewModel.ParentViewModel is ClassNodeClassViewModel;
        }

        public override bool IsDroppableOn(ClassEventViewModel dragViewModel, ViewModel targetViewModel,
            DragDropType dropType)
        {
            // The as-cast gives null for any target that is not a diagram class node, and that
            // null both guards the Class access below and feeds the final type test.
            var classNode = targetViewModel as ClassDiagramClassNodeViewModel;
            // Owner detection checks the target's own EntityId and, for a diagram node, the
            // EntityId of the class it shows. Example: an event owned by class C dropped on a
            // diagram node showing C gives true through the second branch.
            var isOwnerTarget = dragViewModel.OwnerEntityId != null
                                && (dragViewModel.OwnerEntityId.EqualsIgnoreVersion(targetViewModel.EntityId)
                                    || classNode != null && dragViewModel.OwnerEntityId.EqualsIgnoreVersion(classNode.Class.EntityId));

            // Only Move is blocked when the target is the owner. A Copy onto the owner falls
            // through and is accepted if the target type qualifies.
            if (dropType == DragDropType.Move && isOwnerTarget)
            {
                return false;
            }

            // A drop onto any other target type is refused, whatever the owner check gave.
            return targetViewModel is SystemClassViewModel || classNode != null;
        }

        /// <summary>
        /// Returning true lets copy drops reach IsDroppableOn, where only moves onto the owner are
        /// rejected.
        /// </summary>
        public override bool IsCopyAllowed
        {
            get { return true; }
        }
    }
}

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Extensions
{
    /// <summary>
    /// Applies to class properties the same rules used for class events: same-owner reordering
    /// under a class or class node, drops onto a class or diagram class node, no Move onto the
    /// owner, and copying allowed.
    /// </summary>
    public class TreeViewClassPropertyDroppable : ViewModelDroppable<ClassPropertyViewModel, ViewModel>
    {
        public override bool IsDroppableAbove(ClassPropertyViewModel dragViewModel, ViewModel targetViewModel,
            DragDropType dropType)
        {
            // When the property has an owner, the target must share it ignoring version. A null
            // owner leaves only the parent-type test.
            if (dragViewModel.OwnerEntityId != null && !dragViewModel.OwnerEntityId.EqualsIgnoreVersion(targetViewModel.OwnerEntityId))
            {
                return false;
            }

            return targetViewModel.ParentViewModel is SystemClassViewModel
                   || targetViewModel.ParentViewModel is ClassNodeClassViewModel;
        }

        public override bool IsDroppableBelow(ClassPropertyViewModel dragViewModel, ViewModel targetViewModel,
            DragDropType dropType)
        {
            if (dragViewModel.OwnerEntityId != null && !dragViewModel.OwnerEntityId.EqualsIgnoreVersion(targetViewModel.OwnerEntityId))
            {
                return false;
            }

            return targetViewModel.ParentViewModel is SystemClassViewModel
                   || targetViewModel.ParentViewModel is ClassNodeClassViewModel;
        }

        public override bool IsDroppableOn(ClassPropertyViewModel dragViewModel, ViewModel targetViewModel,
            DragDropType dropType)
        {
            var classNode = targetViewModel as ClassDiagramClassNodeViewModel;
            // True when the target is the owning class itself or a diagram node whose Class is the
            // owner.
            var isOwnerTarget = dragViewModel.OwnerEntityId != null
                                && (dragViewModel.OwnerEntityId.EqualsIgnoreVersion(targetViewModel.EntityId)
                                    || classNode != null && dragViewModel.OwnerEntityId.EqualsIgnoreVersion(classNode.Class.EntityId));

            // Copying a property onto its own class stays allowed, because only Move is refused
            // here.
            if (dropType == DragDropType.Move && isOwnerTarget)
            {
                return false;
            }

            return targetViewModel is SystemClassViewModel || classNode != null;
        }

        public override bool IsCopyAllowed
        {
            get { return true; }
        }
    }
}

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Extensions
{
    /// <summary>
    /// Applies to delegates the same drop rules as class events and properties.
    /// </summary>
    public class TreeViewDelegateDroppable : ViewModelDroppable<DelegateViewModel, ViewModel>
    {
        public override bool IsDroppableAbove(DelegateViewModel dragViewModel, ViewModel targetViewModel,
            DragDropType dropType)
        {
            // Reordering across owners is refused, and a delegate without an owner is judged by
            // its target's parent type only.
            if (dragViewModel.OwnerEntityId != null && !dragViewModel.OwnerEntityId.EqualsIgnoreVersion(targetViewModel.OwnerEntityId))
            {
                return false;
            }

            return targetViewModel.ParentViewModel is SystemClassViewModel
                   || targetViewModel.ParentViewModel is ClassNodeClassViewModel;
        }

        public override bool IsDroppableBelow(DelegateViewModel dragViewModel, ViewModel targetViewModel,
            DragDropType dropType)
        {
            if (dragViewModel.OwnerEntityId != null && !dragViewModel.OwnerEntityId.EqualsIgnoreVersion(targetViewModel.OwnerEntityId))
            {
                return false;
            }

            return targetViewModel.ParentViewModel is SystemClassViewModel
                   || targetViewModel.ParentViewModel is ClassNodeClassViewModel;
        }

        public override bool IsDroppableOn(DelegateViewModel dragViewModel, ViewModel targetViewModel,
            DragDropType dropType)
        {
            var classNode = targetViewModel as ClassDiagramClassNodeViewModel;
            // The owner is matched against the target entity or, for a diagram class node, against
            // the class that node displays.
            var isOwnerTarget = dragViewModel.OwnerEntityId != null
                                && (dragViewModel.OwnerEntityId.EqualsIgnoreVersion(targetViewModel.EntityId)
                                    || classNode != null && dragViewModel.OwnerEntityId.EqualsIgnoreVersion(classNode.Class.EntityId));

            // This blocks a Move back onto the owner, while a Copy onto the same owner still
            // passes to the type test.
            if (dropType == DragDropType.Move && isOwnerTarget)
            {
                return false;
            }

            return targetViewModel is SystemClassViewModel || classNode != null;
        }

        public override bool IsCopyAllowed
        {
            get { return true; }
        }
    }
}

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Extensions
{
    /// <summary>
    /// Drop rules for enumerations. Reordering is allowed only under a SystemClassViewModel, not
    /// under a diagram class node. Dropping onto an element group, a system package or a system
    /// class is allowed. Move and copy rights are also adjusted.
    /// </summary>
    public class TreeViewEnumerationDroppable : ViewModelDroppable<EnumerationViewModel, ViewModel>
    {
        /// <summary>
        /// The package view model is identified by its full type name string and passed to
        /// IsViewModel. Renaming that type would not be caught at compile time.
        /// </summary>
        private static readonly string SystemPackageViewModelTyypeName = "Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.SystemPackageViewModel";
        /// <summary>
        /// Built with typeof, so this name follows any rename of SystemClassViewModel.
        /// </summary>
        private static readonly string SystemClassViewModelTyypeName = typeof(SystemClassViewModel).FullName;

        public override bool IsDroppableAbove(EnumerationViewModel dragViewModel, ViewModel targetViewModel,
            DragDropType dropType)
        {
            // Above and below share one rule set, kept in CanExecuteDropAboveOrBelow.
            return CanExecuteDropAboveOrBelow(dragViewModel, targetViewModel, dropType);
        }

        public override bool IsDroppableBelow(EnumerationViewModel dragViewModel, ViewModel targetViewModel,
            DragDropType dropType)
        {
            return CanExecuteDropAboveOrBelow(dragViewModel, targetViewModel, dropType);
        }

        public override bool IsDroppableOn(EnumerationViewModel dragViewModel, ViewModel targetViewModel,
            DragDropType dropType)
        {
            // Unlike the member droppables, a drop onto the owner is refused for every drop type,
            // copies included.
            if (dragViewModel.OwnerEntityId != null && dragViewModel.OwnerEntityId.EqualsIgnoreVersion(targetViewModel.EntityId))
            {
                return false;
            }

            // The target qualifies when it is an element group tree item or has one of the two
            // type names held in the static fields.
            return (targetViewModel.IsElementGroupTreeViewModel()
                    || targetViewModel.IsViewModel(SystemPackageViewModelTyypeName)
                    || targetViewModel.IsViewModel(SystemClassViewModelTyypeName));
        }

        public override bool IsCopyAllowed
        {
            get { return true; }
        }

        /// <summary>
        /// When the dragged item is an element group, a move needs Write access on it. Every other
        /// case uses the base rule.
        /// </summary>
        public override AccessKind GetRequiredDragViewModelAccessKindForMove(ViewModel dragViewModel,
            ViewModel targetViewModel, DragDropType dropType)
        {
            if (dragViewModel.IsElementGroupTreeViewModel())
            {
                return AccessKind.Write;

            }

            return base.GetRequiredDragViewModelAccessKindForMove(dragViewModel, targetViewModel, dropType);
        }
        /// <summary>
        /// Copy rights depend only on whether the dragged item's entity type may be created. The
        /// target is not consulted, and a null EntityId gives false.
        /// </summary>
        public override bool HasTargetViewModelFunctionalScopeRightForCopy(ViewModel dragViewModel, ViewModel castedTargetViewModel,
            DragDropType dropType)
        {
            return dragViewModel.EntityId != null && dragViewModel.EntityId.EntityTypeId.HasFunctionalScopeRightToCreate() ;
        }

        /// <summary>
        /// The owner must match the target's owner when one is set, and the target's parent must be
        /// a SystemClassViewModel.
        /// </summary>
        private bool CanExecuteDropAboveOrBelow(EnumerationViewModel dragViewModel, ViewModel targetViewModel,
            DragDropType dropType)
        {
            if (dragViewModel.OwnerEntityId != null && !dragViewModel.OwnerEntityId.EqualsIgnoreVersion(targetViewModel.OwnerEntityId))
            {
                return false;
            }

            return targetViewModel.ParentViewModel is SystemClassViewModel;
        }
    }
}

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Extensions
{
    /// <summary>
    /// Contains the context builder which is used when drawing association links in class diagrams.
    /// </summary>
    [AddEdgeDiagramContext("Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDiagramWindowModel")]
    public class AssociationLinkContextBuilder : DiagramEdgeContextBuilder<ClassAssociationLinkSingleSemanticViewModel>
    {
        /// <summary>
        /// Builds the edge view model based on the given diagram, its source and target nodes, the direction name and the semantic element id.
        /// </summary>
        /// <param name="diagram">DiagramViewModel</param>
        /// <param name="contextNode">GraphNodeViewModel</param>
        /// <param name="otherNode">GraphNodeViewModel</param>
        /// <param name="directionName">String</param>
        /// <param name="semanticElementId">EntityId</param>
        /// <returns>GraphEdgeViewModel</returns>
        public override GraphEdgeViewModel BuildEdgeForSemanticElementId(DiagramViewModel diagram,
            GraphNodeViewModel contextNode, GraphNodeViewModel otherNode, string directionName,
            EntityId semanticElementId)
        {
            // Direction decides orientation. With "FirstClasses" the other node becomes the source
            // and the context node the target. With "SecondClasses" it is the reverse. Any other
            // name throws ContextBuilderException.
            switch (directionName)
            {
                case "FirstClasses":
                    return BuildAsscociationLink(diagram, otherNode, contextNode, semanticElementId);
                case "SecondClasses":
                    return BuildAsscociationLink(diagram, contextNode, otherNode, semanticElementId);
                default:
                    throw new ContextBuilderException(string.Format("Unknown direction name '{0}'.", directionName));
            }
        }

        /// <summary>
        /// Builds the edge view model based on the given diagram, its source and target nodes, the direction name and the semantic element id.
        /// </summary>
        /// <param name="diagram">DiagramViewModel</param>
        /// <param name="sourceNode">GraphNodeViewModel</param>
        /// <param name="targetNode">GraphNodeViewModel</param>
        /// <param name="semanticElementId">EntityId</param>
        /// <returns>GraphEdgeViewModel</returns>
        private GraphEdgeViewModel BuildAsscociationLink(DiagramViewModel diagram, GraphNodeViewModel sourceNode,
            GraphNodeViewModel targetNode, EntityId semanticElementId)
        {
            // The hard cast throws InvalidCastException if the diagram is not a
            // ClassDiagramWindowModel, so this builder works only on class diagrams.
            var associationLinkViewModel = ((ClassDiagramWindowModel)diagram).CreateItemInClassAssociationLinks(true);
            // A fresh semantic view model is initialised from the relationship id and marked
            // query-only before the link is returned.
            associationLinkViewModel.Association = new ClassAssociationLinkSingleSemanticViewModel();
            associationLinkViewModel.Association.Init(semanticElementId, null);
            associationLinkViewModel.Association.IsQueryOnly = true;
            // Each end is referenced either by EntityId or, when that is null, by IntermediaryId.
            // Only one of the two ids is set per end.
            if (sourceNode.EntityId != null)
            {
                associationLinkViewModel.SourceNodeId = sourceNode.EntityId;
            }
            else
            {
                associationLinkViewModel.SourceNodeIntermediaryId = sourceNode.IntermediaryId;
            }

            if (targetNode.EntityId != null)
            {
                associationLinkViewModel.TargetNodeId = targetNode.EntityId;
            }
            else
            {
                associationLinkViewModel.TargetNodeIntermediaryId = targetNode.IntermediaryId;
            }

            // All three labels are switched on for the new link.
            associationLinkViewModel.IsEdgeLabelVisible = true;
            associationLinkViewModel.IsSourceLabelVisible = true;
            associationLinkViewModel.IsTargetLabelVisible = true;

            return associationLinkViewModel;
        }

        /// <summary>
        /// Gets the potential nodes based on the given diagram, the direction name, the relationship id, the semantic element id and the context node.
        /// </summary>
        /// <param name="diagram">DiagramViewModel</param>
        /// <param name="directionName">String</param>
        /// <param name="relationshipId">EntityId</param>
        /// <param name="contextElementEntityId">EntityId</param>
        /// <param name="contextNode">GraphNodeViewModel</param>
        /// <returns>IEnumerable&lt;GraphNodeViewModel&gt;</returns>
        public override IEnumerable<GraphNodeViewModel> FindContextNodes(DiagramViewModel diagram,
            string directionName, EntityId relationshipId, EntityId contextElementEntityId,
            GraphNodeViewModel contextNode)
        {
            // As in the link builder, the cast throws for any diagram that is not a
            // ClassDiagramWindowModel.
            var classDiagram = (ClassDiagramWindowModel)diagram;

            switch (directionName)
            {
                case "FirstClasses":
                    // Candidates for "FirstClasses" are class nodes showing the context element,
                    // minus those already linked as source to the context node by this
                    // relationship. Example: with nodes A and B showing the element and an
                    // existing A to context link, only B is returned.
                    return classDiagram.ClassNodes.Where(sourceNode =>
                        contextElementEntityId.EqualsIgnoreVersion(sourceNode.SemanticElementId) &&
                        !DoesAssociationRelationshipLinkExist(classDiagram, relationshipId, sourceNode,
                            contextNode)).OfType<GraphNodeViewModel>();
                case "SecondClasses":
                    // For "SecondClasses" the context node is the source and each candidate is
                    // tested as the target.
                    return classDiagram.ClassNodes.Where(targetNode =>
                        contextElementEntityId.EqualsIgnoreVersion(targetNode.SemanticElementId) &&
                        !DoesAssociationRelationshipLinkExist(classDiagram, relationshipId, contextNode,
                            targetNode)).OfType<GraphNodeViewModel>();
                default:
                    throw new ContextBuilderException(string.Format("Unknown direction name '{0}'.", directionName));
            }
        }

        /// <summary>
        /// Does the association relationship link exist based on the given diagram, the relationship id, the source and target node.
        /// </summary>
        /// <param name="diagram">DiagramViewModel</param>
        /// <param name="relationshipId">EntityId</param>
        /// <param name="sourceNode">GraphNodeViewModel</param>
        /// <param name="targetNode">GraphNodeViewModel</param>
        /// <returns>bool</returns>
        private bool DoesAssociationRelationshipLinkExist(DiagramViewModel diagram, EntityId relationshipId,
            GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode)
        {
            // A link counts only if its association id equals relationshipId and both endpoint
            // EntityIds match. Links held only by intermediary ids have null node ids, so they
            // never exclude a candidate.
            return ((ClassDiagramWindowModel)diagram).ClassAssociationLinks.Any(link =>
                link.Association.EntityId.EqualsIgnoreVersion(relationshipId) &&
                link.SourceNodeId != null && link.SourceNodeId.EqualsIgnoreVersion(sourceNode.EntityId) &&
                link.TargetNodeId != null && link.TargetNodeId.EqualsIgnoreVersion(targetNode.EntityId));
        }
    }
}

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Extensions
{
    /// <summary>
    /// Method drops use the shared class element rules of ClassElementDroppable, adding only the
    /// inherited-kind restriction in the override below.
    /// </summary>
    public class TreeViewMethodDroppable : ClassElementDroppable<MethodViewModel, ViewModel>
    {
        /// <summary>
        /// Determines if an operation or a rework inherited from its class is droppable.
        /// </summary>
        /// <param name="dragViewModel">
        /// An operation or a rework inherited from its class.
        /// </param>
        /// <returns>
        /// True if the dragViewModel is neither an inherited operation nor an inherited rework.
        /// </returns>
        /// <remarks>
        /// We do not want to be able to move inherited operations or inherited rework.
        /// </remarks>
        protected override bool CheckAdditionalDragViewModelConditions(MethodViewModel dragViewModel,
            DragDropType dropType)
        {
            if (dragViewModel.Kind == MethodKind.InheritedOperation
                || dragViewModel.Kind == MethodKind.InheritedRework)
            {
                return false;
            }

            return true;
        }
    }
}

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Extensions
{
    public class TreeViewEnumerationValueDroppable : ViewModelDroppable<EnumerationValueViewModel, ViewModel>
    {
        public override bool IsDroppableAbove(EnumerationValueViewModel dragViewModel, ViewModel targetViewModel,
            DragDropType dropType)
        {
            if (dragViewModel.OwnerEntityId != null && !dragViewModel.OwnerEntityId.EqualsIgnoreVersion(targetViewModel.OwnerEntityId))
            {
                return false;
            }

            return false;

        }

        public override bool IsDroppableBelow(EnumerationValueViewModel dragViewModel, ViewModel targetViewModel,
            DragDropType dropType)
        {
            if (dragViewModel.OwnerEntityId != null && !dragViewModel.OwnerEntityId.EqualsIgnoreVersion(targetViewModel.OwnerEntityId))
            {
                return false;
            }

            return false;

        }

        public override bool IsDroppableOn(EnumerationValueViewModel dragViewModel, ViewModel targetViewModel,
            DragDropType dropType)
        {
            return dragViewModel.OwnerEntityId != null && dragViewModel.OwnerEntityId.EqualsIgnoreVersion(targetViewModel.EntityId) && false;
        }
    }
}

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Extensions
{
    /// <summary>
    /// Class which contain edge context Builder of Aggregation Link
    /// </summary>
    
    [AddEdgeDiagramContext("Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDiagramWindowModel")]
    public class AggregationLinkContextBuilder : DiagramEdgeContextBuilder<ClassAggregationLinkSemanticViewModel>
    {
        /// <summary>
        /// Build an aggregation link with information of graph such as source and target Node, Direction...
        /// invoke the method BuildAggregationLink with the initialized parameters
        /// </summary>
        /// <param name="diagram">the class diagram</param>
        /// <param name="contextNode">the class to which contextual creation is carry out</param>
        /// <param name="otherNode">the node to which a link is created</param>
        /// <param name="directionName">contains two values, either Containers and Parts </param>
        /// <param name="semanticElementId">Entity ID of the semantic class</param>
        
        public override GraphEdgeViewModel BuildEdgeForSemanticElementId(DiagramViewModel diagram, 
            GraphNodeViewModel contextNode, GraphNodeViewModel otherNode, string directionName, EntityId semanticElementId)
        {
            // "Containers" makes the other node the source and the context node the target, and
            // "Parts" does the reverse, so aggregation links run from container to part. Any other
            // name throws ContextBuilderException.
            switch (directionName)
            {
                case "Containers":
                    return BuildAggregationLink(diagram, otherNode, contextNode, semanticElementId);
                case "Parts":
                    return BuildAggregationLink(diagram, contextNode, otherNode, semanticElementId);
                default:
                    throw new ContextBuilderException(string.Format("Unknown direction name '{0}'.", directionName));
            }
        }
       
        /// <summary>
        /// build an Aggregation link.
        /// </summary>
        /// <param name="diagram">the class diagram</param>
        /// <param name="sourceNode">First node</param>
        /// <param name="targetNode">Second node</param>
        /// <param name="semanticElementId">Entity ID of the semantic class</param>
        private GraphEdgeViewModel BuildAggregationLink(DiagramViewModel diagram, GraphNodeViewModel sourceNode,
            GraphNodeViewModel targetNode, EntityId semanticElementId)
        { 
            //ClassDiagramWindowModel distinguish the Diagram of class and the other diagram e.g. use case diagram
            var aggregationLink = ((ClassDiagramWindowModel)diagram).CreateItemInClassAggregationLinks(true);
            // The link mirrors the association builder: a query-only semantic view model
            // initialised from the relationship id.
            aggregationLink.Aggregation = new ClassAggregationLinkSemanticViewModel();
            aggregationLink.Aggregation.Init(semanticElementId, null);
            aggregationLink.Aggregation.IsQueryOnly = true;
            // A node without an EntityId is referenced by IntermediaryId, so each end receives
            // exactly one kind of id.
            if (sourceNode.EntityId != null)
            {
                aggregationLink.SourceNodeId = sourceNode.EntityId;
            }
            else
            {
                aggregationLink.SourceNodeIntermediaryId = sourceNode.IntermediaryId;
            }

            if (targetNode.EntityId != null)
            {
                aggregationLink.TargetNodeId = targetNode.EntityId;
            }
            else
            {
                aggregationLink.TargetNodeIntermediaryId = targetNode.IntermediaryId;
            }

            // All three labels are switched on for the new link.
            aggregationLink.IsEdgeLabelVisible = true;
            aggregationLink.IsSourceLabelVisible = true;
            aggregationLink.IsTargetLabelVisible = true;

            return aggregationLink;
        }

        /// <summary>
        ///     It is the link that is checked and also source and target relationship 
        /// </summary>
        /// <param name="diagram">ClassDiagram where the Action pop up context diagram has been performed</param>
        /// <param name="directionName">Containers or parts </param>
        /// <param name="relationshipId">EntityID Of Link</param>
        /// <param name="contextElementEntityId">EntityId of Edge </param>
        /// <param name="contextNode">Class on Which Action is performed</param>
        public override IEnumerable<GraphNodeViewModel> FindContextNodes(DiagramViewModel diagram, 
            string directionName, EntityId relationshipId, EntityId contextElementEntityId, GraphNodeViewModel contextNode)
        {
            // The hard cast restricts this builder to class diagrams, and any other diagram type
            // throws.
            var classDiagram = (ClassDiagramWindowModel)diagram;

            switch (directionName)
            {
                case "Containers":
                    // For "Containers", candidates are class nodes showing the context element
                    // that are not already the source of this aggregation into the context node.
                    return classDiagram.ClassNodes.Where(sourceNode =>
                        contextElementEntityId.EqualsIgnoreVersion(sourceNode.SemanticElementId) &&
                        !DoesAggregationRelationshipLinkExist(classDiagram, relationshipId, sourceNode,
                            contextNode)).OfType<GraphNodeViewModel>();
                case "Parts":
                    // For "Parts", the context node is the source and each candidate is checked as
                    // a target.
                    return classDiagram.ClassNodes.Where(targetNode =>
                        contextElementEntityId.EqualsIgnoreVersion(targetNode.SemanticElementId) &&
                        !DoesAggregationRelationshipLinkExist(classDiagram, relationshipId, contextNode,
                            targetNode)).OfType<GraphNodeViewModel>();
                default:
                    throw new ContextBuilderException(string.Format("Unknown direction name '{0}'.", directionName));
            }
        }
        
        /// <summary>
        /// Does a link with these properties (diagram, ID, sourceNode ID and target node)
        /// </summary>
        /// <param name="diagram">Class Diagram</param>
        /// <param name="relationshipId">link ID</param>
        /// <param name="sourceNode">source node ID</param>
        /// <param name="targetNode">target node ID</param>
        private bool DoesAggregationRelationshipLinkExist(DiagramViewModel diagram, EntityId relationshipId,
            GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode)
        {
            // The per-link test lives in ConnectsSourceNodeWithTargetNode, because shared-part
            // links need a tree search instead of a plain endpoint comparison.
            return ((ClassDiagramWindowModel)diagram).ClassAggregationLinks.Any(link => 
                ConnectsSourceNodeWithTargetNode(link, relationshipId, sourceNode, targetNode));
        }

        /// <summary>
        /// See if an aggregation link between two nodes already exists
        /// </summary>
        /// <param name="link">first node</param>
        /// <param name="relationshipId">relations ID</param>
        /// <param name="sourceNode">source node</param>
        /// <param name="targetNode">2nd node</param>
        private bool ConnectsSourceNodeWithTargetNode(ClassAggregationLinkViewModel link, EntityId relationshipId, 
            GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode)
        {
            // A link without a shared-part tree is matched like an association link, on
            // relationship id plus both endpoint EntityIds.
            if (link.TopmostAggrSharedPart == null)
            {
                return link.Aggregation.EntityId.EqualsIgnoreVersion(relationshipId) &&
                       link.SourceNodeId != null && link.SourceNodeId.EqualsIgnoreVersion(sourceNode.EntityId) &&
                       link.TargetNodeId != null && link.TargetNodeId.EqualsIgnoreVersion(targetNode.EntityId);
            }

            // For a shared-part link, the source side is its CommonClassNodeId. A different source
            // node rules the link out before the tree is searched.
            if (!link.CommonClassNodeId.EqualsIgnoreVersion(sourceNode.EntityId))
            {
                return false;
            }

            // The target and relationship are then looked up through the shared-part tree,
            // starting at its topmost part.
            return ConnectsToTargetNode(link.TopmostAggrSharedPart, targetNode, relationshipId);
        }

        /// <summary>
        /// is the link between two nodes
        /// </summary>
        /// <param name="targetNode">target node</param>
        /// <param name="relationshipId">link ID</param>
        private bool ConnectsToTargetNode(ClassAggregationSharedPartViewModel sharedPart, GraphNodeViewModel targetNode, 
            EntityId relationshipId)
        {
            // A shared part matches when one of its unique parts carries this relationship and
            // points at the target node's EntityId.
            if (sharedPart.UniqueAggregationParts.Any(u => u.Aggregation.EntityId.EqualsIgnoreVersion(relationshipId) 
                && u.UniqueNodeId.EqualsIgnoreVersion(targetNode.EntityId)))
            {
                return true;
            }

            // The search continues depth first through following shared parts. Example: the top
            // part has no unique part to C, but a following part does, so the recursive call
            // returns true. A part with no match and no following parts returns false.
            return sharedPart.FollowingAggrSharedParts.Any(s => ConnectsToTargetNode(s, targetNode, relationshipId));
        }
    }
}
