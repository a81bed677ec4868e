/*
 * Fills a DocumentContextViewData with three collections (common predicates, queries and
 * dashboards), each built by ViewDataServiceFactory from a list of source entities. Neither the
 * source entity nor the parent entity is read, so the result is the same whichever entity is
 * passed in.
 */
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDataServices
{
    public class DocumentContextViewDataService : EntityViewDataServiceBase<DocumentContextViewData, object>
    {
        protected override void CopyFromEntity(RiaSession session, DocumentContextViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int newDepth = Math.Max(0, depth - 1);
            // All three source lists start empty and nothing adds to them, so each factory call
            // below is handed zero entities to convert.
            IEnumerable<object> commonPredicareList = new List<object>();
            IEnumerable<object> queries = new List<object>();
            IEnumerable<object> dashboards = new List<object>();

            // The caller's depth is passed on as it stands, not the decremented newDepth, together
            // with the caller's filter.
            resultViewData.CommonPredicates = ViewDataServiceFactory.QueryViewDataCollection<PredicateViewData>(session, commonPredicareList, depth, filter);
            resultViewData.Queries = ViewDataServiceFactory.QueryViewDataCollection<QueryViewData>(session, queries, depth, filter);            
            resultViewData.DashBoards = ViewDataServiceFactory.QueryViewDataCollection<DashBoardViewData>(session, dashboards, depth, filter);
        }
    }
}
