/*
 * Holds the settings of a resource chart instance dialog: the chart type, the data point interval,
 * an optional fixed date range, a relative interval for the end date, and a name.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class OrganizationResourceChartInstanceDialogData : ViewData
    {
        /// <summary>
        /// ChartType and the interval fields are raw Int64 values, not enums, so their meaning is
        /// fixed outside this class.
        /// </summary>
        [DataMember]
        public Int64 ChartType { get; set; }

        [DataMember]
        public Int64 DataPointInterval { get; set; }

        /// <summary>
        /// Both report dates are nullable, so either bound can be left unset.
        /// </summary>
        [DataMember]
        public DateTime? ReportMinDate { get; set; }

        [DataMember]
        public DateTime? ReportMaxDate { get; set; }

        [DataMember]
        public Int64 ReportMaxDateRelativeIntervalTimeUnit { get; set; }

        [DataMember]
        public Int64 ReportMaxDateRelativeIntervalCount { get; set; }

        [DataMember]
        public String Name { get; set; }
    }
}
