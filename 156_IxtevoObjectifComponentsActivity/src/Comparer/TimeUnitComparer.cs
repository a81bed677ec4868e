/*
 * Orders TimeUnit values by a fixed rank table, from Year down to Second, with None placed after
 * every other unit.
 */
using System.Collections.Generic;

using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Comparer
{
    public class TimeUnitComparer : Comparer<TimeUnit>
    {
        private static readonly Dictionary<TimeUnit, int> DefaultMappedTestEnums = new()
        {
            {TimeUnit.Year, 0}, {TimeUnit.Month, 1}, {TimeUnit.Week, 2}, {TimeUnit.Day, 3},
            {TimeUnit.Hour, 4}, {TimeUnit.Minute, 5}, {TimeUnit.Second, 6}, {TimeUnit.None, 7}
        };

        /// <summary>
        /// Compares the two ranks, so Day (3) against Hour (4) returns a negative value; a value
        /// missing from the table makes the lookup throw KeyNotFoundException.
        /// </summary>
        public override int Compare(TimeUnit x, TimeUnit y) =>
            DefaultMappedTestEnums[x].CompareTo(DefaultMappedTestEnums[y]);
    }
}
