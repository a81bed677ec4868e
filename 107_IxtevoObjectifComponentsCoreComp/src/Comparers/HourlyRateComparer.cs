/*
 * Orders HourlyRateViewModel objects by ValidFromDate, offering the same comparison through both
 * IComparer<object> and the non-generic IComparer.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Comparers
{
    using System.Collections;
    using System.Collections.Generic;
    using System;

    public class HourlyRateComparer : IComparer<object>, IComparer
    {
        public int Compare(object contextViewModel, object viewModelToCompare)
        {
            var compareTo = contextViewModel as HourlyRateViewModel;
            var toBeCompared = viewModelToCompare as HourlyRateViewModel;

            if (compareTo == null && toBeCompared == null)
            {
                return 0;
            }

            // An argument that is null or not an HourlyRateViewModel counts as undated. Two
            // undated arguments are equal, and an undated one sorts before any dated one, so
            // (undated, dated) returns -1 and (dated, undated) returns 1.
            if (compareTo?.ValidFromDate == null && toBeCompared?.ValidFromDate == null)
            {
                return 0;
            }

            if (compareTo?.ValidFromDate == null)
            {
                return -1;
            }

            if (toBeCompared?.ValidFromDate == null)
            {
                return 1;
            }

            return DateTime.Compare(compareTo.ValidFromDate.Value, toBeCompared.ValidFromDate.Value);
        }
    }
}
