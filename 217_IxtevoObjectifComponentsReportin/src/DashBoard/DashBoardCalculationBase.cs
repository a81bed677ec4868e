using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoard
{
    /// <summary>
    /// Shared base for calculations; ServiceId and OperationId default to empty strings for
    /// subclasses that do not call a service.
    /// </summary>
    public abstract class DashBoardCalculationBase : IDashBoardCalculation
    {
        public abstract DashBoardCalculationHeavinessKind HeavinessKind { get; }

        public abstract ViewData Calculate(RiaSession session, IElement contextElement);

        protected virtual string ServiceId => string.Empty;
        protected virtual string OperationId => string.Empty;
    }
}
