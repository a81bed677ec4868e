/*
 * Declares the view data service for extension execution debugging data over plain objects.
 * CopyFromEntity has an empty body and copies nothing into the view data.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class ExtensionExecutionDebuggingViewDataService : EntityViewDataServiceBase<ExtensionExecutionDebuggingViewData, object>
    {

        protected override void CopyFromEntity(RiaSession session, ExtensionExecutionDebuggingViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
        }

    }
}
