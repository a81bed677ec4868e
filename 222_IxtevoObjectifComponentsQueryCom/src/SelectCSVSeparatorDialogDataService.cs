/*
 * View data service for SelectCSVSeparatorDialogData whose CopyFromEntity is empty. No dialog
 * field is filled from the source entity, the parent entity, the depth or the filter by this
 * class.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDataServices
{
    public class SelectCSVSeparatorDialogDataService
        : EntityViewDataServiceBase<SelectCSVSeparatorDialogData, object>
    {
        protected override void CopyFromEntity(RiaSession session, SelectCSVSeparatorDialogData resultViewData, object parentEntity,
            object sourceEntity, Type entityType, int depth, System.Collections.Generic.IEnumerable<Filter> filter)
        {
        }
    }
}
