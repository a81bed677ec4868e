/*
 * Provides the view-data service for query data-extension data, with object as both entity and
 * revision type. Both copy overrides have empty bodies, so neither the entity path nor the
 * revision path writes any field of the result, whatever source, depth or filter is passed.
 */
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;



namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDataServices
{
    /// <summary>
    /// ViewDataService for the <see cref="QueryDataExtensionData"/>.
    /// </summary>
    	
    public class QueryDataExtensionDataService : EntityAndRevisionViewDataServiceBase<QueryDataExtensionData, object, object>
    {
        protected override void CopyFromEntity(RiaSession session, QueryDataExtensionData resultViewData, object parentEntity, object sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
        {		
			
        }

        protected override void CopyFromEntityRevision(RiaSession session, QueryDataExtensionData resultViewData, object parentEntity, object sourceEntity, int depth, IEnumerable<Filter> filter)
        {		
			
        }

    }
}
