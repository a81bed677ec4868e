/*
 * Provides the view-data service for one cloud-storage project entry, typed over a plain Object
 * entity. It overrides only CopyFromEntity, and that override is empty, so this class maps no
 * entity values into the view data.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    public class AvailableProjectFromCloudStorageViewDataService :
        EntityViewDataServiceBase<AvailableProjectFromCloudStorageViewData, Object>
    {

        #region EntityViewDataServiceImp<AvailableProjectFromCloudStorageViewData, Object> Members

        /// <summary>
        /// Left empty: no entity field is copied into resultViewData here.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, AvailableProjectFromCloudStorageViewData resultViewData,
                                             object parentEntity, Object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
        }

        #endregion
    }
}
