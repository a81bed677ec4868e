/*
 * Fills a SourceFileInfoListViewData view object with one collection, SourceFileInfoViews. Its
 * items are built as SourceFileInfoViewData by ViewDataServiceFactory with the caller's session,
 * depth and filter.
 */
using System;
using System.Collections.Generic;

using log4net;

using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class SourceFileInfoListViewDataService : EntityViewDataServiceBase<SourceFileInfoListViewData, Object>
    {
        
        #region Methods

        protected override void CopyFromEntity(RiaSession session, SourceFileInfoListViewData resultViewData, Object parentEntity, Object sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
        {
            Int32 depthForGrandChilds = Math.Max(0, depth - 1);
            // The collection is requested at the full depth, as the other collections in this
            // namespace are.
            IEnumerable<Object> sourceFileInfoCollection = new List<Object>();
            resultViewData.SourceFileInfoViews = ViewDataServiceFactory.QueryViewDataCollection<SourceFileInfoViewData>(session, sourceFileInfoCollection, depth, filter);
        }
        #endregion

    }
}
