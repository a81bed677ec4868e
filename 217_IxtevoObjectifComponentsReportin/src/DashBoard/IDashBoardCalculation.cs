using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoard
{
    /// <summary>
    /// Contract for a calculation that the factory finds by full type name and builds with its
    /// default constructor.
    /// </summary>
    public interface IDashBoardCalculation
    {
        /// <summary>
        ///     Gets the type of the heaviness type of the calculation.
        /// </summary>
        DashBoardCalculationHeavinessKind HeavinessKind { get; }

        /// <summary>
        /// Performs the unique calculation of send operation and returns a calculation result view data.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="contextElement">The context element.</param>
        /// <returns>The calculation result view data.</returns>
        ViewData Calculate(RiaSession session, IElement contextElement);
    }
}
