/*
 * Serializable settings from the project road map chart dialog: an optional fixed date range, a
 * relative interval for the end date given as a time unit and a count, the selected stereotype
 * names as one string, a name and two flags.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ProjectRoadMapChartInstanceDialogData : ViewData
    {
        /// <summary>
        /// Nullable, so an unset bound is sent as null rather than DateTime.MinValue.
        /// </summary>
        [DataMember]
        public DateTime? ReportMinDate { get; set; }
        [DataMember]
        public DateTime? ReportMaxDate { get; set; }
        [DataMember]
        public long ReportMaxDateRelativeIntervalTimeUnit { get; set; }
        [DataMember]
        public long ReportMaxDateRelativeIntervalCount { get; set; }
        [DataMember]
        public string SelectedStereoTypeNames { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public bool IsConsiderValueStreamsSelected { get; set; }
        [DataMember]
        public bool IsPortfolio { get; set; }
    }
}
