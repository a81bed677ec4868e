/*
 * Maps a class-diagram dependency link, and its stored revision, to the view data a client edits,
 * and maps edits back. CopyFromEntity and CopyFromEntityRevision copy the link's layout values and
 * its node and stereotype ids, then nest the dependency semantics one depth level shallower and
 * the edge label at the same depth. CopyToEntity writes the same layout values back, resolves both
 * nodes by id, inserts, updates or detaches the nested relationship, and then saves the link.
 * CreateEntity attaches a new link to a diagram or element parent, unwrapping wrapper parents by
 * calling itself again.
 */
using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers;
using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices
{
  /// <summary>
  /// Provides methods to create, retrieve, update, and delete <see cref="ClassDependsRelationshipLinkViewData"/> entities.
  /// </summary>
  public class ClassDependsRelationshipLinkViewDataService :
    EntityAndRevisionViewDataServiceBase<ClassDependsRelationshipLinkViewData, ClassDependsRelationshipLink, ClassDependsRelationshipLinkRevision>
  {
    //---------------------------------------------------------------------
    /// <summary>
    /// Copies properties from a <see cref="ClassDependsRelationshipLink"/> to a <see cref="ClassDependsRelationshipLinkViewData"/>.
    /// </summary>
    protected override void CopyFromEntity(RiaSession session, ClassDependsRelationshipLinkViewData resultViewData, object parentEntity,
      ClassDependsRelationshipLink sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      // One level shallower than the caller, never negative: depth 3 gives 2, depth 1 gives 0, and
      // depth 0 also gives 0 instead of -1.
      var dependsDepth = Math.Max(0, depth - 1);
      // Alias of the parent, read only in the branch below that handles a missing source link.
      var viewEntity = parentEntity;
      if (sourceEntity != null)
      {
        // Grandchild counts are computed only when depth is exactly 1; at every other depth null
        // is passed to the nested relationship query.
        GrandChildCounts grandChildCounts = null;
        if (depth == 1)
        {
          var sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
          grandChildCounts = GetGrandChildCounts(session, sourceEntityId);
        }
        // These layout values are read from Instance, and CopyToEntity writes the same set back,
        // so a new layout value has to be added in both methods and in CopyFromEntityRevision.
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
        // When a node is missing, its id keeps the view data's existing value instead of being
        // cleared.
        if (sourceEntity.TargetNode != null)
        {
          resultViewData.TargetNodeId = EntityService.GetEntityId(session, sourceEntity.TargetNode);
        }
        if (sourceEntity.SourceNode != null)
        {
          resultViewData.SourceNodeId = EntityService.GetEntityId(session, sourceEntity.SourceNode);
        }
        // Stereotype id and name are set together, and only when a stereotype is present.
        if (sourceEntity.Instance.StereoType != null)
        {
          resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
          resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
        }
        if (sourceEntity.DependsRelationship != null)
        {
          // The nested relationship is queried at the reduced depth together with the grandchild
          // counts; when there is no relationship, DependsRelationship keeps its existing value.
          resultViewData.DependsRelationship = ViewDataServiceFactory.QueryViewData<ClassDependsRelationshipLinkSemanticViewData>(
            session, sourceEntity.DependsRelationship, dependsDepth, filter, grandChildCounts);
        }
        // Unlike the relationship, the edge label view is built from Instance at the full depth
        // and receives the entity type.
        resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.QueryViewData<LinkEdgeLabelViewData>(session, sourceEntity.Instance, entityType, depth, filter);
        if (sourceEntity.ClassDiagram != null)
        {
          // For an existing link, the owner is the diagram it belongs to, not the parent argument.
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ClassDiagram);
        }
        // Returning here keeps the initialisation below from overwriting the values just copied.
        return;
      }
      // No source link: the view data describes a link that is not yet created, so the owner comes
      // from the parent when one is given.
      if (parentEntity != null)
      {
        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
      }
      // Both nested views are initialised rather than queried, because there is no entity to read
      // them from.
      resultViewData.DependsRelationship = ViewDataServiceFactory.InitViewData<ClassDependsRelationshipLinkSemanticViewData>(session, viewEntity, dependsDepth, filter);
      resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.InitViewData<LinkEdgeLabelViewData>(session, parentEntity, entityType, depth, filter);
    }
    //---------------------------------------------------------------------
    /// <summary>
    /// Copies properties from a <see cref="ClassDependsRelationshipLinkViewData"/> to a <see cref="ClassDependsRelationshipLink"/>.
    /// </summary>
    protected override void CopyToEntity(RiaSession session, ClassDependsRelationshipLink targetEntity,
      ClassDependsRelationshipLinkViewData sourceViewData)
    {
      // Mirrors the layout copy in CopyFromEntity, value for value.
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
      // Both nodes are looked up again on every save, so the link always points at whatever
      // entities the ids in the view data resolve to.
      targetEntity.SourceNode = EntityService.QueryEntity<ClassNode>(session, sourceViewData.SourceNodeId);
      targetEntity.TargetNode = EntityService.QueryEntity<ClassNode>(session, sourceViewData.TargetNodeId);

      // Three cases: a transient nested view is inserted and then attached, an existing one is
      // re-pointed if needed and updated, and a null one detaches the relationship.
      if (sourceViewData.DependsRelationship != null)
      {
        if (sourceViewData.DependsRelationship.IsTransient)
        {
          // Inserting returns the new entity id, which is then used to load the entity and attach
          // it to the link.
          var dependsRelationshipEntityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.DependsRelationship);
          targetEntity.DependsRelationship = EntityService.QueryEntity<IDependsRelationship>(session, dependsRelationshipEntityId);
        }
        else
        {
          // The relationship is loaded again only when none is attached or the attached one has a
          // different id than the view data.
          if (targetEntity.DependsRelationship == null ||
              sourceViewData.DependsRelationship.EntityId != EntityService.GetEntityId(session, targetEntity.DependsRelationship))
          {
            targetEntity.DependsRelationship = EntityService.QueryEntity<IDependsRelationship>
              (session, sourceViewData.DependsRelationship.EntityId);
          }
          // Runs whether or not the link was re-pointed, so edits to the relationship's own fields
          // are saved in both cases.
          ViewDataServiceFactory.UpdateViewData(session, sourceViewData.DependsRelationship);
        }
      }
      else
      {
        targetEntity.DependsRelationship = null;
      }

      // The link is saved last, after the nested relationship has been inserted or updated.
      session.SaveOrUpdate(targetEntity);
    }
    //---------------------------------------------------------------------
    /// <summary>
    /// Creates a new <see cref="ClassDependsRelationshipLink"/> and initializes its name and stereotype.
    /// </summary>
    protected override ClassDependsRelationshipLink CreateEntity(RiaSession session, object parentEntity, ClassDependsRelationshipLinkViewData sourceViewData)
      //-------------------------------------------------------------------
    {
      // The two-argument overload picks how the link is attached to its parent; this overload then
      // clears the name and assigns the stereotype.
      var entity = CreateEntity(session, parentEntity);
      entity.Name = string.Empty;
      // The stereotype is looked up by name in the session's project.
      entity.StereoType = ProjectExtension.GetStereoTypeByName(session.GetProject(), session, "ClassDependsRelationshipLink");

      return entity;
    }
    //---------------------------------------------------------------------
    protected override ClassDependsRelationshipLink CreateEntity(RiaSession session, object parentEntity)
    //---------------------------------------------------------------------
    {
      ClassDependsRelationshipLink ce = null;
      // The diagram check runs first, so a diagram parent sets ClassDiagram and never reaches the
      // element branch.
      if (parentEntity is ClassDiagram)
      {
        var cdia = parentEntity as ClassDiagram;
        ce = new ClassDependsRelationshipLink(session);
        ce.ClassDiagram = cdia;
      }
      else if (parentEntity is IElement)
      {
        var elem = parentEntity as IElement;
        ce = new ClassDependsRelationshipLink(session);
        // Any other element parent becomes the parent of the link's Instance.
        ce.Instance.Parent = elem;
      }
      else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
      {
        // A wrapper is unwrapped with GetInstance and passed through the same checks again.
        ce = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
      }
      // Null when the parent matches none of the three cases.
      return ce;
    }
    //---------------------------------------------------------------------
    protected override void CopyFromEntityRevision(RiaSession session, ClassDependsRelationshipLinkViewData resultViewData, object parentEntity,
      ClassDependsRelationshipLinkRevision sourceEntity, int depth, IEnumerable<Filter> filter)
    //---------------------------------------------------------------------
    {
      // Same clamp as in CopyFromEntity: depth 1 or 0 gives 0.
      var dependsDepth = Math.Max(0, depth - 1);
      // Unlike CopyFromEntity, a null revision leaves the view data untouched, and no owner id is
      // set either way.
      if (sourceEntity != null)
      {
        GrandChildCounts grandChildCounts = null;
        if (depth == 1)
        {
          // Initialize grandchild counts
          var sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
          // The counts are keyed by the revision's id, not the live link's id.
          grandChildCounts = GetGrandChildCounts(session, sourceEntityId);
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
        if (sourceEntity.TargetNode != null)
        {
          resultViewData.TargetNodeId = EntityService.GetEntityId(session, sourceEntity.TargetNode);
        }
        if (sourceEntity.SourceNode != null)
        {
          resultViewData.SourceNodeId = EntityService.GetEntityId(session, sourceEntity.SourceNode);
        }
        if (sourceEntity.Instance.StereoType != null)
        {
          resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
          resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
        }
        if (sourceEntity.DependsRelationship != null)
        {
          resultViewData.DependsRelationship = ViewDataServiceFactory.QueryViewData<ClassDependsRelationshipLinkSemanticViewData>(
            session, sourceEntity.DependsRelationship, dependsDepth, filter, grandChildCounts);
        }
        // This edge label query uses the overload without the entity type argument.
        resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.QueryViewData<LinkEdgeLabelViewData>(session, sourceEntity.Instance, depth, filter);
      }
    }
    //---------------------------------------------------------------------
  }
}
