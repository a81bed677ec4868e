/*
 * Maps a ResourcePool to ResourcePoolViewData with lazy collections of pool users and resource
 * requests, and offers pools as extension entities of an organization context. At depth 0, a
 * precomputed child count can stand in for loading the children; at deeper levels, the filtered
 * children are loaded and mapped. Requests whose project is a template project are left out. The
 * static LoadExtendingEntities yields an organization's filtered pools, each paired with
 * ResourcePoolViewData.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDataServices {
public class ResourcePoolViewDataService : EntityViewDataServiceBase<ResourcePoolViewData,ResourcePool> {
    protected override void CopyFromEntity(RiaSession session, ResourcePoolViewData resultViewData, object parentEntity, ResourcePool sourceEntity, Type entityType, int depth, System.Collections.Generic.IEnumerable<Filter> filter, ChildCounts childCounts) {
      var shallowerDepth = Math.Max(0, depth-1);
      var entities1 = (IEnumerable<ResourcePoolUser>)new List<ResourcePoolUser>();
      long? count1 = null;
      if(sourceEntity != null)
      {
        // Children are loaded whenever depth is above 0, or at depth 0 when no precomputed count
        // exists. Otherwise only the count is kept and the list stays empty. Example: depth 0 with
        // a stored count of 5 gives count1 = 5 and no loaded users.
        if(depth > 0 || childCounts.GetChildCount("ResourcePoolUsers") == null)
          entities1 = EntityViewDataServiceBase<ResourcePoolViewData,ResourcePool>.GetItems(session, sourceEntity.ResourcePoolUsers, "ResourcePoolUsers", filter);
        else
          count1 = childCounts.GetChildCount("ResourcePoolUsers");
      }
      var entities2 = (IEnumerable<ResourceRequest>)new List<ResourceRequest>();
      if(sourceEntity != null)
      {
        if(sourceEntity.StereoType != null)
          resultViewData.StereoTypeHierarchy = IStereoTypeExtension.GetStereoTypeHierarchy(sourceEntity.StereoType, session);
      }
      long? count2 = null;
      if(sourceEntity != null)
      {
        if(depth > 0 || childCounts.GetChildCount("ResourceRequests") == null)
          entities2 = EntityViewDataServiceBase<ResourcePoolViewData,ResourcePool>.GetItems(session, sourceEntity.ResourceRequests.Where(rq => rq.Project.ProjectKind != ProjectKind.TemplateProject), "ResourceRequests", filter);
        else
          count2 = childCounts.GetChildCount("ResourceRequests");
      }
      if(sourceEntity != null)
      {
        GrandChildCounts grandChildCounts = null;
        // Grandchild counts are fetched only at depth 1, and they are passed to the users
        // collection alone; the requests query below receives none.
        if(depth == 1)
        {
          var entityId = EntityService.GetEntityId(session, sourceEntity);
          grandChildCounts = GetGrandChildCounts(session, entityId);
        }
        resultViewData.Name = sourceEntity.Name;
        if(sourceEntity.StereoType != null)
        {
          resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
          resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
        }
        // At depth 0, the lazy collection is built from the count or from the loaded items,
        // whichever the step above produced. Deeper levels map the loaded items at the current
        // depth.
        if(depth == 0)
          resultViewData.ResourcePoolUsers = ViewDataServiceFactory.QueryLazyViewDataCollection<ResourcePoolUserViewData>(session, count1, entities1);
        else
          resultViewData.ResourcePoolUsers = ViewDataServiceFactory.QueryLazyViewDataCollection<ResourcePoolUserViewData>(session, entities1, depth, filter, grandChildCounts);
        if(sourceEntity.Owner != null)
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
      }
      else
      {
        if(parentEntity != null)
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
      }
      // Runs even when sourceEntity is null, which yields an empty request collection with a null
      // count at depth 0.
      if(depth == 0)
        resultViewData.ResourceRequests = ViewDataServiceFactory.QueryLazyViewDataCollection<ResourceRequestViewData>(session, count2, entities2);
      else
        resultViewData.ResourceRequests = ViewDataServiceFactory.QueryLazyViewDataCollection<ResourceRequestViewData>(session, entities2, depth, filter);
    }

    /// <summary>
    /// Iterator method, so nothing is read until the result is enumerated. It yields only for the
    /// OrganizationContextViewData type, the ResourcePools extension point and an Organization
    /// parent; any other combination yields an empty sequence. Each pair holds one filtered pool
    /// and the ResourcePoolViewData type used to map it.
    /// </summary>
    public static System.Collections.Generic.IEnumerable<KeyValuePair<object,Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, System.Collections.Generic.IEnumerable<Filter> filter) {
      if(parentViewDataType.FullName == "Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.OrganizationContextViewData" && extensionPointName == "ResourcePools" && parentEntity is Organization typedParentEntity)
      {
        foreach(var entity in EntityViewDataServiceBase<ResourcePoolViewData,ResourcePool>.GetItems(session, typedParentEntity.ResourcePools, "ResourcePools", filter))
        {
          yield return new KeyValuePair<object,Type>(entity, typeof(ResourcePoolViewData));
        }
      }
    }
}}
