/*
 * Provides the view-data service for form node view data, accepting untyped objects as both entity
 * and revision. Both copy overrides have empty bodies, so neither path writes any field of
 * FormNodeViewData. This holds whatever the depth, the filter or whether the source is null.
 */
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;



namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDataServices
{
    /// <summary>
    /// ViewDataService for the <see cref="FormNodeViewData"/>.
    /// </summary>
    	
    public class FormNodeViewDataService : EntityAndRevisionViewDataServiceBase<FormNodeViewData, object, object>
    {
        protected override void CopyFromEntity(RiaSession session, FormNodeViewData resultViewData, object parentEntity, object sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
        {		
			
        }

        protected override void CopyFromEntityRevision(RiaSession session, FormNodeViewData resultViewData, object parentEntity, object sourceEntity, int depth, IEnumerable<Filter> filter)
        {		
			
        }

    }
}
