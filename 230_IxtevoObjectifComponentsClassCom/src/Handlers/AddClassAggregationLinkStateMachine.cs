/*
 * Lets the user draw aggregation edges between class nodes on a class diagram. It handles three
 * cases. CreateEdge fills a new semantic aggregation on the temporary edge and saves it.
 * SplitSimpleEdgeTowardsTargetNode turns an existing simple edge into a multi-edge whose shared
 * trunk starts at the source node and has two unique branches. HandleSharedPartTowardsTargetNode
 * adds one more branch to an existing shared part. The part-creation and removal overrides act
 * only on aggregation part types and otherwise return null or do nothing. Every saving path shows
 * a wait cursor, then clears the temporary view models and resets the cursor in a finally block.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Handlers;

/// <summary>
/// StateMachine for creating aggregation link.
/// </summary>
[AddEdgeHandlerDiagramContext("Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDiagramWindowModel", "ClassAggregationLinks")]
public class AddClassAggregationLinkStateMachine : AddEdgeStateMachine<ClassAggregationLinkViewModel>
{
    /// <summary>
    /// The source node becomes the container and the target the part, with defaults of 1 to many
    /// cardinality, role names taken from the class names, and Composition set true. The casts to
    /// ClassDiagramClassNodeViewModel rely on the node checks below admitting only that exact type.
    /// </summary>
    protected override void CreateEdge(GraphNodeViewModel targetNode)
    {
        var aggregation = new ClassAggregationLinkSemanticViewModel();
        // The source's semantic element id is used three times: to initialize the aggregation, as
        // ContainerId, and as ParentId, so the container class is also the parent.
        aggregation.InitNew(SourceNode.SemanticElementId);
        aggregation.ContainerId = SourceNode.SemanticElementId;
        aggregation.PartId = targetNode.SemanticElementId;
        aggregation.ParentId = SourceNode.SemanticElementId;
        aggregation.AggregationName = "";
        aggregation.ContainerCardinality = "1";
        aggregation.PartCardinality = "*";
        aggregation.ContainerRoleName = ((ClassDiagramClassNodeViewModel)SourceNode).Class.Name;
        aggregation.PartRoleName = ((ClassDiagramClassNodeViewModel)targetNode).Class.Name;
        // Newly drawn edges are always compositions; branches created when splitting copy this
        // flag from the existing link instead.
        aggregation.Composition = true;

        TmpEdgeViewModel.SemanticElement = aggregation;
        // All three labels are made visible before the routing strategy initializes them,
        // including the middle edge label, which association edges keep hidden.
        TmpEdgeViewModel.IsSourceLabelVisible = true;
        TmpEdgeViewModel.IsTargetLabelVisible = true;
        TmpEdgeViewModel.IsEdgeLabelVisible = true;

        //Initialize labels for edge
        ParentDiagram.RoutingStrategy.InitAllLabels(TmpEdgeViewModel);

        // The finally block clears the temporary view models and resets the cursor even if Save
        // throws, and the exception still propagates to the caller.
        try
        {
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ClassAggregationLinkViewModel));
            Save();
        }
        finally
        {
            ClearTempViewModels();
            ViewModelService.CursorService.ResetOverrideCursor();
        }
    }

    protected override bool CanHaveAsSourceNode(GraphNodeViewModel sourceNode)
    {
        // An exact full-name comparison, so a type derived from the class node view model is
        // rejected as a source.
        var sourceConcreteType = sourceNode.GetType().FullName;

        var result = false;
        if (sourceConcreteType == "Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDiagramClassNodeViewModel")
            result = true;
        return result;
    }

    protected override bool CanHaveAsTargetNodeForSourceNode(GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode)
    {
        var targetConcreteType = targetNode.GetType().FullName;
        var sourceConcreteType = sourceNode.GetType().FullName;

        var result = false;
        // Only the target's type is tested, so this check on its own does not stop the source node
        // from also being the target.
        if (targetConcreteType == "Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDiagramClassNodeViewModel")
            result = true;

        return result;
    }

    protected override EdgeJoinConstraintKind EdgeJoinConstraint => EdgeJoinConstraintKind.Aggregation;

    /// <summary>
    /// Returns null when the given part is not an aggregation shared part, and likewise in the
    /// unique-part variant below.
    /// </summary>
    protected override MultiEdgeSharedPartViewModel CreateItemInNextSharedParts(MultiEdgeSharedPartViewModel edgePart)
    {
        MultiEdgeSharedPartViewModel newSharedPart = null;
        if (edgePart is ClassAggregationSharedPartViewModel sharedPart)
            newSharedPart = sharedPart.CreateItemInFollowingAggrSharedParts(true);

        return newSharedPart;
    }

    protected override MultiEdgeUniquePartViewModel CreateItemInUniqueParts(MultiEdgeSharedPartViewModel edgePart)
    {
        MultiEdgeUniquePartViewModel newUniquePart = null;
        if (edgePart is ClassAggregationSharedPartViewModel sharedPart)
            newUniquePart = sharedPart.CreateItemInUniqueAggregationParts(true);

        return newUniquePart;
    }

    /// <summary>
    /// The removal is chosen by the runtime type of the part being removed; any other pairing of
    /// types is silently ignored.
    /// </summary>
    protected override void RemovePart(MultiEdgeSharedPartViewModel parentEdgePart, GraphEdgePartViewModel partToRemove)
    {
        if (parentEdgePart is ClassAggregationSharedPartViewModel sharedPart)
        {
            if (partToRemove is ClassAggregationUniquePartViewModel unique)
                sharedPart.RemoveItemFromUniqueAggregationParts(unique);
            else if (partToRemove is ClassAggregationSharedPartViewModel shared)
                sharedPart.RemoveItemFromFollowingAggrSharedParts(shared);
        }
    }

    /// <summary>
    /// The clicked simple edge becomes a multi-edge whose common node is the source.
    /// TmpUniquePartForNewRelationship receives a brand-new aggregation to targetNode.
    /// TmpUniquePartForOldRelationship takes over the link's existing aggregation and target end.
    /// </summary>
    protected override void SplitSimpleEdgeTowardsTargetNode(GraphNodeViewModel targetNode)
    {
        var existingClassAggregationLink = ClickedEdgePart.Edge as ClassAggregationLinkViewModel;

        var classAggregationUniquePartFrom = TmpUniquePartForNewRelationship as ClassAggregationUniquePartViewModel;
        var classAggregationUniquePartTo = TmpUniquePartForOldRelationship as ClassAggregationUniquePartViewModel;

        classAggregationUniquePartFrom.IsUniqueLabelVisible = true;
        classAggregationUniquePartFrom.UniqueNodeId = targetNode.EntityId;
        // The new branch reuses the existing link's container cardinality, container role,
        // stereotype and composition flag. Its name is empty, its part cardinality is many, and
        // its part role is the target class name.
        classAggregationUniquePartFrom.Aggregation = new ClassAggregationLinkSemanticViewModel
        {
            AggregationName = "",
            ParentId = SourceNode.SemanticElementId,
            ContainerId = SourceNode.SemanticElementId,
            ContainerCardinality = existingClassAggregationLink.Aggregation.ContainerCardinality,
            ContainerRoleName = existingClassAggregationLink.Aggregation.ContainerRoleName,
            PartId = targetNode.SemanticElementId,
            PartCardinality = "*",
            PartRoleName = ((ClassDiagramClassNodeViewModel)targetNode).Class.Name,
            StereoTypeId = existingClassAggregationLink.Aggregation.StereoTypeId,
            Composition = existingClassAggregationLink.Aggregation.Composition,
        };
        // Unlike CreateEdge, which uses the source's id, the new branch is initialized with the
        // target node's semantic element id.
        classAggregationUniquePartFrom.Aggregation.InitNew(targetNode.SemanticElementId);

        // The old branch copies every field of the existing aggregation, including the attribute
        // and property ids on both ends.
        classAggregationUniquePartTo.Aggregation = new ClassAggregationLinkSemanticViewModel
        {
            AggregationName = existingClassAggregationLink.Aggregation.AggregationName,
            ParentId = existingClassAggregationLink.Aggregation.ParentId,
            ContainerId = existingClassAggregationLink.Aggregation.ContainerId,
            ContainerCardinality = existingClassAggregationLink.Aggregation.ContainerCardinality,
            ContainerRoleName = existingClassAggregationLink.Aggregation.ContainerRoleName,
            ContainerAttributeId = existingClassAggregationLink.Aggregation.ContainerAttributeId,
            ContainerPropertyId = existingClassAggregationLink.Aggregation.ContainerPropertyId,
            PartId = existingClassAggregationLink.Aggregation.PartId,
            PartCardinality = existingClassAggregationLink.Aggregation.PartCardinality,
            PartRoleName = existingClassAggregationLink.Aggregation.PartRoleName,
            PartAttributeId = existingClassAggregationLink.Aggregation.PartAttributeId,
            PartPropertyId = existingClassAggregationLink.Aggregation.PartPropertyId,
            StereoTypeId = existingClassAggregationLink.Aggregation.StereoTypeId,
            Composition = existingClassAggregationLink.Aggregation.Composition,
        };
        // Init reuses the existing aggregation's entity and owner ids, so this branch keeps the
        // identity of the stored aggregation rather than creating a new one.
        classAggregationUniquePartTo.Aggregation.Init(existingClassAggregationLink.Aggregation.EntityId, existingClassAggregationLink.Aggregation.OwnerEntityId);
        classAggregationUniquePartTo.UniqueNodeId = existingClassAggregationLink.TargetNodeId;
        classAggregationUniquePartTo.IsUniqueLabelVisible = existingClassAggregationLink.IsTargetLabelVisible;

        // The label position is carried over only when the old target label was visible; otherwise
        // the branch keeps its default label position.
        if (classAggregationUniquePartTo.IsUniqueLabelVisible)
        {
            classAggregationUniquePartTo.UniqueLabelAnchor = existingClassAggregationLink.TargetLabelAnchor;
            classAggregationUniquePartTo.UniqueLabelX = existingClassAggregationLink.TargetLabelX;
            classAggregationUniquePartTo.UniqueLabelY = existingClassAggregationLink.TargetLabelY;
        }

        // The aggregation is detached from the edge only after all its fields have been copied
        // above; from here on, the semantic data lives on the unique parts.
        existingClassAggregationLink.Aggregation = null;
        classAggregationUniquePartTo.UniqueNodeId = existingClassAggregationLink.TargetNodeId;
        // Moves the edge's target-label information onto the old branch's unique label.
        classAggregationUniquePartTo.UpdateLabelInfo(LabelType.Unique, existingClassAggregationLink, LabelType.Target);

        // The edge is switched to a one-common-end join anchored at the source node. Its own
        // source and target ids are cleared because each end now belongs to a unique part.
        existingClassAggregationLink.CurrentEdgeJoinKind = EdgeJoinKind.OneEndNodeInCommon;
        existingClassAggregationLink.CommonNodeId = SourceNode.EntityId;
        existingClassAggregationLink.SourceNodeId = null;
        existingClassAggregationLink.TargetNodeId = null;

        // Label constraints are forced on the new branch's unique label and on the shared part's
        // source label, with different flags for the two.
        ParentDiagram.RoutingStrategy.ForceLabelConstraints(classAggregationUniquePartFrom, LabelType.Unique, true);
        ParentDiagram.RoutingStrategy.ForceLabelConstraints(TmpSharedPart, LabelType.Source, false);
        
        try
        {
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ClassAggregationLinkViewModel));
            // The clicked edge part is passed both as the model to update and as the query
            // context.
            ViewModelService.UpdateViewModelAndQueryResult(ClickedEdgePart, ClickedEdgePart);
        }
        finally
        {
            ClearTempViewModels();
            ViewModelService.CursorService.ResetOverrideCursor();
        }
    }

    /// <summary>
    /// Adds a branch to an existing multi-edge. Container data is copied from the edge's
    /// FirstEndPart, and the cast throws if that part is not an aggregation unique part.
    /// </summary>
    protected override void HandleSharedPartTowardsTargetNode(GraphNodeViewModel targetNode)
    {
        var existingClassAggregationLink = ClickedEdgePart.Edge as ClassAggregationLinkViewModel;

        var classAggregationUniquePartTo = TmpUniquePartForNewRelationship as ClassAggregationUniquePartViewModel;
        classAggregationUniquePartTo.IsUniqueLabelVisible = true;
        classAggregationUniquePartTo.UniqueNodeId = targetNode.EntityId;

        var clickedAggregationUniquePart = (ClassAggregationUniquePartViewModel)existingClassAggregationLink.FirstEndPart;
        classAggregationUniquePartTo.Aggregation = new ClassAggregationLinkSemanticViewModel
        {
            AggregationName = "",
            ParentId = SourceNode.SemanticElementId,
            ContainerId = SourceNode.SemanticElementId,
            ContainerCardinality = clickedAggregationUniquePart.Aggregation.ContainerCardinality,
            ContainerRoleName = clickedAggregationUniquePart.Aggregation.ContainerRoleName,
            PartId = targetNode.SemanticElementId,
            PartCardinality = "*",
            PartRoleName = ((ClassDiagramClassNodeViewModel)targetNode).Class.Name,
            StereoTypeId = clickedAggregationUniquePart.Aggregation.StereoTypeId,
            Composition = clickedAggregationUniquePart.Aggregation.Composition,
        };
        // As in the split case, the new branch's aggregation is initialized with the target node's
        // semantic element id.
        classAggregationUniquePartTo.Aggregation.InitNew(targetNode.SemanticElementId);

        // Works out the service id, its parameters and the new edge part used by the non-append
        // branch below.
        PrepareServiceCall(classAggregationUniquePartTo, existingClassAggregationLink, out IList<ViewModel> serviceParameters1, out string serviceId, out GraphEdgePartViewModel newEdgePart);

        try
        {
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ClassAggregationLinkViewModel));

            // When the click appends to the shared part, the part is inserted directly into
            // UniqueAggregationParts. Otherwise the edge service runs the operation that
            // PrepareServiceCall chose.
            if (Scenario == BaseAddEdgeStateMachine.ScenarioKind.AppendToSharedPart)
            {
                ViewModelService.InsertViewModelAndQueryResult<ClassAggregationUniquePartViewModel>(ClickedEdgePart, classAggregationUniquePartTo, "UniqueAggregationParts");
            }
            else
            {
                ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.EdgeModelService",
                                                    serviceId, ClickedEdgePart, serviceParameters1, new[] { newEdgePart });
            }
        }
        finally
        {
            ClearTempViewModels();
            ViewModelService.CursorService.ResetOverrideCursor();
        }
    }
    /// <summary>
    /// The part is marked temporary and stored as the edge's topmost shared part, so the edge and
    /// its part point at each other.
    /// </summary>
    protected override MultiEdgeSharedPartViewModel CreateTopmostSharedPart(GraphEdgeViewModel edge)
    {
        var topmostSharedPart = new ClassAggregationSharedPartViewModel();
        topmostSharedPart.IsTemporary = true;
        topmostSharedPart.InitNew(edge.EntityId, edge);
        edge.TopmostSharedPart = topmostSharedPart;
        return topmostSharedPart;
    }
    
    public override bool HasRightToCreateSemanticElement()
    {
        // Creation is allowed when the workspace grants access to the aggregation entity type or
        // any stereotype derived from it.
        return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.EntityComponent.Entities.IAggregation");
    }
}
