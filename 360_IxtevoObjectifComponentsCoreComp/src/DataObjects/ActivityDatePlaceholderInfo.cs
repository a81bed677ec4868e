/*
 * Holds three optional dates; null means the date is not set.
 */
using System;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.DataObjects
{
    public class ActivityDatePlaceholderInfo
    {
        public DateTime? StartDate { get; set; }

        public DateTime? EndDate { get; set; }

        public DateTime? RestrictionDate { get; set; }
    }
}
