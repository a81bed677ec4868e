/*
 * Produces the list of Kanban board views by passing a collection of Kanban boards through the
 * Kanban board view data service.
 */
using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
  public class QueryKanbanBoardsViewDataService
    : EntityViewDataServiceBase<QueryKanbanBoardsViewData, Object>
  {

    protected override void CopyFromEntity( RiaSession session, QueryKanbanBoardsViewData resultViewData, Object parentEntity, Object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      int childDepth = Math.Max(0, depth - 1);
      // The collection starts as an empty list, so KanbanBoardViews gets the factory result for
      // zero boards, converted at the full depth.
      IEnumerable<KanbanBoard> result = new List<KanbanBoard>();

      resultViewData.KanbanBoardViews = ViewDataServiceFactory.QueryViewDataCollection<KanbanBoardViewData>(session, result, depth, filter);
    }
  }
}
