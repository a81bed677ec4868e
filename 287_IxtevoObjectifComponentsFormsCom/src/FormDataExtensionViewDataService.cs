/*
 * Serves as the view-data service for the generic form data extension, with object as both entity
 * and revision type. Both copy overrides have empty bodies and write nothing to the result. The
 * test-steps extension service calls this type's base query before adding its steps.
 */
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;



namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDataServices
{
    /// <summary>
    /// ViewDataService for the <see cref="FormDataExtensionViewData"/>.
    /// </summary>
    	
    public class FormDataExtensionViewDataService : EntityAndRevisionViewDataServiceBase<FormDataExtensionViewData, object, object>
    {
        protected override void CopyFromEntity(RiaSession session, FormDataExtensionViewData resultViewData, object parentEntity, object sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
        {		
			
        }

        protected override void CopyFromEntityRevision(RiaSession session, FormDataExtensionViewData resultViewData, object parentEntity, object sourceEntity, int depth, IEnumerable<Filter> filter)
        {		
			
        }

    }
}
