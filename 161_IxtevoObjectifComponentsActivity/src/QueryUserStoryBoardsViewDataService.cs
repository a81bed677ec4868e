/*
 * Fills the storyboard query view data with a collection of UserStoryBoardViewData built by the
 * view data factory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    public class QueryUserStoryBoardsViewDataService : EntityViewDataServiceBase<QueryUserStoryBoardsViewData, object>
    {
        protected override void CopyFromEntity(RiaSession session, QueryUserStoryBoardsViewData resultViewData, object parentEntity,
            object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            var depthOfChildren = Math.Max(0, depth - 1);
            IEnumerable<UserStoryBoard> storyboards = new List<UserStoryBoard>();
            // The factory receives a newly created empty list, along with the caller's full depth
            // and filter, so as written no storyboard is supplied to it.
            resultViewData.UserStoryBoardViews =
              ViewDataServiceFactory.QueryViewDataCollection<UserStoryBoardViewData>(session, storyboards, depth, filter);
        }

    }
}
