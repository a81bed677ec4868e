/*
 * Builds OrganizationContextViewData from an Organization by filling two lazy collections from the
 * "Packages" and "ResourcePools" extension points and recording the owner id. Depth decides how
 * children are gathered. Above zero, the extending entities are loaded with the filter. At zero,
 * the per-extension counts from childCounts are passed to the loader and the collection factory,
 * so that a collection can stand on counts. At depth 1, grand-child counts for the organization
 * are fetched, and this service turns on grand-child counting, which it hands to
 * ChildCountService.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.EntityViewDataServiceExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate.Impl;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
	public class OrganizationContextViewDataService : EntityViewDataServiceBase<OrganizationContextViewData, Ixtevo.Objectif.Components.EntityComponent.Entities.Organization>
	{
		protected override void CopyFromEntity(RiaSession session, OrganizationContextViewData resultViewData, object parentEntity, Ixtevo.Objectif.Components.EntityComponent.Entities.Organization sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter, ChildCounts childCounts)
		{
			IEnumerable<KeyValuePair<object, System.Type>> packageEntities = new List<KeyValuePair<object, System.Type>>();
			Dictionary<string, long> packageEntityCounts = null;
			// Each extension point follows the same depth split. With a null organization, both
			// lists stay empty and their counts stay null.
			if (sourceEntity != null && depth > 0)
			{
				packageEntities = ViewDataServiceFactory.LoadExtendingEntities<OrganizationContextViewData>(session, "Packages", sourceEntity, filter);
			}
			else if (sourceEntity != null)
			{
				// At depth 0, childCounts must be non-null, because it is dereferenced here
				// without a check.
				packageEntityCounts = childCounts.GetExtensionChildrenCounts("Packages");
				packageEntities = ViewDataServiceFactory.LoadExtendingEntities<OrganizationContextViewData>(session, "Packages", sourceEntity, filter, childCounts);
			}
			IEnumerable<KeyValuePair<object, System.Type>> resourcePoolEntities = new List<KeyValuePair<object, System.Type>>();
			Dictionary<string, long> resourcePoolEntityCounts = null;
			if (sourceEntity != null && depth > 0)
			{
				resourcePoolEntities = ViewDataServiceFactory.LoadExtendingEntities<OrganizationContextViewData>(session, "ResourcePools", sourceEntity, filter);
			}
			else if (sourceEntity != null)
			{
				resourcePoolEntityCounts = childCounts.GetExtensionChildrenCounts("ResourcePools");
				resourcePoolEntities = ViewDataServiceFactory.LoadExtendingEntities<OrganizationContextViewData>(session, "ResourcePools", sourceEntity, filter, childCounts);
			}
			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				// Grand-child counts are fetched once and shared by both collections; at any depth
				// other than 1 they are null.
				if (depth == 1)
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, entityId);
				}
				// The per-extension count dictionary is null at depth above zero, so only depth-0
				// collections receive counts.
				resultViewData.Packages = ViewDataServiceFactory.QueryLazyViewDataCollection<ViewData>(session, packageEntities, depth, filter, grandChildCounts, packageEntityCounts);
				resultViewData.ResourcePools = ViewDataServiceFactory.QueryLazyViewDataCollection<ViewData>(session, resourcePoolEntities, depth, filter, grandChildCounts, resourcePoolEntityCounts);
				if (sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			}
			else if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}
		/// <summary>
		/// Turning this on makes the base class call CountGrandChildEntities when it needs counts
		/// for lazy loading.
		/// </summary>
		protected override bool EnableCalculationOfGrandChildCountForLazyLoading => true;
		/// <summary>
		/// The count itself is computed entirely by ChildCountService for the given entity id and
		/// child information.
		/// </summary>
		protected override GrandChildCounts CountGrandChildEntities(RiaSession session, EntityId entityId, ViewDataChildEntityInformation viewDataGrandChildEntityInformation)
		{
			return ChildCountService.CountGrandChildElements(session, entityId, viewDataGrandChildEntityInformation);
		}
	}
}
