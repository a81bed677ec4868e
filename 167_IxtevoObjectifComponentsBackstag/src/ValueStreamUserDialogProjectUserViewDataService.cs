/*
 * Declares the view-data service for ValueStreamUserDialogProjectUserViewData over untyped object
 * entities. Its CopyFromEntity override copies nothing, so no entity values reach that view data
 * through this method.
 */
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
	using System;
	using System.Collections.Generic;
	using Ixtevo.RiaFramework.RiaFilter;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.RiaFramework.RiaServiceInterface;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	
	public class ValueStreamUserDialogProjectUserViewDataService :
		EntityViewDataServiceBase<ValueStreamUserDialogProjectUserViewData, object>
	{
		protected override void CopyFromEntity(
			RiaSession session,
			ValueStreamUserDialogProjectUserViewData resultViewData,
			object parentEntity,
			object sourceEntity,
			Type entityType,
			int depth,
			IEnumerable<Filter> filter)
		{
		}

	}
}
