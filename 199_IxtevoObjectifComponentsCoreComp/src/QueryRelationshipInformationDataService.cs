/*
 * Builds QueryRelationshipInformationData whose item collection is always produced from an empty
 * source list. The source entity, parent and type have no effect on the result, and only depth and
 * filters reach the factory.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class QueryRelationshipInformationDataService :
        EntityViewDataServiceBase<QueryRelationshipInformationData, object>
    {
        protected override void CopyFromEntity(
            RiaSession session,
            QueryRelationshipInformationData resultViewData,
            object parentEntity,
            object sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            // Nothing is ever added to this list, so QueryViewDataCollection gets zero source
            // objects. No grandchild counts are passed, unlike the element services.
            var informationItems = new List<object>();

            resultViewData.QueryRelationshipInformationItems =
                ViewDataServiceFactory.QueryViewDataCollection<QueryRelationshipInformationItemData>(
                session, informationItems, depth, filter);
        }
    }
}
