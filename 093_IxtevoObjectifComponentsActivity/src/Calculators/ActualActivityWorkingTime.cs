/*
 * Holds one activity's actual working-time amount for a single date, as plain settable properties.
 */
using System;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Calculators
{
    public class ActualActivityWorkingTime
    {
        public Int64 ActualWorkingTime { get; set; }
        public Int64 ActivityId { get; set; }
        public DateTime DateValue { get; set; }
    }
}
