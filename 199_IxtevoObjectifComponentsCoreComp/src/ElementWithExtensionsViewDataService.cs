/*
 * Builds a view of one element carrying its owner id and a nested collection of
 * available-extension views. The owner comes from the element's Owner or, with no element, from
 * the parent; the nested rows are produced by the view data factory with the same depth and
 * filters. Only reading is defined here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
	public class ElementWithExtensionsViewDataService : EntityViewDataServiceBase<ElementWithExtensionsViewData, IElement>
	{
		#region CopyFrom/CopyTo

		protected override void CopyFromEntity(RiaSession session, ElementWithExtensionsViewData resultViewData, object parentEntity, IElement sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			int childDepth = Math.Max(0, depth - 1);
			IEnumerable<Extension> availableExtensions = new List<Extension>();
			if (sourceEntity != null)
			{
				if (depth == 1)
				{
					var entityId = EntityService.GetEntityId(session, sourceEntity);
					this.GetGrandChildCounts(session, entityId);
				}
				if (sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			}
			else if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}

			// Each entry in the collection becomes an ElementAvailableExtensionViewData built by
			// that type's own service.
			resultViewData.AvailableExtensions = ViewDataServiceFactory.QueryViewDataCollection<ElementAvailableExtensionViewData>(
				session, availableExtensions, depth, filter);
		}

		#endregion

		#region Action methods
		#endregion
	}
}
