/*
 * Maps resource requests between their entity, their revision and the project dialog's view data,
 * and creates new requests under a parent. CopyFromEntity and CopyFromEntityRevision fill the same
 * dates, work times, probability and pool id and name, but only the entity path sets
 * OwnerEntityId. CopyToEntity writes the edited fields back, resolves the pool from its id and
 * saves the request through the session. CreateEntity attaches a new request to a Project, to an
 * IElement's owned elements, or to whatever an IDomainEntityWrapper wraps.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDataServices
{
  public class ProjectDialogResourceRequestViewDataService : EntityAndRevisionViewDataServiceBase<ProjectDialogResourceRequestViewData, ResourceRequest, ResourceRequestRevision>
  {
    protected override void CopyFromEntity(
      RiaSession session,
      ProjectDialogResourceRequestViewData resultViewData,
      object parentEntity,
      ResourceRequest sourceEntity,
      Type entityType,
      int depth,
      IEnumerable<Filter> filter)
    {
      // With no source entity, the view data stands for a request not yet created, so only the
      // owner id is filled in, taken from the parent entity.
      if (sourceEntity != null)
      {
        resultViewData.CreationDate = sourceEntity.CreationDate;
        resultViewData.WorkTime = sourceEntity.WorkTime;
        resultViewData.DateFrom = sourceEntity.DateFrom;
        resultViewData.DateTo = sourceEntity.DateTo;
        resultViewData.ConfirmedWorkingTime = sourceEntity.ConfirmedWorkingTime;
        resultViewData.Probability = sourceEntity.Probability;
        // Pool id and name are set together and only when a pool is assigned; otherwise they keep
        // whatever the view data already held.
        if (sourceEntity.ResourcePool != null)
        {
          resultViewData.ResourcePoolId = EntityService.GetEntityId(session, sourceEntity.ResourcePool);
          resultViewData.ResourcePoolName = sourceEntity.ResourcePool.Name;
        }
        // Returning here skips only the owner id, since every other field has already been copied.
        if (sourceEntity.Owner == null)
          return;
        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
      }
      else
      {
        if (parentEntity == null)
          return;
        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
      }
    }

    protected override void CopyToEntity(
      RiaSession session,
      ResourceRequest targetEntity,
      ProjectDialogResourceRequestViewData sourceViewData)
    {
      // Name and stereotype get defaults only when unset, so an existing request keeps its own
      // values; the view data carries neither field.
      if (targetEntity.Name == null)
        targetEntity.Name = "";
      if (targetEntity.StereoType == null)
        targetEntity.StereoType = session.GetGlobalStereoTypeByType(typeof(ResourceRequest));
      targetEntity.CreationDate = sourceViewData.CreationDate;
      targetEntity.WorkTime = sourceViewData.WorkTime;
      // The pool is always replaced by the one looked up from the view data's id, so the view data
      // must carry the current pool id even when the pool has not changed.
      targetEntity.ResourcePool = session.QueryEntity<ResourcePool>(sourceViewData.ResourcePoolId);
      targetEntity.DateFrom = sourceViewData.DateFrom;
      targetEntity.DateTo = sourceViewData.DateTo;
      targetEntity.ConfirmedWorkingTime = sourceViewData.ConfirmedWorkingTime;
      targetEntity.Probability = sourceViewData.Probability;
      // The save comes last, after every field has been assigned.
      session.SaveOrUpdate(targetEntity);
    }

    protected override ResourceRequest CreateEntity(RiaSession session, object parentEntity)
    {
      ResourceRequest entity = null;
      // A Project parent is linked through the request's Project property rather than by
      // ownership; any other IElement parent takes the request as an owned element.
      if (parentEntity is Project)
      {
        Project project = (Project) parentEntity;
        entity = new ResourceRequest();
        entity.Project = project;
      }
      else if (parentEntity is IElement)
      {
        IElement element = (IElement) parentEntity;
        entity = new ResourceRequest();
        element.AddItemToOwnedElements(entity);
      }
      else if (typeof (IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
        entity = this.CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
      return entity;
    }

    protected override void CopyFromEntityRevision(
      RiaSession session,
      ProjectDialogResourceRequestViewData resultViewData,
      object parentEntity,
      ResourceRequestRevision sourceEntity,
      int depth,
      IEnumerable<Filter> filter)
    {
      // A revision carries no owner here, so OwnerEntityId is left unset on this path.
      if (!(sourceEntity != null))
        return;
      resultViewData.CreationDate = sourceEntity.CreationDate;
      resultViewData.WorkTime = sourceEntity.WorkTime;
      resultViewData.DateFrom = sourceEntity.DateFrom;
      resultViewData.DateTo = sourceEntity.DateTo;
      resultViewData.ConfirmedWorkingTime = sourceEntity.ConfirmedWorkingTime;
      resultViewData.Probability = sourceEntity.Probability;
      if (sourceEntity.ResourcePool == null)
        return;
      resultViewData.ResourcePoolId = EntityService.GetEntityId(session, sourceEntity.ResourcePool);
      resultViewData.ResourcePoolName = sourceEntity.ResourcePool.Name;
    }
  }
}
