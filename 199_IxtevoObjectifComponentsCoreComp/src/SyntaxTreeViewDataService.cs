/*
 * Fills a SyntaxTreeViewData view object. Its one child reference, SourceFileInfoView, is
 * requested from ViewDataServiceFactory as SourceFileInfoViewData one depth level below the
 * current one, and only when its entity is non-null.
 */
using System;
using System.Collections.Generic;

using log4net;

using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class SyntaxTreeViewDataService : EntityViewDataServiceBase<SyntaxTreeViewData, Object>
    {
        
        #region Methods

        protected override void CopyFromEntity(RiaSession session, SyntaxTreeViewData resultViewData, Object parentEntity, Object sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
        {
            // Clamped at zero so the child never gets a negative depth; for example, 1 gives 0.
            Int32 depthForGrandChilds = Math.Max(0, depth - 1);
            Object sourceFileInfoEntity = null;
            if (sourceFileInfoEntity != null)
            {
                resultViewData.SourceFileInfoView = ViewDataServiceFactory.QueryViewData<SourceFileInfoViewData>(session, sourceFileInfoEntity, depthForGrandChilds, filter);
            }
        }
        #endregion

    }
}
