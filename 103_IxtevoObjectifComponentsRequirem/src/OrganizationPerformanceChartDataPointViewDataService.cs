/*
 * Declares the view-data service for organization-performance chart data points, whose entity type
 * is plain object; copying from an entity adds nothing to the view data.
 */
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
    public class OrganizationPerformanceChartDataPointViewDataService : EntityViewDataServiceBase<OrganizationPerformanceChartDataPointViewData, Object>
    {
        /// <summary>
        /// Reads nothing from sourceEntity, parentEntity or filter, so every field of
        /// resultViewData keeps the value it had on entry.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session,
                                               OrganizationPerformanceChartDataPointViewData resultViewData,
                                               object parentEntity,
                                               object sourceEntity,
                                               Type entityType,
                                               int depth,
                                               IEnumerable<Filter> filter)
        {
        }
    }
}
