/*
 * Initializes the reporting component by running the ForceInitialize methods of the dashboard
 * calculation and dashboard item factories in parallel. Parallel.Invoke returns only after both
 * have finished.
 */
using Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoard;
using Ixtevo.RiaFramework.RiaServices;
using System.Threading.Tasks;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingServices
{
    public class ReportingServicesInitializer : IComponentInitializer
    {
        #region Implementation of IComponentInitializer

        public void Initialize()
        {
            Parallel.Invoke(
                DashBoardCalculationFactory.ForceInitialize,
                DashBoardItemFactory.ForceInitialize
            );
        }

        #endregion
    }
}
