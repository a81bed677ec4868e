/*
 * Fills resource planning chart view data for an organization chart instance. It first invokes a
 * calculation command, named by service type and method, with the instance, an empty view data
 * array and the filter. When that yields chart view data, its points and settings are copied and
 * the method returns. Only when the command gives nothing of that type are the chart settings read
 * from the instance itself. In that case the data point list is built from an empty source.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using NHibernate.Linq;
using System.Linq;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    public class OrganizationResourcePlanningChartViewDataService : EntityViewDataServiceBase<OrganizationResourcePlanningChartViewData, OrganizationResourceChartInstance>
    {

        protected override void CopyFromEntity(RiaSession session, OrganizationResourcePlanningChartViewData resultViewData, object parentEntity, OrganizationResourceChartInstance sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int childDepth = Math.Max(0, depth - 1);

            // This list is never filled in this method. The point collection at the end is queried
            // from it, so the fallback path produces a collection built from no items.
            IEnumerable<object> chartAxisIntervalsViewDataEnumerable = new List<object>();
            if ((sourceEntity!=null)){
                // The as cast turns a null or differently typed command result into null, which
                // sends control to the fallback below.
                OrganizationResourcePlanningChartViewData organizationResourcePlanningChartViewData = ModelServiceFactory.ExecuteCommand(session, "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ResourcePlanningReportCalculationService", "CalculateResourcePlanningChart", sourceEntity, new ViewData[0], filter) as OrganizationResourcePlanningChartViewData;
                if ((organizationResourcePlanningChartViewData!=null)){
                    //set OrganizationResourcePlanningDataPoints
                    resultViewData.OrganizationResourcePlanningDataPoints = organizationResourcePlanningChartViewData.OrganizationResourcePlanningDataPoints;
                    resultViewData.WorkingTimeUnit = organizationResourcePlanningChartViewData.WorkingTimeUnit;
                    resultViewData.Name = organizationResourcePlanningChartViewData.Name;
                    resultViewData.ChartType = organizationResourcePlanningChartViewData.ChartType;
                    resultViewData.DataPointInterval = organizationResourcePlanningChartViewData.DataPointInterval;
                    // The stereotype hierarchy is the only value in this path taken from the
                    // instance rather than from the calculated chart.
                    resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
                    return;
                }
            }
            if ((sourceEntity!=null)){
                if(depth==1){
                    var entityId = EntityService.GetEntityId(session,sourceEntity);
                    base.GetGrandChildCounts(session, entityId);
                }
                // In the fallback, the settings come from the instance and the name comes from the
                // wrapped Instance. The relative report end-date interval is filled only in this
                // path.
                resultViewData.ChartType = sourceEntity.ChartType;
                resultViewData.DataPointInterval = sourceEntity.DataPointInterval;
                resultViewData.Name = sourceEntity.Instance.Name;
                resultViewData.ReportMaxDateRelativeIntervalTimeUnit = sourceEntity.ReportMaxDateRelativeIntervalTimeUnit;
                resultViewData.ReportMaxDateRelativeIntervalCount = sourceEntity.ReportMaxDateRelativeIntervalCount;
                if(!(sourceEntity.Package==null)){
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
                }
            } else if ((parentEntity!=null)) {
                // With no instance, only the owner id is set, taken from parentEntity.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
            //get OrganizationResourcePlanningDataPoints
            resultViewData.OrganizationResourcePlanningDataPoints = ViewDataServiceFactory.QueryViewDataCollection<OrganizationResourcePlanningDataPointViewData>(session, chartAxisIntervalsViewDataEnumerable, depth, filter);
        }
		
    }
}
