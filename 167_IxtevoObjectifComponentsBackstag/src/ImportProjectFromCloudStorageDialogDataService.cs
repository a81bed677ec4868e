/*
 * Builds the view data for the dialog that imports a project from cloud storage; the entity type
 * is a plain Object and no entity field is read. Its only mapping fills
 * AvailableProjectsFromCloudStorage through the view-data factory.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    public class ImportProjectFromCloudStorageDialogDataService :
        EntityViewDataServiceBase<ImportProjectFromCloudStorageDialogData, Object>
    {

        #region EntityViewDataServiceImp<ImportProjectFromCloudStorageDialogData, Object> Members

        protected override void CopyFromEntity(RiaSession session, ImportProjectFromCloudStorageDialogData resultViewData,
                                             object parentEntity, Object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int navigationChildDepth = Math.Max(0, depth - 1);
            // The factory receives this empty source list, so no entity is mapped into the
            // collection here; depth and filter are passed through unchanged.
            IEnumerable<Object> emptyList = new List<Object>();

            //#LIST AvailableProjectsFromCloudStorage
            //#MAPPING 10 AvailableProjectsFromCloudStorage
            resultViewData.AvailableProjectsFromCloudStorage = ViewDataServiceFactory.QueryViewDataCollection<AvailableProjectFromCloudStorageViewData>(session, emptyList, depth, filter);
        }

        #endregion
    }
}
