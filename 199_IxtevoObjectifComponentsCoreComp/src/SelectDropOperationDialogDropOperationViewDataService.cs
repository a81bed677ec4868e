/*
 * Supplies the service for SelectDropOperationDialogDropOperationViewData, the item type that
 * SelectDropOperationDialogDataService requests for its DropOperations collection. CopyFromEntity
 * is empty, so no field is filled from the source entity and none of the arguments, including
 * depth and filter, is read.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class SelectDropOperationDialogDropOperationViewDataService : EntityViewDataServiceBase<SelectDropOperationDialogDropOperationViewData, object>
    {
        protected override void CopyFromEntity(RiaSession session, SelectDropOperationDialogDropOperationViewData resultViewData,
                                               object parentEntity, object sourceEntity,
                                               Type entityType, int depth,                     
                                               IEnumerable<Filter> filter)
        {
        }
    }
}
