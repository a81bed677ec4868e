/*
 * Provides the view data service for clipboard validation input. Its CopyFromEntity body is empty,
 * so nothing from the parent or source object is copied into the view data.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class ClipboardValidationInputViewDataService : EntityViewDataServiceBase<ClipboardValidationInputViewData, object>
    {
        protected override void CopyFromEntity(RiaSession session, ClipboardValidationInputViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
        }
    }
}
