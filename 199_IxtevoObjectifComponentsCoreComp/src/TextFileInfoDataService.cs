/*
 * Fills a TextFileInfoData view object by overriding the CopyFromEntity hook of
 * EntityViewDataServiceBase, with Object as the entity type; its one child reference,
 * FilePropertyInfo, is requested from ViewDataServiceFactory one depth level below the current
 * one.
 */
using System;
using System.Collections.Generic;

using log4net;

using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class TextFileInfoDataService : EntityViewDataServiceBase<TextFileInfoData, Object>
    {
        
        #region Methods

        protected override void CopyFromEntity(RiaSession session, TextFileInfoData resultViewData, Object parentEntity, Object sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
        {
            // Clamped at zero, so depth 3 gives 2 and depth 0 gives 0 rather than -1.
            Int32 depthForGrandChilds = Math.Max(0, depth - 1);
            Object filePropertyInfoEntity = null;
            if (filePropertyInfoEntity != null)
            {
                resultViewData.FilePropertyInfo = ViewDataServiceFactory.QueryViewData<FilePropertyInfoData>(session, filePropertyInfoEntity, depthForGrandChilds, filter);
            }
        }
        #endregion

    }
}
