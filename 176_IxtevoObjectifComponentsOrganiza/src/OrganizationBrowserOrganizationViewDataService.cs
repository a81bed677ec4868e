/*
 * Maps an Organization entity to and from the organization node view data of the organization
 * browser tree. CopyFromEntity fills the name, stereotype, owner and three child collections. It
 * loads additional children eagerly when depth is positive and otherwise with stored child counts.
 * Every child collection is built through ViewDataServiceFactory with the same depth and filter,
 * plus grandchild counts at depth 1. CopyToEntity writes the name and stereotype back, saves the
 * entity and then its child organizations. CreateEntity builds a new Organization attached to
 * whatever kind of parent it receives.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Entities = Ixtevo.Objectif.Components.EntityComponent.Entities;
using RiaServices = Ixtevo.RiaFramework.RiaServices;
using RiaFilter = Ixtevo.RiaFramework.RiaFilter;
using RiaViewData = Ixtevo.RiaFramework.RiaViewData;
using OrganizationBrowserViewDatas = Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDataServices
{
  public class
    OrganizationBrowserOrganizationViewDataService : EntityViewDataServiceBase<
      OrganizationBrowserOrganizationViewData, Ixtevo.Objectif.Components.EntityComponent.Entities.Organization>
  {
    /// <summary>
    /// When sourceEntity is null, only the owner id is set, taken from parentEntity; when both are
    /// null, the view data is left untouched.
    /// </summary>
    protected override void CopyFromEntity(
      RiaSession session,
      OrganizationBrowserOrganizationViewData resultViewData,
      object parentEntity,
      Ixtevo.Objectif.Components.EntityComponent.Entities.Organization sourceEntity,
      System.Type entityType,
      int depth,
      IEnumerable<RiaFilter.Filter> filter,
      ChildCounts childCounts)
    {
      IEnumerable<Ixtevo.Objectif.Components.EntityComponent.Entities.Project> projects =
        new List<
          Ixtevo.Objectif.Components.EntityComponent.Entities.Project>();
      // Projects are fetched through GetItems under the "Projects" key with the caller's filter;
      // the result is read only inside the non-null branch further down.
      if (sourceEntity != null)
        projects = GetItems<Ixtevo.Objectif.Components.EntityComponent.Entities.Project>(session,
          sourceEntity.Projects, "Projects", filter);
      IEnumerable<KeyValuePair<object, System.Type>> additionalChildren =
        new List<KeyValuePair<object, System.Type>>();
      Dictionary<string, long> lazyChildCounts = null;
      // A positive depth loads the extension children outright. A depth of zero or below passes
      // childCounts so that stored counts can stand in for the items, and keeps the
      // "AdditionalChildren" counts for the lazy collection built later. Example: depth 2 takes
      // the first branch and lazyChildCounts stays null.
      if (sourceEntity != null && depth > 0)
        additionalChildren = ViewDataServiceFactory.LoadExtendingEntities<OrganizationBrowserOrganizationViewData>(
          session, "AdditionalChildren", sourceEntity, filter);
      else if (sourceEntity != null)
      {
        lazyChildCounts = childCounts.GetExtensionChildrenCounts("AdditionalChildren");
        additionalChildren = ViewDataServiceFactory.LoadExtendingEntities<OrganizationBrowserOrganizationViewData>(
          session, "AdditionalChildren", sourceEntity, filter, childCounts);
      }
      if (sourceEntity != null && sourceEntity.StereoType != null)
        resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
      if (sourceEntity != null)
      {
        GrandChildCounts grandChildCounts = null;
        // Grandchild counts are looked up by entity id only when depth is exactly 1; at any other
        // depth null goes to all three child collection queries.
        if (depth == 1)
        {
          EntityId id = EntityService.GetEntityId(session, sourceEntity);
          grandChildCounts = base.GetGrandChildCounts(session, id);
        }
        resultViewData.Name = sourceEntity.Name;
        if (sourceEntity.StereoType != null)
        {
          resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
          resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
        }
        // Child organizations pass through the same GetItems filtering under the
        // "ChildOrganizations" key and become nested view data of this same
        // OrganizationBrowserOrganizationViewData type.
        IEnumerable<Ixtevo.Objectif.Components.EntityComponent.Entities.Organization> organizations = GetItems<Ixtevo.Objectif.Components.EntityComponent.Entities.Organization>(session, sourceEntity.ChildOrganizations, "ChildOrganizations", filter);
        resultViewData.ChildOrganizations = ViewDataServiceFactory.QueryViewDataCollection<OrganizationBrowserOrganizationViewData>(session, organizations, depth, filter, grandChildCounts);
        resultViewData.Projects = ViewDataServiceFactory.QueryViewDataCollection<OrganizationBrowserProjectViewData>(session, projects, depth, filter, grandChildCounts);
        // Only the additional children use the lazy query, which receives lazyChildCounts; that
        // value is non-null only on the path where depth is zero or below.
        resultViewData.AdditionalChildren = ViewDataServiceFactory.QueryLazyViewDataCollection<ViewData>(session, additionalChildren, depth, filter, grandChildCounts, lazyChildCounts);
        if (sourceEntity.Owner != null)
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
      Ixtevo.Objectif.Components.EntityComponent.Entities.Organization targetEntity,
      OrganizationBrowserOrganizationViewData sourceViewData)
    {
      // Name and stereotype are assigned before SaveOrUpdate so the saved state includes them; the
      // stereotype is resolved from StereoTypeId through EntityService.
      targetEntity.Name = sourceViewData.Name;
      targetEntity.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
      session.SaveOrUpdate(targetEntity);
      // Child organizations are synchronised after the organization itself has been handed to the
      // session; the projects and additional children in the view data are not written back here.
      ViewDataServiceFactory.SaveOwnedEntityList<Ixtevo.Objectif.Components.EntityComponent.Entities.Organization, OrganizationBrowserOrganizationViewData>(session, targetEntity, targetEntity.ChildOrganizations, sourceViewData.ChildOrganizations);
    }

    protected override Ixtevo.Objectif.Components.EntityComponent.Entities.Organization CreateEntity(
      RiaSession session,
      object parentEntity)
    {
      Ixtevo.Objectif.Components.EntityComponent.Entities.Organization entity = null;
      // Cases are tested in order, so an Organization parent takes the first case even if it would
      // also match IElement; any other parent yields null unless it is a domain entity wrapper.
      switch (parentEntity)
      {
        case Ixtevo.Objectif.Components.EntityComponent.Entities.Organization _:
          Ixtevo.Objectif.Components.EntityComponent.Entities.Organization parentOrganization = (Ixtevo.Objectif.Components.EntityComponent.Entities.Organization) parentEntity;
          entity = new Ixtevo.Objectif.Components.EntityComponent.Entities.Organization()
          {
            ParentOrganization = parentOrganization
          };
          break;
        case IElement _:
          IElement ielement = (IElement) parentEntity;
          entity = new Ixtevo.Objectif.Components.EntityComponent.Entities.Organization();
          ielement.AddItemToOwnedElements(entity);
          break;
        default:
          // A wrapper is unwrapped and the method recurses on the inner instance, so nested
          // wrappers are peeled one per call until a concrete parent matches or null results.
          if (typeof (RiaServices.IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
          {
            entity = this.CreateEntity(session, ((RiaServices.IDomainEntityWrapper) parentEntity).GetInstance());
            break;
          }
          break;
      }
      return entity;
    }
  }
}
