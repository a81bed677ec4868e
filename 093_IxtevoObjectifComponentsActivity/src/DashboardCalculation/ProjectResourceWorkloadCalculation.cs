/*
 * Produces the project resource workload chart view data for a chart element. Null context yields
 * null, and transient elements are rejected. The element is reloaded by its id as a
 * ProjectResourceWorkloadChartInstance through EntityService. The instance then goes to the base
 * Execute, which targets the ProjectResourceCalculationService operation named by OperationId. Any
 * lookup failure is turned into the same message-key exception used for a transient context.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoard;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.DashboardCalculation
{
    public class ProjectResourceWorkloadCalculation : DashBoardCalculationBase
    {
        public override DashBoardCalculationHeavinessKind HeavinessKind
        {
            get { return DashBoardCalculationHeavinessKind.Heavy; }
        }

        protected override string ServiceId
        {
            get
            {
                return
                    "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ProjectResourceCalculationService";
            }
        }

        protected override string OperationId
        {
            get { return "CalculateProjectResourceWorkloadChart"; }
        }

        public override ViewData Calculate(RiaSession session, IElement contextElement)
        {
            if (contextElement == null)
            {
                return null;
            }

            // Checked before the lookup because the query needs the element's stored id.
            if (contextElement.IsEntityTransient)
            {
                throw new Exception("_MESSAGE_|DashBoardService_Exception_ContextTypeProjectResourceWorkloadChart");
            }

            // After the try block the variable is either assigned or an exception has been thrown,
            // so Execute never receives the initial null from a failed lookup.
            ProjectResourceWorkloadChartInstance chart = null;
            try
            {
                chart =
                    EntityService.QueryEntity<ProjectResourceWorkloadChartInstance>(session,
                        EntityService.GetEntityId(session, contextElement));
            }
            catch (Exception)
            {
                // The original exception is not attached here. Only the message key reaches the
                // caller.
                throw new Exception("_MESSAGE_|DashBoardService_Exception_ContextTypeProjectResourceWorkloadChart");
            }

            // The reloaded chart instance is passed on, not the context element itself.
            return Execute<ProjectResourceWorkloadChartViewData>(session, chart);
        }
    }
}
