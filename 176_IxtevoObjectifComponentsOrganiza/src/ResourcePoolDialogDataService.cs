/*
 * Maps a ResourcePool, or one of its revisions, to and from the resource pool dialog's view data.
 * Reading copies the name, the parent organization's currency and id, the owner id, the filtered
 * ResourcePoolUsers and the HourlyRates extension entities at the caller's depth, and the revision
 * path does the same without the owner. Saving uses two hooks: CopyToEntity writes the name, saves
 * the pool and syncs its owned users, and AfterCopyToEntity syncs the owned hourly rates. New
 * pools are attached to an Organization, an owning element or an unwrapped wrapper, and creation
 * from dialog data also assigns the global ResourcePool stereotype.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDataServices {
public class ResourcePoolDialogDataService : EntityAndRevisionViewDataServiceBase<ResourcePoolDialogData,ResourcePool,ResourcePoolRevision> {
    protected override void CopyFromEntity(RiaSession session, ResourcePoolDialogData resultViewData, object parentEntity, ResourcePool sourceEntity, Type entityType, int depth, System.Collections.Generic.IEnumerable<Filter> filter) {
      var shallowerDepth = Math.Max(0, depth-1);
      var someSelctionView = (IEnumerable<KeyValuePair<object, Type>>)new List<KeyValuePair<object, Type>>();
      if(sourceEntity != null)
        someSelctionView = ViewDataServiceFactory.LoadExtendingEntities<ResourcePoolDialogData>(session, "HourlyRates", sourceEntity, filter);
      if(sourceEntity != null)
      {
        GrandChildCounts grandChildCounts = null;
        // Grandchild counts are fetched only at depth 1. At any other depth, null is passed to
        // both collection queries below.
        if(depth == 1)
        {
          var entityId = EntityService.GetEntityId(session, sourceEntity);
          grandChildCounts = GetGrandChildCounts(session, entityId);
        }
        resultViewData.Name = sourceEntity.Name;
        if(sourceEntity.ParentOrganization != null)
        {
          resultViewData.ParentOrganizationCurrencyUnit = sourceEntity.ParentOrganization.CurrencyUnit;
          resultViewData.ParentOrganizationId = EntityService.GetEntityId(session, sourceEntity.ParentOrganization);
        }
        var entities1 = GetItems(session, sourceEntity.ResourcePoolUsers, "ResourcePoolUsers", filter);
        // Users are queried at the full depth rather than at shallowerDepth, together with the
        // grandchild counts from above.
        resultViewData.ResourcePoolUsers = ViewDataServiceFactory.QueryViewDataCollection<ResourcePoolDialogResourcePoolUserViewData>(session, entities1, depth, filter, grandChildCounts);
        // Rates are collected as base ViewData, which is why AfterCopyToEntity filters the items
        // back down to HourlyRateViewData.
        resultViewData.HourlyRates = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, someSelctionView, depth, filter, grandChildCounts);
        if(sourceEntity.Owner != null)
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
      }
      else
      {
        // With no source pool, the owner id is taken from the parent entity instead. If the parent
        // is also null, the owner id is left unset.
        if(parentEntity != null)
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
      }
    }

    protected override void CopyToEntity(RiaSession session, ResourcePool targetEntity, ResourcePoolDialogData sourceViewData) {
      targetEntity.Name = sourceViewData.Name;
      // The pool is saved before its owned users are synced, so the user list is saved against a
      // pool that is already in the session.
      session.SaveOrUpdate(targetEntity);
      var entities1 = targetEntity.ResourcePoolUsers;
      ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, entities1, sourceViewData.ResourcePoolUsers);
    }

    protected override void AfterCopyToEntity(RiaSession session, ResourcePool targetEntity, ResourcePoolDialogData sourceViewData) {
      // Only HourlyRateViewData items are kept, and any other view-data type in HourlyRates is
      // dropped before the owned rate list is saved. Example: two rates plus one other item save
      // as two rates.
      var receivedViewData = new ViewDataCollection<HourlyRateViewData>(sourceViewData.HourlyRates.Items.OfType<HourlyRateViewData>().ToList());
      var entities = targetEntity.HourlyRates;
      ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, entities, receivedViewData);
    }

    protected override ResourcePool CreateEntity(RiaSession session, object parentEntity, ResourcePoolDialogData sourceViewData) {
      var entity = CreateEntity(session, parentEntity);
      // The stereotype is set here rather than in the two-argument overload, so only creation from
      // dialog data assigns the global ResourcePool stereotype.
      entity.StereoType = session.GetGlobalStereoTypeByType(typeof(ResourcePool));
      return entity;
    }

    protected override ResourcePool CreateEntity(RiaSession session, object parentEntity) {
      ResourcePool entity = null;
      // Parent kinds are tried in order. An Organization parent sets ParentOrganization without
      // touching owned elements, and an IElement parent adds the pool to that element's owned
      // elements.
      if(parentEntity is Organization)
      {
        var parentIsOrganization = (Organization)parentEntity;
        entity = new ResourcePool();
        entity.ParentOrganization = parentIsOrganization;
        return entity;
      }
      if(parentEntity is IElement)
      {
        var parentIsElement = (IElement)parentEntity;
        entity = new ResourcePool();
        parentIsElement.AddItemToOwnedElements(entity);
        return entity;
      }
      // A wrapper parent is unwrapped and passed back to this method. Any other parent yields
      // null, and a null parent throws at GetType.
      if(typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
        return CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
      return entity;
    }

    /// <summary>
    /// Performs the same mapping as CopyFromEntity, but reads from a revision. OwnerEntityId is
    /// never set here, and a null revision leaves the view data untouched.
    /// </summary>
    protected override void CopyFromEntityRevision(RiaSession session, ResourcePoolDialogData resultViewData, object parentEntity, ResourcePoolRevision sourceEntity, int depth, System.Collections.Generic.IEnumerable<Filter> filter) {
      var shallowerDepth = Math.Max(0, depth-1);
      var someSelctionView = (IEnumerable<KeyValuePair<object, Type>>)new List<KeyValuePair<object, Type>>();
      if(sourceEntity != null)
        someSelctionView = ViewDataServiceFactory.LoadExtendingEntities<ResourcePoolDialogData>(session, "HourlyRates", sourceEntity, filter);
      if(sourceEntity != null)
      {
        GrandChildCounts grandChildCounts = null;
        if(depth == 1)
        {
          var entityId = EntityService.GetEntityId(session, sourceEntity);
          grandChildCounts = GetGrandChildCounts(session, entityId);
        }
        resultViewData.Name = sourceEntity.Name;
        if(sourceEntity.ParentOrganization != null)
        {
          resultViewData.ParentOrganizationCurrencyUnit = sourceEntity.ParentOrganization.CurrencyUnit;
          resultViewData.ParentOrganizationId = EntityService.GetEntityId(session, sourceEntity.ParentOrganization);
        }
        var entities1 = GetItems(session, sourceEntity.ResourcePoolUsers, "ResourcePoolUsers", filter);
        resultViewData.ResourcePoolUsers = ViewDataServiceFactory.QueryViewDataCollection<ResourcePoolDialogResourcePoolUserViewData>(session, entities1, depth, filter, grandChildCounts);
        resultViewData.HourlyRates = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, someSelctionView, depth, filter, grandChildCounts);
      }
    }
}}
