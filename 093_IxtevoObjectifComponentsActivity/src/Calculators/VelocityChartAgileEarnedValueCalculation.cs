/*
 * Builds data for a dashboard chart item by reading the item's XML chart configuration and passing
 * it to a model-service operation. The three-argument Calculate checks the context element and the
 * chart view data, then parses the configuration. It wraps an optional sprint duration as the
 * single argument and runs the command through ModelServiceFactory. The two-argument overload
 * always returns null, and the heaviness kind is always Heavy.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoard;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Configuration;
using static Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.AgileEarnedValueService;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;


namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Calculators
{
    public class VelocityChartAgileEarnedValueCalculation : IDashBoardSingleItemCalculation
    {
        public DashBoardCalculationHeavinessKind HeavinessKind
        {
            get { return DashBoardCalculationHeavinessKind.Heavy; }
        }

        protected string ServiceId
        {
            get { return "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.AgileEarnedValueService"; }
        }

        private string OperationId
        {
            get { return "CalculateAgileEarnedValuePaneWithVariableSprintDuration"; }
        }
        
        #region IDashBoardSingleItemCalculation Members

        /// <summary>
        /// Without context view data there is no chart configuration to read, so this overload
        /// yields null.
        /// </summary>
        public ViewData Calculate(RiaSession session, IElement contextElement)
        {
            return null;
        }

        public ViewData Calculate(RiaSession session, IElement contextElement, ViewData contextViewData)
        {
            // A missing element or a view data that is not a chart item returns null quietly,
            // while an empty or unparsable configuration throws.
            if (contextElement == null)
            {
                return null;
            }
            DashBoardItemChartViewData chartItem = contextViewData as DashBoardItemChartViewData;
            if (chartItem == null)
            {
                return null;
            }
            string config = chartItem.ChartConfiguration;
            if (string.IsNullOrEmpty(config))
            {
                throw new Exception("_MESSAGE_|CalculatedPropertyChartItem_InvalidConfiguration");
            }
            ChartConfiguration configuration = ChartConfiguration.FromXml(config);
            if (configuration == null)
            {
                throw new Exception("_MESSAGE_|CalculatedPropertyChartItem_InvalidConfiguration");
            }

            List<ViewData> viewData = new List<ViewData>();

            // With SprintDuration 14, the list holds one ResultViewData whose LongResult is 14.
            // Without a duration, the list is empty and the operation gets no arguments.
            if (configuration.SprintDuration.HasValue)
            {
                ResultViewData infos = new ResultViewData();

                infos.LongResult= configuration.SprintDuration.Value;

                viewData.Add(infos);
            }

            // ServiceId and OperationId are plain strings that choose the target operation, which
            // works on contextElement with the argument list.
            return ModelServiceFactory.ExecuteCommand(session, ServiceId, OperationId, contextElement, viewData, null);
        }
       

        #endregion
    }
}
