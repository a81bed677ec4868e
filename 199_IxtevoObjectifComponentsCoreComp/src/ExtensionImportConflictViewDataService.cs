/*
 * Declares the view data service for a single extension import conflict over plain objects.
 * CopyFromEntity has an empty body, so the view data is left as received.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class ExtensionImportConflictViewDataService : EntityViewDataServiceBase<ExtensionImportConflictViewData, object>
    {

        protected override void CopyFromEntity(RiaSession session, ExtensionImportConflictViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
        }

    }
}
