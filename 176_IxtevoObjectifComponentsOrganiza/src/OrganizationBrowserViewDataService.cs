/*
 * Maps the root Organization entity of the organization browser to its view data. It collects
 * child organizations, projects, resource pools and extension children, filtering each through
 * GetItems or LoadExtendingEntities and turning it into view data through ViewDataServiceFactory.
 * Grandchild-count calculation for lazy loading is switched on, and the counts come from
 * ChildCountService. CopyToEntity persists only the organization and its child organization list.
 * AppendAdditionalFilter supplies a single package filter built from negated HasStereoType
 * predicates.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Entities = Ixtevo.Objectif.Components.EntityComponent.Entities;
using RiaServices = Ixtevo.RiaFramework.RiaServices;
using RiaFilter = Ixtevo.RiaFramework.RiaFilter;
using RiaViewData = Ixtevo.RiaFramework.RiaViewData;
using OrganizationBrowserViewDatas = Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.EntityViewDataServiceExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDataServices
{
  public class OrganizationBrowserViewDataService : EntityViewDataServiceBase<OrganizationBrowserViewData, Ixtevo.Objectif.Components.EntityComponent.Entities.Organization>
  {
    /// <summary>
    /// Unlike the nested organization service, all four collections here are loaded whatever the
    /// depth, and additional children go through the plain collection query without stored counts.
    /// </summary>
    protected override void CopyFromEntity(
      RiaSession session,
      OrganizationBrowserViewData resultViewData,
      object parentEntity,
      Ixtevo.Objectif.Components.EntityComponent.Entities.Organization sourceEntity,
      System.Type entityType,
      int depth,
      IEnumerable<RiaFilter.Filter> filter)
    {
      IEnumerable<Ixtevo.Objectif.Components.EntityComponent.Entities.Project> projects = new List<Ixtevo.Objectif.Components.EntityComponent.Entities.Project>();
      if (sourceEntity != null)
        projects = GetItems<Ixtevo.Objectif.Components.EntityComponent.Entities.Project>(session, sourceEntity.Projects, "Projects", filter);
      IEnumerable<Ixtevo.Objectif.Components.EntityComponent.Entities.ResourcePool> resourcePools1 = new List<Ixtevo.Objectif.Components.EntityComponent.Entities.ResourcePool>();
      if (sourceEntity != null)
        resourcePools1 = GetItems<Ixtevo.Objectif.Components.EntityComponent.Entities.ResourcePool>(session, sourceEntity.ResourcePools, "ResourcePools", filter);
      IEnumerable<KeyValuePair<object, System.Type>> additionalChildren = new List<KeyValuePair<object, System.Type>>();
      if (sourceEntity != null)
        additionalChildren = ViewDataServiceFactory.LoadExtendingEntities<OrganizationBrowserViewData>(session, "AdditionalChildren", sourceEntity, filter);
      // Declared outside the branch but filled only when depth is exactly 1; at any other depth,
      // null goes to every collection query below.
      GrandChildCounts grandChildCounts = null;
      if (sourceEntity != null)
      {
        if (depth == 1)
        {
          EntityId id = EntityService.GetEntityId(session, sourceEntity);
          grandChildCounts = base.GetGrandChildCounts(session, id);
        }
        IEnumerable<Ixtevo.Objectif.Components.EntityComponent.Entities.Organization> organizations = GetItems<Ixtevo.Objectif.Components.EntityComponent.Entities.Organization>(session, sourceEntity.ChildOrganizations, "ChildOrganizations", filter);
        // All four collections share the same depth, filter and grandchild counts, so a change to
        // one of these values affects every branch of the tree built from this root.
        resultViewData.ChildOrganizations = ViewDataServiceFactory.QueryViewDataCollection<OrganizationBrowserOrganizationViewData>(session, organizations, depth, filter, grandChildCounts);
        resultViewData.Projects = ViewDataServiceFactory.QueryViewDataCollection<OrganizationBrowserProjectViewData>(session, projects, depth, filter, grandChildCounts);
        resultViewData.ResourcePools = ViewDataServiceFactory.QueryViewDataCollection<ResourcePoolViewData>(session, resourcePools1, depth, filter, grandChildCounts);
        resultViewData.AdditionalChildren = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, additionalChildren, depth, filter, grandChildCounts);
        if (sourceEntity.Owner != null)
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
      }
      else
      {
        // With no source entity, only the owner id is taken from parentEntity; with no parent
        // either, the method returns without touching the view data.
        if (parentEntity == null)
          return;
        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
      }
    }

    /// <summary>
    /// Returns true for every instance; the counts themselves come from CountGrandChildEntities
    /// below.
    /// </summary>
    protected override bool EnableCalculationOfGrandChildCountForLazyLoading => true;

    /// <summary>
    /// Delegates the count for the given entity id entirely to ChildCountService, passing the
    /// grandchild entity information through unchanged.
    /// </summary>
    protected override GrandChildCounts CountGrandChildEntities(
      RiaSession session,
      EntityId entityId,
      ViewDataChildEntityInformation viewDataGrandChildEntityInformation)
    {
      return ChildCountService.CountGrandChildElements(session, entityId, viewDataGrandChildEntityInformation);
    }

    /// <summary>
    /// Only the save and the child organization list are written back; no scalar field of the view
    /// data, not even the name, is copied onto the entity here.
    /// </summary>
    protected override void CopyToEntity(
      RiaSession session,
      Ixtevo.Objectif.Components.EntityComponent.Entities.Organization targetEntity,
      OrganizationBrowserViewData sourceViewData)
    {
      session.SaveOrUpdate(targetEntity);
      ViewDataServiceFactory.SaveOwnedEntityList<Ixtevo.Objectif.Components.EntityComponent.Entities.Organization, OrganizationBrowserOrganizationViewData>(session, targetEntity, targetEntity.ChildOrganizations, sourceViewData.ChildOrganizations);
    }

    protected override Ixtevo.Objectif.Components.EntityComponent.Entities.Organization CreateEntity(
      RiaSession session,
      object parentEntity)
    {
      Ixtevo.Objectif.Components.EntityComponent.Entities.Organization entity = null;
      // Cases are tested in order, so an Organization parent takes the first case even if it would
      // also match IElement; a parent of any other kind yields null unless it is a domain entity
      // wrapper.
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
          // A wrapper is unwrapped and the method recurses on its instance, one layer per call,
          // until a concrete parent matches or null is returned.
          if (typeof (RiaServices.IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
          {
            entity = this.CreateEntity(session, ((RiaServices.IDomainEntityWrapper) parentEntity).GetInstance());
            break;
          }
          break;
      }
      return entity;
    }

    /// <summary>
    /// Written as an iterator, so nothing runs until the result is enumerated, and each enumeration
    /// builds new condition and filter objects; exactly one filter is yielded each time.
    /// </summary>
    protected override IEnumerable<RiaFilter.Filter> AppendAdditionalFilter(
      RiaSession session,
      object parentEntity,
      Ixtevo.Objectif.Components.EntityComponent.Entities.Organization sourceEntity,
      System.Type entityType,
      IEnumerable<RiaFilter.Filter> alreadyExistingFilter)
    {
      // Three HasStereoType predicates with Negate set, one each for the Settings, Templates and
      // Forms parameters, are gathered under a single combined condition.
      CombinedCondition condition = new CombinedCondition();
      condition.AddSubCondition(new Ixtevo.RiaFramework.RiaFilter.PredicateCondition()
      {
        PredicateType = "HasStereoType",
        Param = "Settings",
        Negate = true
      });
      condition.AddSubCondition(new Ixtevo.RiaFramework.RiaFilter.PredicateCondition()
      {
        PredicateType = "HasStereoType",
        Param = "Templates",
        Negate = true
      });
      condition.AddSubCondition(new Ixtevo.RiaFramework.RiaFilter.PredicateCondition()
      {
        PredicateType = "HasStereoType",
        Param = "Forms",
        Negate = true
      });
      // The yielded filter is named "SettingsPackageFilter" and targets the "Packages" collection,
      // with IPackage as its context type.
      yield return new RiaFilter.Filter("SettingsPackageFilter")
      {
        CollectionName = "Packages",
        ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
        Condition = condition
      };
    }
  }
}
