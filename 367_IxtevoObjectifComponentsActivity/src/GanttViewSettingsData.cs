/*
 * Holds the stored state of one Gantt view, identified by ViewUuid: minor scale type, hour width,
 * the visible start and a selected time range, flags for floating labels, the Gantt area and
 * input/output display, and two configuration strings.
 */
using System;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class GanttViewSettingsData : ViewData
    {
        [DataMember]
        public string ViewUuid { get; set; }

        [DataMember]
        public long MinorScaleType { get; set; }

        /// <summary>
        /// The three time-range members are nullable, so null means no value was stored; a plain
        /// DateTime would carry DateTime.MinValue instead.
        /// </summary>
        [DataMember]
        public DateTime? VisibleTimeRangeStart { get; set; }

        [DataMember]
        public DateTime? SelectedTimeRangeStart { get; set; }

        [DataMember]
        public DateTime? SelectedTimeRangeEnd { get; set; }

        [DataMember]
        public double HourWidth { get; set; }

        [DataMember]
        public bool IsFloatingLabelsEnabled { get; set; }

        /// <summary>
        /// Kept as an opaque string; the contract itself places no rule on its format, and the same
        /// holds for FilterDueDateConfig.
        /// </summary>
        [DataMember]
        public string ExpandedActivitiesSettings { get; set; }

        [DataMember]
        public bool IsGanttAreaHidden { get; set; }

        [DataMember]
        public string FilterDueDateConfig { get; set; }

        [DataMember]
        public bool IsInputOutputVisible { get; set; }
    }
}
