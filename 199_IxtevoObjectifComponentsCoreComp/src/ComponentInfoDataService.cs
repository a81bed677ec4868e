/*
 * Fills a ComponentInfoData view object with two variation collections through the CopyFromEntity
 * override. ConsumedVariations is built as VariationConfigurationInfoData items, while
 * AssignedVariations is built as VariationInfoData items. Both are requested with the same
 * session, depth and filter.
 */
using System;
using System.Collections.Generic;

using log4net;

using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class ComponentInfoDataService : EntityViewDataServiceBase<ComponentInfoData, Object>
    {
        
        #region Methods

        protected override void CopyFromEntity(RiaSession session, ComponentInfoData resultViewData, Object parentEntity, Object sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
        {
            Int32 depthForGrandChilds = Math.Max(0, depth - 1);
            IEnumerable<Object> consumedVariationCollection = new List<Object>();
            // Depth is passed as received, the same as for the second collection.
            resultViewData.ConsumedVariations = ViewDataServiceFactory.QueryViewDataCollection<VariationConfigurationInfoData>(session, consumedVariationCollection, depth, filter);
            IEnumerable<Object> assignedVariationCollection = new List<Object>();
            resultViewData.AssignedVariations = ViewDataServiceFactory.QueryViewDataCollection<VariationInfoData>(session, assignedVariationCollection, depth, filter);
        }
        #endregion

    }
}
