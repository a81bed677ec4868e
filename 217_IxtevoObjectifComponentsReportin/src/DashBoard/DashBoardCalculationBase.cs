/*
 * Base for dashboard calculations that delegate to a model service; derived classes supply
 * HeavinessKind and Calculate, and override ServiceId and OperationId when they use Execute.
 */
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoard
{
    public abstract class DashBoardCalculationBase : IDashBoardCalculation
    {
        public abstract DashBoardCalculationHeavinessKind HeavinessKind { get; }

        public abstract ViewData Calculate(RiaSession session, IElement contextElement);

        /// <summary>
        /// Both ids default to empty strings, which Execute then passes unchanged.
        /// </summary>
        protected virtual string ServiceId => string.Empty;
        protected virtual string OperationId => string.Empty;

        /// <summary>
        /// The view data that the service ServiceId computes for the context entity by OperationId.
        /// </summary>
        protected T Execute<T>(RiaSession session, object contextEntity) where T : ViewData
        {
            // No view data and no filters are sent; the "as" cast gives null when the result is
            // not a T.
            return ModelServiceFactory.ExecuteCommand(session, ServiceId, OperationId, contextEntity, Enumerable.Empty<ViewData>(), Enumerable.Empty<Filter>()) as T;
        }
    }
}
