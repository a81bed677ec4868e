/*
 * Fills a SyntaxTreeListViewData view object with one collection, SyntaxTreeViews. Its items are
 * built as SyntaxTreeViewData by ViewDataServiceFactory with the caller's session, depth and
 * filter.
 */
using System;
using System.Collections.Generic;

using log4net;

using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class SyntaxTreeListViewDataService : EntityViewDataServiceBase<SyntaxTreeListViewData, Object>
    {
        
        #region Methods

        protected override void CopyFromEntity(RiaSession session, SyntaxTreeListViewData resultViewData, Object parentEntity, Object sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
        {
            Int32 depthForGrandChilds = Math.Max(0, depth - 1);
            // The collection is requested at the full depth, as the other collections in this
            // namespace are.
            IEnumerable<Object> syntaxTreeCollection = new List<Object>();
            resultViewData.SyntaxTreeViews = ViewDataServiceFactory.QueryViewDataCollection<SyntaxTreeViewData>(session, syntaxTreeCollection, depth, filter);
        }
        #endregion

    }
}
