/*
 * Holds one start and one end time of day as a pair of TimeSpan values, and neither the
 * constructor nor the setters check their order or that they fall within a day.
 */
using System;

namespace Ixtevo.Objectif.Components.CoreComponent.CalendarCommon
{
    [Serializable]
    public class IntraDayTimeInterval
    {
        public IntraDayTimeInterval()
        {
        }

        public IntraDayTimeInterval(TimeSpan startTimeOfDay, TimeSpan endTimeOfDay)
        {
            StartTimeOfDay = startTimeOfDay;
            EndTimeOfDay = endTimeOfDay;
        }

        public TimeSpan StartTimeOfDay 
        { 
            get;
            set;
        }

        public TimeSpan EndTimeOfDay 
        {
            get; 
            set;
        }
    }
}
