/*
 * Fills AvailableRelations on a relation view data with a lazily loaded collection of further
 * RelationViewData, so relations can be expanded level by level.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDataServices
{
  public class RelationViewDataService : EntityViewDataServiceBase<RelationViewData, Object>
  {
    protected override void CopyFromEntity(RiaSession session, RelationViewData resultViewData, Object parentEntity, Object sourceEntity, Type entityType, int depth, IEnumerable<Filter>? filter, ChildCounts childCounts)
    {
      var defaultChildCounts = new List<object>();

      // The top level uses the overload with a null long? and no filter. Nested levels pass the
      // current depth and the caller's filter. Both branches receive the same empty list.
      if (depth == 0)
      {
        resultViewData.AvailableRelations = ViewDataServiceFactory.QueryLazyViewDataCollection<RelationViewData>(session, default(long?), defaultChildCounts);
      }
      else
      {
        resultViewData.AvailableRelations = ViewDataServiceFactory.QueryLazyViewDataCollection<RelationViewData>(session, defaultChildCounts, depth, filter);
      }

    }
  }
}
