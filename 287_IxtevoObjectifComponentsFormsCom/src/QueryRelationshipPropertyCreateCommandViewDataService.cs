/*
 * Provides the view-data service for the relationship-property create-command view data, taking an
 * untyped source entity. Its only copy override has an empty body, so no field of the result is
 * written for any source, depth or filter.
 */
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;



namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDataServices
{
    /// <summary>
    /// ViewDataService for the <see cref="QueryRelationshipPropertyCreateCommandViewData"/>.
    /// </summary>
    	
    public class QueryRelationshipPropertyCreateCommandViewDataService : EntityViewDataServiceBase<QueryRelationshipPropertyCreateCommandViewData, object>
    {
        protected override void CopyFromEntity(RiaSession session, QueryRelationshipPropertyCreateCommandViewData resultViewData, object parentEntity, object sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
        {		
			
        }

    }
}
