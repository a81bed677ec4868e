/*
 * Fetches requirement figures grouped by state for an Activity or an IPackage. It implements the
 * single-item calculation interface directly and calls ModelServiceFactory.ExecuteCommand itself.
 * The two-argument Calculate always asks for workload. The overload that also takes a context view
 * data reads the chart or KPI configuration XML and switches to the count operation when ChartUnit
 * is "Count". Both cast the command result with as, so a result of another type comes back as
 * null.
 */
using System;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoard;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Configuration;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.DashboardCalculation
{
    public class RequirementPerStateCalculation : IDashBoardSingleItemCalculation
    {
        public DashBoardCalculationHeavinessKind HeavinessKind
        {
            get { return DashBoardCalculationHeavinessKind.Normal; }
        }

        protected string ServiceId
        {
            get
            {
                return
                    "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.AgileEarnedValueService";
            }
        }

        private string WorkloadOperationId
        {
            get { return "GetRequirementsWorkloadPerState"; }
        }

        private string CountOperationId
        {
            get { return "GetRequirementsCountPerState"; }
        }

        /// <summary>
        /// Uses only the workload operation, since no configuration is available to choose the
        /// count variant.
        /// </summary>
        public ViewData Calculate(RiaSession session, IElement contextElement)
        {
            if (contextElement == null)
            {
                return null;
            }

            if (!(contextElement is Activity) && !(contextElement is IPackage))
            {
                throw new Exception("_MESSAGE_|DashBoardService_Exception_ContextTypeActivityOrPackage");
            }

            // The command gets the element and an empty ViewData sequence, so the service works
            // from the element alone.
            return ModelServiceFactory.ExecuteCommand(session, ServiceId, WorkloadOperationId, contextElement, Enumerable.Empty<ViewData>()) as RequirementsWorkloadPerStateViewData;
        }

        public ViewData Calculate(RiaSession session, IElement contextElement, ViewData contextViewData)
        {
            if (contextElement == null)
            {
                return null;
            }

            if (!(contextElement is Activity) && !(contextElement is IPackage))
            {
                throw new Exception("_MESSAGE_|DashBoardService_Exception_ContextTypeActivityOrPackage");
            }

            var chartItem = contextViewData as DashBoardItemChartViewData;
            var kpiItem = contextViewData as DashBoardItemKPIViewData;

            if (kpiItem == null && chartItem == null)
            {
                return null;
            }

            // A chart item's ChartConfiguration is used when present; otherwise the KPI item's
            // KPIConfiguration is used.
            var chartConfiguration = chartItem != null ? chartItem.ChartConfiguration : kpiItem.KPIConfiguration;
            var operationName = WorkloadOperationId;

            // A null or empty configuration keeps the default workload operation without parsing
            // any XML.
            if (!string.IsNullOrEmpty(chartConfiguration))
            {
                var config = ChartConfiguration.FromXml(chartConfiguration);
                // string.Equals with two strings compares ordinally and is case-sensitive, so only
                // the exact value "Count" selects the count operation, and "count" stays on
                // workload.
                if (!string.IsNullOrEmpty(config.ChartUnit) && string.Equals(config.ChartUnit, "Count"))
                {
                    operationName = CountOperationId;
                }
            }

            return ModelServiceFactory.ExecuteCommand(session, ServiceId, operationName, contextElement, Enumerable.Empty<ViewData>()) as RequirementsWorkloadPerStateViewData;
        }
    }
}
