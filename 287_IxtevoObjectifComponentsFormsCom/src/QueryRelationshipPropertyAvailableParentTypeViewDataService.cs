/*
 * Provides the view-data service for the parent-type entries that the available-target-type
 * service requests as a collection. Its single copy override has an empty body, so no field of an
 * entry is written here, whatever the source entity.
 */
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;



namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDataServices
{
    /// <summary>
    /// ViewDataService for the <see cref="QueryRelationshipPropertyAvailableParentTypeViewData"/>.
    /// </summary>
    	
    public class QueryRelationshipPropertyAvailableParentTypeViewDataService : EntityViewDataServiceBase<QueryRelationshipPropertyAvailableParentTypeViewData, object>
    {
        protected override void CopyFromEntity(RiaSession session, QueryRelationshipPropertyAvailableParentTypeViewData resultViewData, object parentEntity, object sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
        {		
			
        }

    }
}
