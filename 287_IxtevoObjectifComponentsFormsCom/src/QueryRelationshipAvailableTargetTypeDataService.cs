/*
 * Fills the available-target-type data for relationship queries. It asks the view-data factory for
 * a collection of parent-type view data and stores that collection in AvailableParentTypes. The
 * parent, the source entity and the entity type are not read in this method.
 */
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;



namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDataServices
{
    /// <summary>
    /// ViewDataService for the <see cref="QueryRelationshipAvailableTargetTypeData"/>.
    /// </summary>
    	
    public class QueryRelationshipAvailableTargetTypeDataService : EntityViewDataServiceBase<QueryRelationshipAvailableTargetTypeData, object>
    {
        protected override void CopyFromEntity(RiaSession session, QueryRelationshipAvailableTargetTypeData resultViewData, object parentEntity, object sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
        {
			int childDepth = System.Math.Max(0, depth - 1);
			// Nothing is added to this list in this method, so the collection query receives an
			// empty sequence.
			IEnumerable<object> entities = new List<object>();

            // The collection is requested at the current depth with the caller's filter.
            resultViewData.AvailableParentTypes = ViewDataServiceFactory.QueryViewDataCollection<QueryRelationshipPropertyAvailableParentTypeViewData>(session, entities, depth, filter);
			
        }

    }
}
