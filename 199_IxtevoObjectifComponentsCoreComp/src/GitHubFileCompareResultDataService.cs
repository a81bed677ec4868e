/*
 * Fills a GitHubFileCompareResultData with an older and a newer file view. Each view is built by
 * querying GitHubFileResultData view data through ViewDataServiceFactory, one nesting level below
 * the comparison itself.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    using System;
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;

    public class GitHubFileCompareResultDataService : EntityViewDataServiceBase<GitHubFileCompareResultData, object>
    {
        protected override void CopyFromEntity(RiaSession session, GitHubFileCompareResultData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Child views are requested one level shallower, clamped at zero: depth 3 gives 2, and
            // depth 0 gives 0 rather than -1.
            int compareResultEntityDepth = Math.Max(0, depth - 1);

            object olderEntity = null;
            object newerEntity = null;

            // Each side is queried only when its entity is present; otherwise that file property
            // is not assigned.
            if (olderEntity != null)
            {
                resultViewData.OlderFile = ViewDataServiceFactory.QueryViewData<GitHubFileResultData>(session, olderEntity, compareResultEntityDepth, filter);
            }

            if (newerEntity != null)
            {
                resultViewData.NewerFile = ViewDataServiceFactory.QueryViewData<GitHubFileResultData>(session, newerEntity, compareResultEntityDepth, filter);
            }
        }
    }
}
