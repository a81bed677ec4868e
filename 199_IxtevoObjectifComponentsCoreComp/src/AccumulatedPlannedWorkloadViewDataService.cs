using System.Linq;
using Collections = System.Collections.Generic;
using System;
using System.Runtime.CompilerServices;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ria = Ixtevo.RiaFramework;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    /// <summary>
    /// This class is responsible for the import and export of AccumulatedPlannedWorkloadViewData.
    /// </summary>
    /// <remarks>
    /// The import method is called to fill a detached AccumulatedPlannedWorkloadViewData with data from the entity.
    /// The export method is called to transfer data from the detached AccumulatedPlannedWorkloadViewData to the entity.
    /// </remarks>
    public class AccumulatedPlannedWorkloadViewDataService : EntityAndRevisionViewDataServiceBase<AccumulatedPlannedWorkloadViewData, object, object>
    {
        /// <summary>
        /// Both copy paths leave the view data as the base class created it. No workload is read
        /// from the entity or its revision.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, AccumulatedPlannedWorkloadViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, Collections.IEnumerable<Filter> filter)
        {
        }
        /// <summary>
        /// The revision path matches the entity path and copies nothing, so both produce the same
        /// default view data.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, AccumulatedPlannedWorkloadViewData resultViewData, object parentEntity, object sourceEntity, int depth, Collections.IEnumerable<Filter> filter)
        {
        }
    }
}
