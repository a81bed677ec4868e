/*
 * Fills the dialog's Entries by asking ViewDataServiceFactory for a ShowBlockElementsEntryViewData
 * collection built from a new, empty list. parentEntity, sourceEntity and entityType are never
 * read.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
    /// <summary>
    /// Show block elements dialog data service
    /// </summary>
    public class ShowBlockElementsDialogDataService : EntityViewDataServiceBase<ShowBlockElementsDialogData, object>
    {
	
		#region Domain
		/// <summary>
		/// Copy from entity.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, ShowBlockElementsDialogData resultViewData, object parentEntity, object sourceEntity, 
            Type entityType, int depth, System.Collections.Generic.IEnumerable<Filter> filter) 
		{
					// Nothing is added to this list before the query, so every call hands the
					// factory zero source items.
					var entries = new List<object>();
					// depth and filter are passed through unchanged to the entry collection query.
					resultViewData.Entries = ViewDataServiceFactory.QueryViewDataCollection<ShowBlockElementsEntryViewData>(session, entries, depth, filter);

		}

		#endregion

    }
}
