/*
 * Converts activity lane-node references and their revisions to and from view data. Reading fills
 * the diagram node id, the nested group element reference (through the view data factory) and, for
 * live entities only, the owner id taken from the first non-null owner link. Writing does the
 * reverse. It resolves the diagram node, then derives, inserts, re-points or updates the group
 * element reference before saving. Creation attaches a new reference to whichever parent type it
 * is given. Deletion removes the group element reference together with the reference.
 */
namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDataServices
{
  using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers;
  using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions;
  using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
  using Ixtevo.RiaFramework.RiaServices;
  using Ixtevo.RiaFramework.RiaViewData;
  using Ixtevo.Objectif.Components.EntityComponent.Entities;
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
  using Ixtevo.RiaFramework.RiaFilter;
  using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityCommon;
  using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;

  /// <summary>
  /// Works on three types: the live ActivityLaneNodeReference, its view data and its revision. The
  /// base class decides which of the overrides below runs for a given request.
  /// </summary>
  public class ActivityLaneNodeReferenceViewDataService : EntityAndRevisionViewDataServiceBase<ActivityLaneNodeReferenceViewData, ActivityLaneNodeReference, ActivityLaneNodeReferenceRevision>
  {
    protected override void CopyFromEntity(RiaSession session, ActivityLaneNodeReferenceViewData resultViewData, object parentEntity, ActivityLaneNodeReference sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      // Nested view data is queried one level shallower, and never below zero. For example, depth
      // 3 gives 2, while depth 1 and depth 0 both give 0.
      var childDepth = Math.Max(0, depth - 1);

      // Only the branch with no source entity uses this value, as the parent passed to
      // InitViewData.
      object filterParentEntity = parentEntity;
      if (sourceEntity != null)
      {
        GrandChildCounts grandChildCounts = null;
        // Grandchild counts are looked up only when the request is exactly one level deep. At any
        // other depth the nested query gets null.
        if (depth==1)
        {
          EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
          grandChildCounts = GetGrandChildCounts(session, entityId);
        }
        // NodeId and the nested group reference are filled before the owner checks. The early
        // returns below therefore never skip them.
        if (sourceEntity.Instance.AbstractDiagramNode != null)
        {
          resultViewData.NodeId = EntityService.GetEntityId(session, sourceEntity.Instance.AbstractDiagramNode);
        }
        if (sourceEntity.ModelActivityGroupElementReference != null)
        {
          resultViewData.ModelActivityGroupElementReference = ViewDataServiceFactory.QueryViewData<ActivityLaneNodeReferenceSemanticViewData>(session, sourceEntity.ModelActivityGroupElementReference, childDepth, filter, grandChildCounts);
        }

        // The owner checks run in a fixed order, and the first non-null link wins and returns. If
        // a reference had both an action node and a lane, the action node's id becomes
        // OwnerEntityId. If no owner link is set, OwnerEntityId is left as it was.
        if (sourceEntity.ActivityActionNode != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ActivityActionNode);
          return;
        }
        if (sourceEntity.ActivityLane != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ActivityLane);
          return;
        }
        if (sourceEntity.ActivityForkJoinNode != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ActivityForkJoinNode);
          return;
        }
        if (sourceEntity.ActivityDecisionNode != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ActivityDecisionNode);
          return;
        }
        if (sourceEntity.ActivityInitialNode != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ActivityInitialNode);
          return;
        }
        if (sourceEntity.ActivityFinalNode != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ActivityFinalNode);
          return;
        }
        if (sourceEntity.ActivityFlowFinalNode != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ActivityFlowFinalNode);
          return;
        }
        if (sourceEntity.ActivityObjectNode != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ActivityObjectNode);
          return;
        }
      }
      else
      {
        // With no source entity, the view data is being prepared for a new reference. The owner
        // comes from the parent, if one is given, and the group reference gets fresh initial view
        // data at the child depth.
        if (parentEntity != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
        }
        resultViewData.ModelActivityGroupElementReference = ViewDataServiceFactory.InitViewData<ActivityLaneNodeReferenceSemanticViewData>(session, filterParentEntity, childDepth, filter);
      }
    }

    protected override void CopyToEntity(RiaSession session, ActivityLaneNodeReference targetEntity, ActivityLaneNodeReferenceViewData sourceViewData)
    {
      // When the client sent no group reference, one is built from the diagram node's semantic
      // element, but only if that element is a ModelActivityElement. Its id is used as both
      // OwnerEntityId and ModelActivityElementId. The group id comes from
      // targetEntity.ActivityLane.ActivityPartition, so this path expects the reference to have a
      // lane.
      if (sourceViewData.ModelActivityGroupElementReference == null)
      {
        var modelActivityElement = EntityService.QueryEntity<IAbstractDiagramNode>(session, sourceViewData.NodeId).SemanticElement as ModelActivityElement;
        if (modelActivityElement != null)
        {
          var modelActivityElementId = EntityService.GetEntityId(session, modelActivityElement);
          var modelActivityGroupId = EntityService.GetEntityId(session, targetEntity.ActivityLane.ActivityPartition);
          sourceViewData.ModelActivityGroupElementReference = new ActivityLaneNodeReferenceSemanticViewData { OwnerEntityId = modelActivityElementId, ModelActivityGroupId = modelActivityGroupId, ModelActivityElementId = modelActivityElementId };
        }
      }
      // The diagram node link is re-resolved from NodeId on every write, not only when it changed.
      targetEntity.Instance.AbstractDiagramNode = EntityService.QueryEntity<IAbstractDiagramNode>(session, sourceViewData.NodeId);
      // There are three cases. No group reference clears the link. A transient one is inserted,
      // and the entity is then loaded by the id the insert returns. A persisted one is re-pointed
      // when its id differs from the current link, and then its own fields are updated.
      if (sourceViewData.ModelActivityGroupElementReference == null)
      {
        targetEntity.ModelActivityGroupElementReference = null;
      }
      else if (sourceViewData.ModelActivityGroupElementReference.IsTransient)
      {
        var transientId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.ModelActivityGroupElementReference);
        targetEntity.ModelActivityGroupElementReference = EntityService.QueryEntity<ModelActivityGroupElementReference>(session, transientId);
      }
      else
      {
        if (targetEntity.ModelActivityGroupElementReference == null || sourceViewData.ModelActivityGroupElementReference.EntityId != EntityService.GetEntityId(session, targetEntity.ModelActivityGroupElementReference))
        {
          targetEntity.ModelActivityGroupElementReference = EntityService.QueryEntity<ModelActivityGroupElementReference>(session, sourceViewData.ModelActivityGroupElementReference.EntityId);
        }
        ViewDataServiceFactory.UpdateViewData(session, sourceViewData.ModelActivityGroupElementReference);

      }
      // Saving comes last, after the diagram node and group reference links are settled.
      session.SaveOrUpdate(targetEntity);

    }

    /// <summary>
    /// The view data is not read here. The new reference gets an empty name and the global
    /// stereotype looked up by the activity-lane-node-reference name.
    /// </summary>
    protected override ActivityLaneNodeReference CreateEntity(RiaSession session, object parentEntity, ActivityLaneNodeReferenceViewData sourceViewData)
    {
      ActivityLaneNodeReference result = CreateEntity(session, parentEntity);

      result.Instance.Name = string.Empty;
      result.Instance.StereoType = session.GetGlobalStereoTypeByName(STEREOTYPE.ACTIVITY_LANE_NODE_REFERENCE);

      return result;
    }

    /// <summary>
    /// Checks the parent's type in order and stops at the first match. The eight activity owner
    /// types each set their own link, a plain diagram node sets Instance.AbstractDiagramNode, and
    /// any other IElement becomes Instance.Parent. A domain wrapper that matched none of these is
    /// unwrapped with GetInstance and tried again. A parent that fits no case returns null.
    /// </summary>
    protected override ModelActivityEntityWrappers.ActivityLaneNodeReference CreateEntity(RiaSession session, object parentEntity)
    {
      ModelActivityEntityWrappers.ActivityLaneNodeReference result = null;

      if (parentEntity is ModelActivityEntityWrappers.ActivityActionNode)
      {
        var parent = (ModelActivityEntityWrappers.ActivityActionNode)parentEntity;
        result = new ActivityLaneNodeReference(session);
        result.ActivityActionNode = parent;
      }
      else
      if (parentEntity is ModelActivityEntityWrappers.ActivityLane)
      {
        var parent = (ModelActivityEntityWrappers.ActivityLane)parentEntity;
        result = new ActivityLaneNodeReference(session);
        result.ActivityLane = parent;
      }
      else
      if (parentEntity is ModelActivityEntityWrappers.ActivityForkJoinNode)
      {
        var parent = (ModelActivityEntityWrappers.ActivityForkJoinNode)parentEntity;
        result = new ActivityLaneNodeReference(session);
        result.ActivityForkJoinNode = parent;
      }
      else
      if (parentEntity is ModelActivityEntityWrappers.ActivityDecisionNode)
      {
        var parent = (ModelActivityEntityWrappers.ActivityDecisionNode)parentEntity;
        result = new ActivityLaneNodeReference(session);
        result.ActivityDecisionNode = parent;
      }
      else
      if (parentEntity is ModelActivityEntityWrappers.ActivityInitialNode)
      {
        var parent = (ModelActivityEntityWrappers.ActivityInitialNode)parentEntity;
        result = new ActivityLaneNodeReference(session);
        result.ActivityInitialNode = parent;
      }
      else
      if (parentEntity is ModelActivityEntityWrappers.ActivityFinalNode)
      {
        var parent = (ModelActivityEntityWrappers.ActivityFinalNode)parentEntity;
        result = new ActivityLaneNodeReference(session);
        result.ActivityFinalNode = parent;
      }
      else
      if (parentEntity is ModelActivityEntityWrappers.ActivityFlowFinalNode)
      {
        var parent = (ModelActivityEntityWrappers.ActivityFlowFinalNode)parentEntity;
        result = new ActivityLaneNodeReference(session);
        result.ActivityFlowFinalNode = parent;
      }
      else
      if (parentEntity is ModelActivityEntityWrappers.ActivityObjectNode)
      {
        var parent = (ModelActivityEntityWrappers.ActivityObjectNode)parentEntity;
        result = new ActivityLaneNodeReference(session);
        result.ActivityObjectNode = parent;
      }
      else
      if (parentEntity is IAbstractDiagramNode)
      {
        var parent = (IAbstractDiagramNode)parentEntity;
        result = new ActivityLaneNodeReference(session);
        result.Instance.AbstractDiagramNode = parent;
      }
      else
      if (parentEntity is IElement)
      {
        var parent = (IElement)parentEntity;
        result = new ActivityLaneNodeReference(session);
        result.Instance.Parent = parent;
      } else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
      {
        result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
      }

      return result;
    }

    /// <summary>
    /// For a lane-node reference, this deletes the reference and the ModelActivityGroupElementReference it holds.
    /// Other entity types go to the base deletion.
    /// </summary>
    protected override void DeleteEntity(RiaSession session, object entity)
    {
      if (entity is ModelActivityEntityWrappers.ActivityLaneNodeReference)
      {
        // The group reference is read before the base deletion and deleted only after it. The
        // lane-node reference is therefore removed first.
        var groupElementReference = (entity as ModelActivityEntityWrappers.ActivityLaneNodeReference).ModelActivityGroupElementReference;
        base.DeleteEntity(session, entity);
        if (groupElementReference != null)
        {
          session.Delete(groupElementReference);
        }
      }
      else base.DeleteEntity(session, entity);
    }

    /// <summary>
    /// Mirrors CopyFromEntity for a revision, but no owner id is set. A null revision leaves the
    /// view data untouched instead of initialising it.
    /// </summary>
    protected override void CopyFromEntityRevision(RiaSession session, ActivityLaneNodeReferenceViewData resultViewData, object parentEntity, ActivityLaneNodeReferenceRevision sourceEntity, int depth, IEnumerable<Filter> filter)
    {
      var childDepth = Math.Max(0, depth - 1);

      if (sourceEntity != null)
      {
        GrandChildCounts grandChildCounts = null;
        // As in CopyFromEntity, grandchild counts are fetched only at depth 1, here keyed by the
        // revision's own entity id.
        if (depth == 1)
        {
          EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
          grandChildCounts = GetGrandChildCounts(session, entityId);
        }

        if (sourceEntity.Instance.AbstractDiagramNode != null)
        {
          resultViewData.NodeId = EntityService.GetEntityId(session, sourceEntity.Instance.AbstractDiagramNode);
        }
        // The nested group reference is read through the same factory query used for live
        // entities, with the revision's link as its source.
        if (sourceEntity.ModelActivityGroupElementReference != null)
        {
          resultViewData.ModelActivityGroupElementReference = ViewDataServiceFactory.QueryViewData<ActivityLaneNodeReferenceSemanticViewData>(session, sourceEntity.ModelActivityGroupElementReference, childDepth, filter, grandChildCounts);
        }


      }
    }
  }
}
