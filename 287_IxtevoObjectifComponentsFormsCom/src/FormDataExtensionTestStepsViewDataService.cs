/*
 * Builds test-steps data-extension view data for entities and revisions with identical steps.
 * First the FormDataExtensionViewData base query runs on the result. Next, the extending entities
 * loaded under the key "TestCaseSteps" are fetched for a non-null source. Finally they are turned
 * into the TestCaseSteps collection at the same depth. The two methods differ only in which
 * base-query overload they call.
 */
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;



namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDataServices
{
    /// <summary>
    /// ViewDataService for the <see cref="FormDataExtensionTestStepsViewData"/>.
    /// </summary>
    	
    public class FormDataExtensionTestStepsViewDataService : EntityAndRevisionViewDataServiceBase<FormDataExtensionTestStepsViewData, object, object>
    {
        protected override void CopyFromEntity(RiaSession session, FormDataExtensionTestStepsViewData resultViewData, object parentEntity, object sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
        {
            ViewDataServiceFactory.QueryBaseViewData<FormDataExtensionViewData>(session, resultViewData, sourceEntity, entityType, depth, filter);
            // Starting with an empty list means a null source still gives the collection query a
            // non-null, empty input, so TestCaseSteps is always assigned.
            IEnumerable<KeyValuePair<object, System.Type>> entities = new List<KeyValuePair<object, System.Type>>();
            if (sourceEntity != null)
            {
                // Each pair carries an extending entity and its type. The same filter goes both to
                // this load and to the collection query below.
                entities = ViewDataServiceFactory.LoadExtendingEntities<FormDataExtensionTestStepsViewData>(session, "TestCaseSteps", sourceEntity, filter);
            }


            GrandChildCounts childCounts = null;
 
            // Depth is passed on unchanged rather than reduced, so the steps are queried at the
            // same depth as this extension.
            resultViewData.TestCaseSteps = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, entities, depth, filter, childCounts);
        }

        protected override void CopyFromEntityRevision(RiaSession session, FormDataExtensionTestStepsViewData resultViewData, object parentEntity, object sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            // In the revision path, the revision object itself is the source for both the base
            // query and the extension load.
            ViewDataServiceFactory.QueryBaseViewData<FormDataExtensionViewData>(session, resultViewData, sourceEntity, depth, filter);
            IEnumerable<KeyValuePair<object, System.Type>> entities = new List<KeyValuePair<object, System.Type>>();
            if (sourceEntity != null)
            {
                entities = ViewDataServiceFactory.LoadExtendingEntities<FormDataExtensionTestStepsViewData>(session, "TestCaseSteps", sourceEntity, filter);
            }


            GrandChildCounts childCounts = null;
 
            resultViewData.TestCaseSteps = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, entities, depth, filter, childCounts);
        }

    }
}
