/*
 * Returns time intervals with ratios over a date range, both per project user and for the project
 * as a whole, plus the default day bounds and the calculation mode. Per-user data sits in
 * ProjectUserTimeIntervalsViewData children, each holding TimeIntervalWithRatioViewData entries.
 * The project-wide entries use that interval type directly.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ActivityResourcesTimeIntervalsViewData : ViewData
    {
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ProjectUserTimeIntervalsViewData> ProjectUserTimeIntervalsWithRatio { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<TimeIntervalWithRatioViewData> ProjectTimeIntervalsWithRatio { get; set; }

        [DataMember]
        public DateTime FromDate { get; set; }

        [DataMember]
        public DateTime ToDate { get; set; }

        /// <summary>
        /// The start and end of day are TimeSpan offsets, unlike the DateTime range above.
        /// </summary>
        [DataMember]
        public TimeSpan DefaultStartTimeOfDay { get; set; }

        [DataMember]
        public TimeSpan DefaultEndTimeOfDay { get; set; }

        [DataMember]
        public ActivityCalculationMode DefaultActivityCalculationMode { get; set; }
    }
}
