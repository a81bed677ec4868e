/*
 * Fills a CodeFileInfoData view object through the CopyFromEntity override of
 * EntityViewDataServiceBase. Two single-object children, SyntaxTreeView and FilePropertyInfo, are
 * each requested from ViewDataServiceFactory one depth level down, and each only when its entity
 * variable is non-null. The two checks are independent, so one property can be set without the
 * other.
 */
using System;
using System.Collections.Generic;

using log4net;

using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class CodeFileInfoDataService : EntityViewDataServiceBase<CodeFileInfoData, Object>
    {
        
        #region Methods

        protected override void CopyFromEntity(RiaSession session, CodeFileInfoData resultViewData, Object parentEntity, Object sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
        {
            // Never negative: depth 1 gives 0, and depth 0 stays 0.
            Int32 depthForGrandChilds = Math.Max(0, depth - 1);
            Object syntaxTreeViewEntity = null;
            Object filePropertyInfoEntity = null;
            if (syntaxTreeViewEntity != null)
            {
                resultViewData.SyntaxTreeView = ViewDataServiceFactory.QueryViewData<SyntaxTreeViewData>(session, syntaxTreeViewEntity, depthForGrandChilds, filter);
            }
            if (filePropertyInfoEntity != null)
            {
                resultViewData.FilePropertyInfo = ViewDataServiceFactory.QueryViewData<FilePropertyInfoData>(session, filePropertyInfoEntity, depthForGrandChilds, filter);
            }
        }
        #endregion

    }
}
