/*
 * Produces the cumulative flow diagram pane for a chart element. A null context yields null, and a
 * transient element is rejected. The element's id is then used to load it again as a
 * CumulativeFlowDiagram through EntityService. The loaded chart is passed to the base Execute,
 * which targets the CumulativeFlowDiagramService operation given by ServiceId and OperationId.
 */
using System;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoard;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.DashboardCalculation
{
    public class CumulativeFlowDiagramCalculation : DashBoardCalculationBase
    {
        public override DashBoardCalculationHeavinessKind HeavinessKind
        {
            get { return DashBoardCalculationHeavinessKind.Heavy; }
        }

        public override ViewData Calculate(RiaSession session, IElement contextElement)
        {
            if (contextElement == null)
            {
                return null;
            }

            // The element is rejected before the lookup because a transient element is not
            // expected to have a stored id to query by.
            if (contextElement.IsEntityTransient)
            {
                throw new Exception("_MESSAGE_|DashBoardService_Exception_ContextTypeCumulativeFlowDiagramChart");
            }

            CumulativeFlowDiagram chart;
            try
            {
                // Reloading by id gives Execute the element typed as CumulativeFlowDiagram,
                // whatever type contextElement was.
                chart =
                    EntityService.QueryEntity<CumulativeFlowDiagram>(session, EntityService.GetEntityId(session, contextElement));
            }
            catch (Exception ex)
            {
                // A failed lookup is reported with the same message key as a transient context,
                // and the cause is kept as the inner exception.
                throw new Exception("_MESSAGE_|DashBoardService_Exception_ContextTypeCumulativeFlowDiagramChart", ex);
            }

            // The loaded chart, not the original context element, is what the service operation
            // receives.
            return Execute<CumulativeFlowDiagramPaneData>(session, chart);
        }

        protected override string ServiceId
        {
            get
            {
                return
                    "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.CumulativeFlowDiagramService";
            }
        }

        protected override string OperationId
        {
            get { return "CalculateCumulativeFlowDiagramPane"; }
        }
    }
}
