/*
 * Maps a shared part of a class aggregation link to its view data and back, and also reads the
 * same view data from a revision snapshot. Reading copies the waypoint string, turns the following
 * shared parts and unique parts into view-data collections, and takes the owner id from the
 * aggregation link or else from the previous shared part. With no source entity, the owner comes
 * from the parent instead. Writing copies the waypoints back, saves the entity, then saves both
 * owned lists. Creation picks which reference to set from the runtime type of the parent,
 * unwrapping domain entity wrappers and dispatching again.
 */
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using ClassEntityWrappers = Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers;
using ClassEntityWrappersRevisions = Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions;
using ClassViewDatas = Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using EntityExtensions = Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Entities = Ixtevo.Objectif.Components.EntityComponent.Entities;
using RiaFilter = Ixtevo.RiaFramework.RiaFilter;
using RiaServices = Ixtevo.RiaFramework.RiaServices;
using ServerExtensions = Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

using System;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices
{
  public class ClassAggregationSharedPartViewDataService : EntityAndRevisionViewDataServiceBase<ClassViewDatas.ClassAggregationSharedPartViewData,
    ClassEntityWrappers.ClassAggregationSharedPart, ClassEntityWrappersRevisions.ClassAggregationSharedPartRevision>
  {
    protected override void CopyFromEntity(RiaSession session, ClassViewDatas.ClassAggregationSharedPartViewData resultViewData, Object parentEntity,
      ClassEntityWrappers.ClassAggregationSharedPart sourceEntity, Type entityType, Int32 depth, System.Collections.Generic.IEnumerable<RiaFilter.Filter> filter)
    {
      Int32 localDepth = Math.Max(0, depth - 1);

      if (sourceEntity != null)
      {
        RiaServices.GrandChildCounts grandChildCounts = null;
        // Grandchild counts are fetched only at depth 1; at any other depth null is handed to both
        // collection queries below.
        if (depth == 1)
        {
          var entityId = EntityService.GetEntityId(session, sourceEntity);
          grandChildCounts = base.GetGrandChildCounts(session, entityId);
        }

        resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;

        // Each child collection is read through GetItems with its property name, so the incoming
        // filter can be applied per collection before conversion.
        var followingAggrSharedParts = GetItems(session, sourceEntity.FollowingAggrSharedParts, "FollowingAggrSharedParts", filter);
        var uniqueAggregationParts = GetItems(session, sourceEntity.UniqueAggregationParts, "UniqueAggregationParts", filter);

        // Both collections receive the same depth, filter and grandchild counts that this method
        // received.
        resultViewData.FollowingAggrSharedParts = ViewDataServiceFactory.QueryViewDataCollection<ClassViewDatas.ClassAggregationSharedPartViewData>(session,
          followingAggrSharedParts, depth, filter, grandChildCounts);
        resultViewData.UniqueAggregationParts = ViewDataServiceFactory.QueryViewDataCollection<ClassViewDatas.ClassAggregationUniquePartViewData>(session,
          uniqueAggregationParts, depth, filter, grandChildCounts);

        // The aggregation link wins over the previous shared part, because a part hangs off either
        // the link or an earlier part; if neither is set, OwnerEntityId keeps whatever value it
        // already had.
        if (sourceEntity.ClassAggregationLink != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ClassAggregationLink);
        }
        else if (sourceEntity.PreviousAggrSharedPart != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.PreviousAggrSharedPart);
        }
      }
      else
      {
        // No entity yet (a new, unsaved view): the owner id is taken from the parent the part will
        // be created under.
        if (parentEntity != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
        }
      }
    }

    protected override void CopyToEntity(RiaSession session, ClassEntityWrappers.ClassAggregationSharedPart targetEntity,
      ClassViewDatas.ClassAggregationSharedPartViewData sourceViewData)
    {
      targetEntity.Instance.WaypointsAsString = sourceViewData.WaypointsAsString;
      // The target is saved before its owned lists are processed, so those list saves run against
      // an entity already held by the session.
      session.SaveOrUpdate(targetEntity);
      // The view data's collections are written into the entity's owned lists, with the target
      // passed as owner of each item.
      ViewDataServiceFactory.SaveOwnedEntityList<ClassEntityWrappers.ClassAggregationSharedPart, ClassViewDatas.ClassAggregationSharedPartViewData>(session, targetEntity, targetEntity.FollowingAggrSharedParts,
        sourceViewData.FollowingAggrSharedParts);
      ViewDataServiceFactory.SaveOwnedEntityList<ClassEntityWrappers.ClassAggregationUniquePart, ClassViewDatas.ClassAggregationUniquePartViewData>(session, targetEntity, targetEntity.UniqueAggregationParts,
        sourceViewData.UniqueAggregationParts);
    }

    protected override ClassEntityWrappers.ClassAggregationSharedPart CreateEntity(RiaSession session,
      Object parentEntity, ClassViewDatas.ClassAggregationSharedPartViewData sourceViewData)
    {
      // Delegates the parent-type dispatch to the two-argument overload; if that returns null
      // because no branch matched, the assignments below throw.
      ClassEntityWrappers.ClassAggregationSharedPart result = this.CreateEntity(session, parentEntity);

      result.Name = String.Empty;
      // The stereotype is looked up by the name "ClassAggregationLink" in the project attached to
      // the session.
      result.StereoType = ServerExtensions.SessionExtension.GetProject(session).GetStereoTypeByName(session, "ClassAggregationLink");
      return result;
    }

    protected override ClassEntityWrappers.ClassAggregationSharedPart CreateEntity(RiaSession session,
      Object parentEntity)
    {
      ClassEntityWrappers.ClassAggregationSharedPart result = null;
      // Wrapper types are tested before the raw entity interfaces: a wrapper parent sets the
      // wrapper-level property, while an interface parent sets a property on the underlying
      // Instance.
      if (parentEntity is ClassEntityWrappers.ClassAggregationLink)
      {
        ClassEntityWrappers.ClassAggregationLink parent =
          (ClassEntityWrappers.ClassAggregationLink)parentEntity;

        result = new ClassEntityWrappers.ClassAggregationSharedPart(session);
        result.ClassAggregationLink = parent;
      }
      else if (parentEntity is ClassEntityWrappers.ClassAggregationSharedPart)
      {
        ClassEntityWrappers.ClassAggregationSharedPart parent =
          (ClassEntityWrappers.ClassAggregationSharedPart)parentEntity;

        result = new ClassEntityWrappers.ClassAggregationSharedPart(session);
        result.PreviousAggrSharedPart = parent;
      }
      else if (parentEntity is Entities.IAbstractDiagramEdge)
      {
        Entities.IAbstractDiagramEdge parent =
          (Entities.IAbstractDiagramEdge)parentEntity;

        result = new ClassEntityWrappers.ClassAggregationSharedPart(session);
        // For a diagram edge parent, the new part is attached as part of that multi-edge.
        result.Instance.MultiEdge = parent;
      }
      else if (parentEntity is Entities.IAbstractSharedEdgePart)
      {
        Entities.IAbstractSharedEdgePart parent =
          (Entities.IAbstractSharedEdgePart)parentEntity;

        result = new ClassEntityWrappers.ClassAggregationSharedPart(session);
        result.Instance.PreviousSharedPart = parent;
      }
      else if (parentEntity is Entities.IElement)
      {
        Entities.IElement parent = (Entities.IElement)parentEntity;

        result = new ClassEntityWrappers.ClassAggregationSharedPart(session);
        result.Instance.Parent = parent;
      }
      else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
      {
        result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
      }

      // Null when the parent matched none of the branches.
      return result;
    }

    /// <summary>
    /// Revision counterpart of CopyFromEntity: the same waypoint and child-collection mapping, but
    /// no owner id is set from either the entity or the parent.
    /// </summary>
    protected override void CopyFromEntityRevision(RiaSession session, ClassViewDatas.ClassAggregationSharedPartViewData resultViewData, Object parentEntity, ClassEntityWrappersRevisions.ClassAggregationSharedPartRevision sourceEntity, Int32 depth, System.Collections.Generic.IEnumerable<RiaFilter.Filter> filter)
    {
      Int32 localDepth = Math.Max(0, depth - 1);

      if (sourceEntity != null)
      {
        RiaServices.GrandChildCounts grandChildCounts = null;
        if (depth == 1)
        {
          var entityId = EntityService.GetEntityId(session, sourceEntity);
          grandChildCounts = base.GetGrandChildCounts(session, entityId);
        }

        resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;

        var followingAggrSharedParts = GetItems(session, sourceEntity.FollowingAggrSharedParts, "FollowingAggrSharedParts", filter);
        var uniqueAggregationParts = GetItems(session, sourceEntity.UniqueAggregationParts, "UniqueAggregationParts", filter);

        resultViewData.FollowingAggrSharedParts = ViewDataServiceFactory.QueryViewDataCollection<ClassViewDatas.ClassAggregationSharedPartViewData>(session,
          followingAggrSharedParts, depth, filter, grandChildCounts);
        resultViewData.UniqueAggregationParts = ViewDataServiceFactory.QueryViewDataCollection<ClassViewDatas.ClassAggregationUniquePartViewData>(session,
          uniqueAggregationParts, depth, filter, grandChildCounts);
      }
    }
  }
}
