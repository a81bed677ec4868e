/*
 * Converts between a stored link and the view data a client edits. The link joins a system-context
 * rule node to a system-context element node, and the view data carries the edge's label
 * visibility, positions, anchors, waypoints and join kind. CopyFromEntity reads a current link and
 * CopyFromEntityRevision reads a stored revision; both pass the nested rule-application
 * relationship and the edge-label view to ViewDataServiceFactory. CopyToEntity runs the reverse
 * path: it resolves ids back to entities, inserts or updates the nested relationship, and saves
 * the link last. CreateEntity builds a new link attached to whichever owner the caller supplies,
 * unwrapping domain wrappers first.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
  public class ContextElementRuleApplicationLinkViewDataService : EntityAndRevisionViewDataServiceBase<ContextElementRuleApplicationLinkViewData, ContextElementRuleApplicationLink, ContextElementRuleApplicationLinkRevision>
  {
    /// <summary>
    /// Fills resultViewData from an existing link. When sourceEntity is null, it fills defaults for
    /// a new link owned by parentEntity instead.
    /// </summary>
    protected override void CopyFromEntity(RiaSession session, ContextElementRuleApplicationLinkViewData resultViewData, object parentEntity, ContextElementRuleApplicationLink sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      // Nested view data is requested one level shallower, clamped at zero: depth 3 gives 2, depth
      // 1 gives 0, and depth 0 also gives 0.
      int num = Math.Max(0, depth - 1);
      object parentEntity1 = parentEntity;
      // A new link gets the global stereotype registered under the link's type name, so the client
      // has a stereotype id before one is chosen.
      if (sourceEntity == null)
        resultViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("ContextElementRuleApplicationLink"));
      if (sourceEntity != null)
      {
        GrandChildCounts grandChildCounts = null;
        // Grandchild counts are gathered only at depth 1, where the nested relationship is queried
        // at depth 0. At any other depth null is passed along instead.
        if (depth == 1)
        {
          EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
          grandChildCounts = this.GetGrandChildCounts(session, entityId);
        }
        // Edge layout state is copied field by field from the wrapped instance. The same field
        // list appears in CopyFromEntityRevision and, reversed, in CopyToEntity, so a new field
        // has to be added in all three.
        resultViewData.IsEdgeLabelVisible = sourceEntity.Instance.IsEdgeLabelVisible;
        resultViewData.IsSourceLabelVisible = sourceEntity.Instance.IsSourceLabelVisible;
        resultViewData.IsTargetLabelVisible = sourceEntity.Instance.IsTargetLabelVisible;
        resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
        resultViewData.EdgeLabelX = sourceEntity.Instance.EdgeLabelX;
        resultViewData.EdgeLabelY = sourceEntity.Instance.EdgeLabelY;
        resultViewData.SourceLabelX = sourceEntity.Instance.SourceLabelX;
        resultViewData.SourceLabelY = sourceEntity.Instance.SourceLabelY;
        resultViewData.TargetLabelX = sourceEntity.Instance.TargetLabelX;
        resultViewData.TargetLabelY = sourceEntity.Instance.TargetLabelY;
        resultViewData.SourceLabelAnchor = sourceEntity.Instance.SourceLabelAnchor;
        resultViewData.TargetLabelAnchor = sourceEntity.Instance.TargetLabelAnchor;
        resultViewData.EdgeLabelAnchor = sourceEntity.Instance.EdgeLabelAnchor;
        resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;
        // The rule node is reported as the edge's source and the element node as its target.
        // Either id stays unset when that end is missing.
        if (sourceEntity.SystemContextRuleNode != null)
          resultViewData.SourceNodeId = EntityService.GetEntityId(session, sourceEntity.SystemContextRuleNode);
        if (sourceEntity.SystemContextElementNode != null)
          resultViewData.TargetNodeId = EntityService.GetEntityId(session, sourceEntity.SystemContextElementNode);
        // Id and name come from the instance's own stereotype. When none is assigned, both keep
        // whatever the view data already held.
        if (sourceEntity.Instance.StereoType != null)
        {
          resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
          resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
        }
        // The nested relationship is queried at the reduced depth, together with the grandchild
        // counts gathered above.
        if (sourceEntity.ContextElementRuleApplication != null)
          resultViewData.ContextElementRuleApplication = ViewDataServiceFactory.QueryViewData<ContextElementRuleApplicationRelationshipViewData>(session, sourceEntity.ContextElementRuleApplication, num, filter, grandChildCounts);
        // Unlike the relationship, the edge-label view is built from the wrapped instance at the
        // full depth, not the reduced one.
        resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.QueryViewData<DiagramComponent.DiagramViewDatas.LinkEdgeLabelViewData>(session, sourceEntity.Instance, entityType, depth, filter);
        // The owning diagram supplies OwnerEntityId; a link without a diagram leaves it unset.
        if (sourceEntity.SystemContextDiagram != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.SystemContextDiagram);
          return;
        }
      }
      else
      {
        // For a new link, the owner is whatever parent was passed, and both nested views are
        // initialized rather than queried.
        if (parentEntity != null)
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
        resultViewData.ContextElementRuleApplication = ViewDataServiceFactory.InitViewData<ContextElementRuleApplicationRelationshipViewData>(session, parentEntity1, num, filter);
        resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.InitViewData<DiagramComponent.DiagramViewDatas.LinkEdgeLabelViewData>(session, parentEntity, entityType, depth, filter);
      }
    }

    /// <summary>
    /// Writes client edits back onto the link and saves it. It can also modify sourceViewData
    /// itself by filling in a default stereotype id.
    /// </summary>
    protected override void CopyToEntity(RiaSession session, ContextElementRuleApplicationLink targetEntity, ContextElementRuleApplicationLinkViewData sourceViewData)
    {
      // The default is written onto the view data before the stereotype lookup below, so that
      // lookup resolves the global link stereotype when the client sent none.
      if (sourceViewData.StereoTypeId == null)
        sourceViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("ContextElementRuleApplicationLink"));
      // The link's name is reset to empty on every save rather than taken from the view data.
      targetEntity.Name = string.Empty;
      targetEntity.Instance.IsEdgeLabelVisible = sourceViewData.IsEdgeLabelVisible;
      targetEntity.Instance.IsSourceLabelVisible = sourceViewData.IsSourceLabelVisible;
      targetEntity.Instance.IsTargetLabelVisible = sourceViewData.IsTargetLabelVisible;
      targetEntity.Instance.WaypointsAsString = sourceViewData.WaypointsAsString;
      targetEntity.Instance.EdgeLabelX = sourceViewData.EdgeLabelX;
      targetEntity.Instance.EdgeLabelY = sourceViewData.EdgeLabelY;
      targetEntity.Instance.SourceLabelX = sourceViewData.SourceLabelX;
      targetEntity.Instance.SourceLabelY = sourceViewData.SourceLabelY;
      targetEntity.Instance.TargetLabelX = sourceViewData.TargetLabelX;
      targetEntity.Instance.TargetLabelY = sourceViewData.TargetLabelY;
      targetEntity.Instance.SourceLabelAnchor = sourceViewData.SourceLabelAnchor;
      targetEntity.Instance.TargetLabelAnchor = sourceViewData.TargetLabelAnchor;
      targetEntity.Instance.EdgeLabelAnchor = sourceViewData.EdgeLabelAnchor;
      targetEntity.Instance.CurrentEdgeJoinKind = sourceViewData.CurrentEdgeJoinKind;
      // Both edge ends and the stereotype are re-resolved from their ids on every save, replacing
      // the current references.
      targetEntity.SystemContextRuleNode = EntityService.QueryEntity<SystemContextRuleNode>(session, sourceViewData.SourceNodeId);
      targetEntity.SystemContextElementNode = EntityService.QueryEntity<SystemContextElementNode>(session, sourceViewData.TargetNodeId);
      targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
      // The nested relationship has three cases. Null detaches it. A transient one is inserted
      // first and then loaded by its new id. An existing one is re-linked only when the target has
      // none or its id differs, and then its own edits are pushed through UpdateViewData.
      if (sourceViewData.ContextElementRuleApplication == null)
      {
        targetEntity.ContextElementRuleApplication = null;
      }
      else
      {
        if (sourceViewData.ContextElementRuleApplication.IsTransient)
        {
          EntityId entityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.ContextElementRuleApplication);
          targetEntity.ContextElementRuleApplication = EntityService.QueryEntity<ContextElementRuleApplication>(session, entityId);
        }
        else
        {
          if (targetEntity.ContextElementRuleApplication == null || sourceViewData.ContextElementRuleApplication.EntityId != EntityService.GetEntityId(session, targetEntity.ContextElementRuleApplication))
            targetEntity.ContextElementRuleApplication = EntityService.QueryEntity<ContextElementRuleApplication>(session, sourceViewData.ContextElementRuleApplication.EntityId);
          ViewDataServiceFactory.UpdateViewData(session, sourceViewData.ContextElementRuleApplication);
        }
      }
      // Saving comes last, so the link is persisted with its resolved references and any newly
      // inserted relationship.
      session.SaveOrUpdate(targetEntity);
    }

    /// <summary>
    /// Builds a blank link attached to its owner. The kind of parent decides which reference is
    /// set.
    /// </summary>
    protected override ContextElementRuleApplicationLink CreateEntity(RiaSession session, object parentEntity)
    {
      ContextElementRuleApplicationLink entity = null;
      // The diagram test comes first, so a parent that passes both tests is attached as a diagram
      // link.
      if (parentEntity is SystemContextDiagram)
      {
        SystemContextDiagram systemContextDiagram = (SystemContextDiagram) parentEntity;
        entity = new ContextElementRuleApplicationLink(session);
        entity.SystemContextDiagram = systemContextDiagram;
      }
      else if (parentEntity is IElement)
      {
        // Element parents are attached through the instance's Parent rather than through a diagram
        // reference.
        IElement instance = (IElement) parentEntity;
        entity = new ContextElementRuleApplicationLink(session);
        entity.Instance.Parent = instance;
      }
      else if (typeof (IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
        entity = this.CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
      // Wrapper parents are unwrapped by the recursive call above, so a wrapper around a diagram
      // ends up in the diagram branch. A parent of no matching kind returns null.
      return entity;
    }

    /// <summary>
    /// Revision counterpart of CopyFromEntity. A null revision leaves the view data untouched, no
    /// default stereotype is set, and no owner id is reported.
    /// </summary>
    protected override void CopyFromEntityRevision(RiaSession session, ContextElementRuleApplicationLinkViewData resultViewData, object parentEntity, ContextElementRuleApplicationLinkRevision sourceEntity, int depth, IEnumerable<Filter> filter)
    {
      int num = Math.Max(0, depth - 1);
      if (sourceEntity == null)
        return;
      GrandChildCounts grandChildCounts = null;
      if (depth == 1)
      {
        EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
        grandChildCounts = this.GetGrandChildCounts(session, entityId);
      }
      resultViewData.IsEdgeLabelVisible = sourceEntity.Instance.IsEdgeLabelVisible;
      resultViewData.IsSourceLabelVisible = sourceEntity.Instance.IsSourceLabelVisible;
      resultViewData.IsTargetLabelVisible = sourceEntity.Instance.IsTargetLabelVisible;
      resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
      resultViewData.EdgeLabelX = sourceEntity.Instance.EdgeLabelX;
      resultViewData.EdgeLabelY = sourceEntity.Instance.EdgeLabelY;
      resultViewData.SourceLabelX = sourceEntity.Instance.SourceLabelX;
      resultViewData.SourceLabelY = sourceEntity.Instance.SourceLabelY;
      resultViewData.TargetLabelX = sourceEntity.Instance.TargetLabelX;
      resultViewData.TargetLabelY = sourceEntity.Instance.TargetLabelY;
      resultViewData.SourceLabelAnchor = sourceEntity.Instance.SourceLabelAnchor;
      resultViewData.TargetLabelAnchor = sourceEntity.Instance.TargetLabelAnchor;
      resultViewData.EdgeLabelAnchor = sourceEntity.Instance.EdgeLabelAnchor;
      resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;
      if (sourceEntity.SystemContextRuleNode != null)
        resultViewData.SourceNodeId = EntityService.GetEntityId(session, sourceEntity.SystemContextRuleNode);
      if (sourceEntity.SystemContextElementNode != null)
        resultViewData.TargetNodeId = EntityService.GetEntityId(session, sourceEntity.SystemContextElementNode);
      if (sourceEntity.Instance.StereoType != null)
      {
        resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
        resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
      }
      if (sourceEntity.ContextElementRuleApplication != null)
        resultViewData.ContextElementRuleApplication = ViewDataServiceFactory.QueryViewData<ContextElementRuleApplicationRelationshipViewData>(session, sourceEntity.ContextElementRuleApplication, num, filter, grandChildCounts);
      // The edge-label view is queried here without an entity type, unlike the current-entity
      // path.
      resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.QueryViewData<DiagramComponent.DiagramViewDatas.LinkEdgeLabelViewData>(session, sourceEntity.Instance, depth, filter);
    }
  }
}
