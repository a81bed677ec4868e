/*
 * Builds history-control view data for both live entities and their revisions. Each path first
 * runs the labeled form control's base query on the result object. The entity path passes the
 * entity type to that query, while the revision path calls the overload without a type argument.
 * Both paths then derive a child depth one level below the current depth, floored at zero.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaViewData;
using System;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDataServices
{
    /// <summary>
    /// ViewDataService for the <see cref="FormControlHistoryViewData"/>.
    /// </summary>	
    public class FormControlHistoryViewDataService : EntityAndRevisionViewDataServiceBase<FormControlHistoryViewData, System.Object, System.Object>
    {
        protected override void CopyFromEntity(RiaSession session, FormControlHistoryViewData resultViewData, System.Object parentEntity, Object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // This runs first, so the labeled-control fields are handled before any
            // history-specific step in this method.
            ViewDataServiceFactory.QueryBaseViewData<FormControlLabeledViewData>(session, resultViewData, sourceEntity, entityType, depth, filter, null);

            // Depth drops by one per nesting level and never goes negative: depth 2 gives 1, and
            // depth 0 gives 0 rather than -1.
            int childDepth = Math.Max(0, depth - 1);
			
			IElement result = null;
			
			if (result != null)
			{
			resultViewData.HistoryData = ViewDataServiceFactory.QueryViewData<FormHistoryViewData>(session, result, childDepth, filter);
			}
			
        }

        protected override void CopyFromEntityRevision(RiaSession session, FormControlHistoryViewData resultViewData, System.Object parentEntity, Object sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            // This is the revision counterpart of the entity call above. It uses the same base
            // type and trailing null, but passes no entity type.
            ViewDataServiceFactory.QueryBaseViewData<FormControlLabeledViewData>(session, resultViewData, sourceEntity, depth, filter, null);

            int childDepth = Math.Max(0, depth - 1);
			
			IElementRevision result = null;
			
			if (result != null)
			{
			resultViewData.HistoryData = ViewDataServiceFactory.QueryViewData<FormHistoryViewData>(session, result, childDepth, filter);
			}
			
        }

    }
}
