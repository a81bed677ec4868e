/*
 * Fills a dialog view model from an Organization entity: its packages are filtered and turned into
 * package view data, and the owner's entity id is recorded, with the parent entity's id used
 * instead when no organization is given.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewDataServices
{
    public class SelectOrgPatternDialogDataService : EntityViewDataServiceBase<SelectOrgPatternDialogData, Organization>
    {
		protected override void CopyFromEntity(RiaSession session, SelectOrgPatternDialogData resultViewData, object parentEntity, Organization sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;

				// Grandchild counts are looked up only at depth 1; at any other depth null is
				// passed to the collection query.
				if (depth == 1)
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, entityId);
				}

				IEnumerable<IPackage> packages = GetItems<IPackage>(session, sourceEntity.Packages, "Packages", filter);
				resultViewData.Packages = ViewDataServiceFactory.QueryViewDataCollection<PackageViewData>(session, packages, depth, filter, grandChildCounts);

				if (sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			}
			else
			{
				// With no source organization, the parent entity stands in as the owner; if both
				// are null, OwnerEntityId is left unset.
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
			}

		}

	}
}
