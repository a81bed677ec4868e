using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    /// <summary>
    /// The ViewDataService for BurnupChartInstanceDataPointViewData
    /// </summary>
    public class BurnupChartInstanceDataPointViewDataService : EntityViewDataServiceBase<BurnupChartInstanceDataPointViewData, KeyPerformanceIndicator>
    {
        /// <summary>
        /// Copies entity values to viewData. ViewData values that belong to an added viewData should not be copied. 
        /// </summary>
        /// <param name="session">The session</param>
        /// <param name="resultViewData">The view data we are copying to</param>
        /// <param name="parentEntity">The parent entity, if we are under a parent</param>
        /// <param name="sourceEntity">The source entity, i.e. the entity whose data we copy to view</param>
        /// <param name="entityType">The type of the source entity.</param>
        /// <param name="depth">The depth to be copied.</param>
        /// <param name="filter">Optional filters to be applied when copying</param>
        protected override void CopyFromEntity(RiaSession session, BurnupChartInstanceDataPointViewData resultViewData, object parentEntity,
            KeyPerformanceIndicator sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // A data point with no source entity is left at its defaults, even when a parent is
            // given.
            if (sourceEntity != null)
            {
                resultViewData.StoriesCompletedWorkload = sourceEntity.StoriesCompletedWorkload;
                // Each point carries its date with both workloads, planned and completed, so one
                // point is one date on the burn-up chart.
                resultViewData.Date = sourceEntity.Date;
                resultViewData.StoriesPlannedWorkload = sourceEntity.StoriesPlannedWorkload;
                // The owner is set only when the point is built under a parent, so standalone
                // points have no OwnerEntityId.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }
    }
}
