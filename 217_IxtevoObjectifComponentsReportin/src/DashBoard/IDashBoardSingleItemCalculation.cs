using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoard
{
    /// <summary>
    /// Adds an overload that also receives context view data besides the session and context
    /// element.
    /// </summary>
    public interface IDashBoardSingleItemCalculation : IDashBoardCalculation
    {
        /// <summary>
        /// Performs the unique calculation of send operation and returns a calculation result view data.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="contextElement">The context element.</param>
        /// <param name="contextViewData">The context view data.</param>
        /// <returns>The calculation result view data.</returns>
        ViewData Calculate(RiaSession session, IElement contextElement, ViewData contextViewData);
    }
}
