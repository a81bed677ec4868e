/*
 * Provides the view-data service for the synchronization-result view over a plain object entity
 * type; its CopyFromEntity override is empty, so no values are taken from the source entity.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDataServices
{
    public class AzureRestApiSynchronizationResultViewDataService : EntityViewDataServiceBase<AzureRestApiSynchronizationResultViewData, object>
    {
        protected override void CopyFromEntity(RiaSession session, AzureRestApiSynchronizationResultViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
        }
    }
}
