/*
 * Builds SelectOrganizationElementDialogData from an Organization by filling its Packages lazy
 * collection from the "Packages" extension point and recording the owner id. Above depth zero, the
 * extending entities are loaded with the filter. At depth zero, the extension counts from
 * childCounts go to both the loader and the collection factory. At depth 1, grand-child counts are
 * fetched, and this service enables grand-child counting and hands it to ChildCountService.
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
	public class SelectOrganizationElementDialogDataService : EntityViewDataServiceBase<SelectOrganizationElementDialogData, Ixtevo.Objectif.Components.EntityComponent.Entities.Organization>
	{
		protected override void CopyFromEntity(RiaSession session, SelectOrganizationElementDialogData resultViewData, object parentEntity, Ixtevo.Objectif.Components.EntityComponent.Entities.Organization sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter, ChildCounts childCounts)
		{
			IEnumerable<KeyValuePair<object, System.Type>> packageEntities = new List<KeyValuePair<object, System.Type>>();
			Dictionary<string, long> packageEntityCounts = null;
			// A null organization leaves the list empty and the counts null, and the later branch
			// then falls back to the parent for the owner.
			if (sourceEntity != null && depth > 0)
			{
				packageEntities = ViewDataServiceFactory.LoadExtendingEntities<SelectOrganizationElementDialogData>(session, "Packages", sourceEntity, filter);
			}
			else if (sourceEntity != null)
			{
				// At depth 0, childCounts must not be null, since it is used here directly.
				packageEntityCounts = childCounts.GetExtensionChildrenCounts("Packages");
				packageEntities = ViewDataServiceFactory.LoadExtendingEntities<SelectOrganizationElementDialogData>(session, "Packages", sourceEntity, filter, childCounts);
			}
			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				if (depth == 1)
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					// These counts reach the collection only at depth 1; at other depths null is
					// passed.
					grandChildCounts = GetGrandChildCounts(session, entityId);
				}
				resultViewData.Packages = ViewDataServiceFactory.QueryLazyViewDataCollection<ViewData>(session, packageEntities, depth, filter, grandChildCounts, packageEntityCounts);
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
		/// Makes the base class use CountGrandChildEntities when lazy loading needs grand-child
		/// counts.
		/// </summary>
		protected override bool EnableCalculationOfGrandChildCountForLazyLoading => true;
		protected override GrandChildCounts CountGrandChildEntities(RiaSession session, EntityId entityId, ViewDataChildEntityInformation viewDataGrandChildEntityInformation)
		{
			return ChildCountService.CountGrandChildElements(session, entityId, viewDataGrandChildEntityInformation);
		}
	}
}
