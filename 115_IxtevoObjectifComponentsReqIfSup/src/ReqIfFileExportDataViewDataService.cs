/*
 * Supplies the view data for a ReqIF file export, and the source type is plain object, so any
 * source is accepted.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDataServices
{
    public class ReqIfFileExportDataViewDataService : EntityViewDataServiceBase<ReqIfFileExportDataViewData,object>
    {
        /// <summary>
        /// The empty body copies nothing, so no field is set from the source, parent, depth or
        /// filter.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, ReqIfFileExportDataViewData resultViewData, Object parentEntity, object sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
        {
        }
    }
}
