/*
 * Checks that the dashboard context is an Activity and then runs the agile earned-value pane
 * operation through the base class's Execute, typed as AgileEarnedValuePaneData. It mirrors the
 * by-costs variant apart from OperationId. HeavinessKind marks it as Heavy.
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
    public class AgileEarnedValueCalculation : DashBoardCalculationBase
    {
        public override DashBoardCalculationHeavinessKind HeavinessKind => DashBoardCalculationHeavinessKind.Heavy;

        protected override string ServiceId
        {
            get { return "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.AgileEarnedValueService"; }
        }

        protected override string OperationId
        {
            // Selects the plain pane operation on the same service as the by-costs variant.
            get { return "CalculateAgileEarnedValuePane"; }
        }

        public override ViewData Calculate(RiaSession session, IElement contextElement)
        {
            if (contextElement == null)
            {
                return null;
            }

            // A null context returns null above, and any non-activity element raises the
            // message-key exception.
            if ((contextElement as Activity) == null)
            {
                throw new Exception("_MESSAGE_|DashBoardService_Exception_ContextTypeActivity");
            }

            return Execute<AgileEarnedValuePaneData>(session, contextElement);
        }
    }
}
