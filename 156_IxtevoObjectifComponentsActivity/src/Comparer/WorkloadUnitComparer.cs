/*
 * Orders WorkloadUnit values by a fixed rank table: ManDays, ManHours, ManMonths, ManWeeks, then
 * Undefined last.
 */
using System.Collections.Generic;

using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Comparer
{
    public class WorkloadUnitComparer : Comparer<WorkloadUnit>
    {
        private static readonly Dictionary<WorkloadUnit, int> MappedTestEnums = new()
        {
            {WorkloadUnit.ManDays, 0},
            {WorkloadUnit.ManHours, 1},
            {WorkloadUnit.ManMonths, 2},
            {WorkloadUnit.ManWeeks, 3},
            {WorkloadUnit.Undefined, 4}
        };

        /// <summary>
        /// Compares the two ranks, so ManHours (1) against ManWeeks (3) returns a negative value;
        /// an unmapped value throws KeyNotFoundException.
        /// </summary>
        public override int Compare(WorkloadUnit x, WorkloadUnit y) => MappedTestEnums[x].CompareTo(MappedTestEnums[y]);
    }
}
