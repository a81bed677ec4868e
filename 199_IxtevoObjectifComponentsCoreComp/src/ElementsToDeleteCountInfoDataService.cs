/*
 * Provides the view data service for ElementsToDeleteCountInfoData over untyped entities; its copy
 * step takes no values from the source entity.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
	public class ElementsToDeleteCountInfoDataService : EntityViewDataServiceBase<ElementsToDeleteCountInfoData, object>
	{
		/// <summary>
		/// Nothing is read from the source or parent entity, whatever the depth or filter.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, ElementsToDeleteCountInfoData resultViewData, object parentEntity, object sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
		{
		}
	}
}
