/*
 * Builds the organization-performance chart view data for one chart instance. For an existing
 * instance, it hands the calculation to a calculation service, named by string, through
 * ModelServiceFactory. It then copies the computed points, name, axis maximum and interval. If
 * that yields nothing, or no instance is given, it records the owner id and fills ChartDataPoints
 * through the data-point service from an empty collection.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
    public class OrganizationPerformanceChartViewDataService : EntityViewDataServiceBase<OrganizationPerformanceChartViewData, OrganizationPerformanceChartInstance>
    {
        protected override void CopyFromEntity(RiaSession session,
                                               OrganizationPerformanceChartViewData resultViewData,
                                               object parentEntity,
                                               OrganizationPerformanceChartInstance sourceEntity,
                                               Type entityType,
                                               int depth,
                                               IEnumerable<Filter> filter)
        {
            // Nothing is added to this list, so the fallback path builds ChartDataPoints from an
            // empty source.
            IEnumerable<object> Dps = new List<object>();

            if (sourceEntity != null)
            {
                // The result is cast with as, so a null result or one of another type becomes null
                // and drops through to the fallback below.
                var viewData = ModelServiceFactory.ExecuteCommand(session,
                    "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.OrganizationPerformanceCalculationService",
                    "CalculateOrganizationPerformanceChart", sourceEntity, new ViewData[0], filter) as OrganizationPerformanceChartViewData;

                if (viewData != null)
                {
                    resultViewData.ChartDataPoints = viewData.ChartDataPoints;
                    resultViewData.Name = viewData.Name;
                    resultViewData.MaxYAxisValue = viewData.MaxYAxisValue;
                    resultViewData.DataPointInterval = viewData.DataPointInterval;
                    // Unlike the other fields, the stereotype hierarchy comes from the source
                    // entity's own StereoType, which must be non-null here.
                    resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);

                    // Returning here skips the owner id and the fallback, so a computed chart
                    // never sets OwnerEntityId.
                    return;
                }
            }

            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    var targetEntityId = EntityService.GetEntityId(session, sourceEntity);
                    // The counts are requested at depth 1, but the returned value is not kept.
                    GetGrandChildCounts(session, targetEntityId);
                }

                if (sourceEntity.Package != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }

            resultViewData.ChartDataPoints = ViewDataServiceFactory.QueryViewDataCollection<OrganizationPerformanceChartDataPointViewData>(session, Dps, depth, filter);
        }
    }
}
