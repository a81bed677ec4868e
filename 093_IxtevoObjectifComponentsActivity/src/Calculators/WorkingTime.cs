/*
 * Holds one planned working time together with its internal and external personnel costs.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Calculators {
    internal class WorkingTime {
        internal long PlannedWorkingTime { get; set; }

        internal double InternalPersonalPlannedCosts { get; set; }

        internal double ExternalPersonalPlannedCosts { get; set; }
    }
}
