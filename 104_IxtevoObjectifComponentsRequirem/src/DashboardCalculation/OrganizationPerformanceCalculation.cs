namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.DashboardCalculation
{
    using System;
    using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoard;
    using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums;
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// Organization performance chart calculations class
    /// </summary>
    public class OrganizationPerformanceCalculation : DashBoardCalculationBase
    {
        #region Properties

        /// <summary>
        /// Organization performance chart calculation kind
        /// </summary>
        protected override string OperationId { get { return "CalculateOrganizationPerformanceChart"; } }

        /// <summary>
        /// Organization performance chart calculation service Id
        /// </summary>
        protected override string ServiceId
        {
            // Must match the name under which the calculation service is registered, or the chart
            // request cannot be routed.
            get
            { return "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.OrganizationPerformanceCalculationService"; }
        }

        /// <summary>
        /// Gets the kind of the heaviness kind.
        /// </summary>
        public override DashBoardCalculationHeavinessKind HeavinessKind
        {
            // Light heaviness marks this chart as cheap to compute.
            get { return DashBoardCalculationHeavinessKind.Light; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Public method for Organization performance chart calculation
        /// </summary>
        /// <param name="session">The RiaSession</param>
        /// <param name="contextElement">The activity control context and not null if success</param>
        /// <returns>The calculated view data</returns>
        public override ViewData Calculate(RiaSession session, IElement contextElement)
        {
            // Without a context there is nothing to chart, so null is returned instead of
            // throwing.
            if (contextElement is null)
            {
                return null;
            }

            // An unsaved element has no entity id to query, so it is rejected with the same
            // message as a wrong context type.
            if (contextElement.IsEntityTransient)
            {
                throw new Exception("_MESSAGE_|DashBoardService_Exception_ContextTypeOrganizationPerformanceChart");
            }

            OrganizationPerformanceChartInstance organizationPerformanceChartInstance;

            // Any failure to load the context as an organization performance chart instance, such
            // as a context of another type, is reported as the localizable context-type message,
            // and the underlying exception is not kept.
            try
            {
                organizationPerformanceChartInstance =
                    EntityService.QueryEntity<OrganizationPerformanceChartInstance>(session,
                        session.GetEntityId(contextElement));
            }
            catch (Exception)
            {
                throw new Exception("_MESSAGE_|DashBoardService_Exception_ContextTypeOrganizationPerformanceChart");
            }

            // The loaded instance may still be null here if the query finds nothing; it is passed
            // on as is.
            return this.Execute<OrganizationPerformanceChartViewData>(session,
                organizationPerformanceChartInstance);
        }

        #endregion
    }
}
