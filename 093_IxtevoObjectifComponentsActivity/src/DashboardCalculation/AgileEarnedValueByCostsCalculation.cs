/*
 * Checks that the dashboard context is an Activity and then hands it to the base class's Execute.
 * ServiceId names the agile earned-value service and OperationId names the by-costs pane
 * operation, and the result is typed as AgileEarnedValuePaneData. HeavinessKind marks the
 * calculation as Heavy.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoard;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.DashboardCalculation
{
    public class AgileEarnedValueByCostsCalculation : DashBoardCalculationBase
    {
        public override DashBoardCalculationHeavinessKind HeavinessKind => DashBoardCalculationHeavinessKind.Heavy;

        protected override string ServiceId
        {
            get { return "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.AgileEarnedValueService"; }
        }

        /// <summary>
        /// Differs from AgileEarnedValueCalculation only in this operation name, so both panes
        /// share one service.
        /// </summary>
        protected override string OperationId
        {
            get { return "CalculateAgileEarnedValuePaneByCosts"; }
        }

        public override ViewData Calculate(RiaSession session, IElement contextElement)
        {
            if (contextElement == null)
            {
                return null;
            }

            // A null context has already returned null, so only non-null elements of another type
            // reach this throw.
            if ((contextElement as Activity) == null)
            {
                throw new Exception("_MESSAGE_|DashBoardService_Exception_ContextTypeActivity");
            }

            // The element is passed on unchanged and is not reloaded first, unlike the chart
            // calculations.
            return Execute<AgileEarnedValuePaneData>(session, contextElement);
        }
    }
}
