/*
 * Fills a DevTemplateInfoData view object with one collection, SystemExportFileInfos. Its items
 * are built as BinaryFileInfoData by ViewDataServiceFactory, the same view type used for the other
 * binary file lists in this namespace.
 */
using System;
using System.Collections.Generic;

using log4net;

using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class DevTemplateInfoDataService : EntityViewDataServiceBase<DevTemplateInfoData, Object>
    {
        
        #region Methods

        protected override void CopyFromEntity(RiaSession session, DevTemplateInfoData resultViewData, Object parentEntity, Object sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
        {
            Int32 depthForGrandChilds = Math.Max(0, depth - 1);
            // Passed with the full depth, not the reduced one.
            IEnumerable<Object> systemExportFileCollection = new List<Object>();
            resultViewData.SystemExportFileInfos = ViewDataServiceFactory.QueryViewDataCollection<BinaryFileInfoData>(session, systemExportFileCollection, depth, filter);
        }
        #endregion

    }
}
