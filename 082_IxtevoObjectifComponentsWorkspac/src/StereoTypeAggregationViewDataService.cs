/*
 * Maps stereotype aggregations, which link a parent and a child stereotype and carry a built-in
 * flag, to view data and back. CopyFromEntity exposes the parent stereotype's icon, id and name
 * plus the flag, and uses the child stereotype as the owner. CopyToEntity resolves the parent
 * stereotype from the id the client sent and saves. CreateEntity creates an aggregation and
 * registers it on the stereotype it is created under.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using RiaFilter = Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices
{
  public class StereoTypeAggregationViewDataService : EntityViewDataServiceBase<StereoTypeAggregationViewData, StereoTypeAggregation>
  {
    protected override void CopyFromEntity(
      RiaSession session,
      StereoTypeAggregationViewData resultViewData,
      object parentEntity,
      StereoTypeAggregation? sourceEntity,
      Type? entityType,
      int depth,
      IEnumerable<RiaFilter.Filter> filter)
    {
      // The parent stereotype fields stay unset when the aggregation or its parent stereotype is
      // missing.
      if ((sourceEntity is not null) && (sourceEntity.ParentElementStereoType is not null))
      {
        resultViewData.ParentStereoTypeIcon = sourceEntity.ParentElementStereoType.Icon;
        resultViewData.ParentStereoTypeId = EntityService.GetEntityId(session, sourceEntity.ParentElementStereoType);
        resultViewData.ParentStereoTypeName = sourceEntity.ParentElementStereoType.Name;
      }

      if (sourceEntity is not null)
      {
        resultViewData.BuildIn = sourceEntity.BuildIn;
        if (sourceEntity.ChildElementStereoType is not null)
        {
          // The owner is the child stereotype, not the parent shown in the other fields.
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ChildElementStereoType);
        }
      }
      else if (parentEntity is not null)
      {
        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
      }
    }

    protected override void CopyToEntity(
      RiaSession session,
      StereoTypeAggregation targetEntity,
      StereoTypeAggregationViewData sourceViewData)
    {
      // A parent stereotype id is required; saving without one raises a plain Exception before
      // anything on the entity is changed.
      if (sourceViewData.ParentStereoTypeId is null)
      {
        throw new Exception("Parent stereotype cannot be null.");
      }

      // The id is resolved in this session so that the entity reference, not the id, is stored on
      // the aggregation.
      var stereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.ParentStereoTypeId);
      targetEntity.ParentElementStereoType = stereoType;
      targetEntity.BuildIn = sourceViewData.BuildIn;
      session.SaveOrUpdate(targetEntity);
    }

    protected override StereoTypeAggregation? CreateEntity(RiaSession session, object parentEntity)
    {
      StereoTypeAggregation? entity = null;
      if (parentEntity is IStereoType stereoType)
      {
        entity = new StereoTypeAggregation();
        // The new aggregation is added to the stereotype's collection at once, so it is linked to
        // that stereotype from creation.
        stereoType.AddItemToParentElementStereoTypeAggregations(entity);
      }
      else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
      {
        // Wrappers are unwrapped and retried; other parent types return null.
        entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
      }

      return entity;
    }
  }
}
