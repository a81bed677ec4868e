/*
 * Builds test-steps control view data for entities and revisions alike. Each path first runs the
 * labeled form control's base query on the result object. The entity path hands the entity type to
 * that query, while the revision path uses the overload without it. Both paths then compute a
 * child depth one below the current depth, never below zero.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDataServices
{
    /// <summary>
    /// ViewDataService for the <see cref="FormControlTestStepsViewData"/>.
    /// </summary>	
    public class FormControlTestStepsViewDataService : EntityAndRevisionViewDataServiceBase<FormControlTestStepsViewData, System.Object, System.Object>
    {
        protected override void CopyFromEntity(RiaSession session, FormControlTestStepsViewData resultViewData, System.Object parentEntity, Object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // The labeled-control base query is applied to this result before any test-steps work,
            // with depth and filter passed through unchanged.
            ViewDataServiceFactory.QueryBaseViewData<FormControlLabeledViewData>(session, resultViewData, sourceEntity, entityType, depth, filter, null);

            // The value is clamped at zero: depth 3 gives 2, depth 1 gives 0, and depth 0 also
            // gives 0.
            int childDepth = Math.Max(0, depth - 1);
			
			System.Object result = null;
			
			if (result != null)
			{
			resultViewData.TestStepsDataExtension = ViewDataServiceFactory.QueryViewData<FormDataExtensionTestStepsViewData>(session, result, childDepth, filter);
			}
			
        }

        protected override void CopyFromEntityRevision(RiaSession session, FormControlTestStepsViewData resultViewData, System.Object parentEntity, Object sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            // The revision path mirrors the entity path, except that no entity type is available
            // to pass to the base query.
            ViewDataServiceFactory.QueryBaseViewData<FormControlLabeledViewData>(session, resultViewData, sourceEntity, depth, filter, null);

            int childDepth = Math.Max(0, depth - 1);
			
			System.Object result = null;
			
			if (result != null)
			{
			resultViewData.TestStepsDataExtension = ViewDataServiceFactory.QueryViewData<FormDataExtensionTestStepsViewData>(session, result, childDepth, filter);
			}
			
        }

    }
}
