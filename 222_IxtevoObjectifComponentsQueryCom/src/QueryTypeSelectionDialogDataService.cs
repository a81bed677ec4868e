/*
 * View data service that never builds QueryTypeSelectionDialogData itself: any call to its
 * CopyFromEntity throws an InvalidOperationException naming QueryTypeService as the service to
 * use.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using System;
using System.Collections;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDataServices
{
    public class QueryTypeSelectionDialogDataService
        : EntityViewDataServiceBase<QueryTypeSelectionDialogData, object>
    {
        protected override void CopyFromEntity(
            RiaSession session,
            QueryTypeSelectionDialogData resultViewData,
            object parentEntity,
            object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Fails before touching the view data, so no partial result is produced.
            throw new InvalidOperationException("Use QueryTypeService instead.");
        }
    }

}
