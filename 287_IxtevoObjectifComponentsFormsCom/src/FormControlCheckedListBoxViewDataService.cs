/*
 * Fills checked-list-box view data from an untyped source entity by running the base view-data
 * query for FormControlLabeledViewData on the same result object. No field specific to the checked
 * list box is set here.
 */
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;



namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDataServices
{
    /// <summary>
    /// ViewDataService for the <see cref="FormControlCheckedListBoxViewData"/>.
    /// </summary>
    	
    public class FormControlCheckedListBoxViewDataService : EntityViewDataServiceBase<FormControlCheckedListBoxViewData, object>
    {
        /// <summary>
        /// Depth and filter reach the base query unchanged, so the labeled-control part is queried
        /// at this call's own depth.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, FormControlCheckedListBoxViewData resultViewData, object parentEntity, object sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
        {
            ViewDataServiceFactory.QueryBaseViewData<FormControlLabeledViewData>(session, resultViewData, sourceEntity, entityType, depth, filter);
        }

    }
}
