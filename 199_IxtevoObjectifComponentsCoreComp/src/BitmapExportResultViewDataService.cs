using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    /// <summary>
    /// Default IViewDataService implementation for BitmapExportResultViewData.
    /// </summary>
    public class BitmapExportResultViewDataService : EntityViewDataServiceBase<BitmapExportResultViewData, object>
    {
        #region Protected Methods


        /// <summary>
        /// This method copies the properties from the transient object entity to the BitmapExportResultViewData
        /// </summary>    
        protected override void CopyFromEntity(RiaSession session, BitmapExportResultViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
        }
        #endregion
    }
}
