using System;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
    /// <summary>
    /// Show block elements entry view data service
    /// </summary>
    public class ShowBlockElementsEntryViewDataService : EntityViewDataServiceBase<ShowBlockElementsEntryViewData, object>
    {
	
		#region Domain
		/// <summary>
		/// Copy from entity.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, ShowBlockElementsEntryViewData resultViewData, object parentEntity, object sourceEntity, 
            Type entityType, int depth, System.Collections.Generic.IEnumerable<Filter> filter) 
		{
		}

		#endregion

    }
}
