/*
 * Mutable accumulator for an activity resource's planned working time and its internal and
 * external personnel costs, with the first and last day's time kept separately; all values start
 * at zero and are summed up by callers through the internal setters.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Calculators {
    /// <summary>
    /// Represents planned/assigned working times/costs of an ActivityResource grouped on day basis
    /// </summary>
    internal class ActivityResourcePlannedWorkingTime {
        /// <summary>
        /// Zeroing here matches the defaults the properties would have anyway.
        /// </summary>
        internal ActivityResourcePlannedWorkingTime() {
            this.TotalPlannedWorkingTime = 0;
            this.PlannedWorkingTimeOnFirstDay = 0;
            this.PlannedWorkingTimeOnLastDay = 0;
            this.TotalInternalPersonalPlannedCosts = 0.0;
            this.TotalExternalPersonalPlannedCosts = 0.0;
        }

        internal long TotalPlannedWorkingTime { get; set; }
        
        internal double TotalInternalPersonalPlannedCosts { get; set; }
        
        internal double TotalExternalPersonalPlannedCosts { get; set; }

        internal long PlannedWorkingTimeOnFirstDay { get; set; }

        internal long PlannedWorkingTimeOnLastDay { get; set; }
    }
}
