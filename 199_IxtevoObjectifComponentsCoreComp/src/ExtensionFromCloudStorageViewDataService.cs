/*
 * Declares the view data service for an extension entry from cloud storage over plain objects.
 * CopyFromEntity leaves the view data exactly as passed in.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class ExtensionFromCloudStorageViewDataService : EntityViewDataServiceBase<ExtensionFromCloudStorageViewData, object>
    {

        protected override void CopyFromEntity(RiaSession session, ExtensionFromCloudStorageViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
        }

    }
}
