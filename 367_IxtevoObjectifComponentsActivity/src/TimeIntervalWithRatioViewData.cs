/*
 * Gives the availability of one date: a ratio, the intra-day intervals, the available work time,
 * and a flag for dates that are invalid for project availability.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CalendarCommon;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class TimeIntervalWithRatioViewData : ViewData
    {
        [DataMember]
        public DateTime Date { get; set; }

        [DataMember]
        public double Ratio { get; set; }

        [DataMember]
        public List<IntraDayTimeInterval> Intervals { get; set; }

        /// <summary>
        /// The available work time is a double, not a TimeSpan or an Int64, so fractional values
        /// are possible.
        /// </summary>
        [DataMember]
        public double AvailableWorkTimeInTicks { get; set; }

        [DataMember]
        public bool IsInvalidDateForProjectAvailability { get; set; }
    }
}
