/*
 * Supplies the view-data service for EndpointEntryViewData with a copy hook that does nothing.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    // AppGen AssemblyName=BackstageViewDataServices Class=EndpointEntryViewData
    public class EndpointEntryViewDataService : EntityViewDataServiceBase<EndpointEntryViewData, object>
    {
        /// <summary>
        /// Every argument is ignored, including a null source or parent, so the result leaves this
        /// method exactly as it came in.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, EndpointEntryViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
        }
    }
}
