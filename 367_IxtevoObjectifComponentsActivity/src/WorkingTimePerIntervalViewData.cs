/*
 * Serializable working time figures for one interval of the time recording report: the time unit
 * and the scale unit, actual and planned time and their difference, and the interval's start and
 * end.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class WorkingTimePerIntervalViewData : ViewData
    {
        [DataMember]
        public TimeUnit WorkingTimeUnit { get; set; }
        [DataMember]
        public TimeScaleUnit TimeScaleUnit { get; set; }
        [DataMember]
        public double ActualWorkingTime { get; set; }
        [DataMember]
        public double PlannedWorkingTime { get; set; }
        [DataMember]
        public double WorkingTimeDifference { get; set; }
        /// <summary>
        /// Only the end date is nullable; the start is always present and defaults to
        /// DateTime.MinValue if it is not set.
        /// </summary>
        [DataMember]
        public DateTime? IntervalEndDate { get; set; }
        [DataMember]
        public DateTime IntervalStartDate { get; set; }
    }
}
