/*
 * Declares the view-data service for ReferenceInfoData on EntityViewDataServiceBase with Object as
 * the entity type; its CopyFromEntity override has an empty body, so the override itself sets no
 * field of the view object.
 */
using System;
using System.Collections.Generic;

using log4net;

using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class ReferenceInfoDataService : EntityViewDataServiceBase<ReferenceInfoData, Object>
    {
        
        #region Methods

        protected override void CopyFromEntity(RiaSession session, ReferenceInfoData resultViewData, Object parentEntity, Object sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
        {
        }
        #endregion

    }
}
