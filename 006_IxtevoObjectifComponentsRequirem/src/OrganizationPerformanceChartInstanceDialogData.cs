/*
 * Settings for one chart instance dialog: a name, a data point interval, an optional absolute date
 * range, a relative start given as an interval count plus a time unit, and two strings that select
 * requirement states.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class OrganizationPerformanceChartInstanceDialogData : ViewData
    {
        [DataMember]
        public long DataPointInterval { get; set; }

        /// <summary>
        /// Both bounds are nullable, so unlike the long fields they can be absent instead of
        /// defaulting to a value.
        /// </summary>
        [DataMember]
        public Nullable<DateTime> ReportMinDate { get; set; }

        [DataMember]
        public Nullable<DateTime> ReportMaxDate { get; set; }

        [DataMember]
        public string StatesForCreatedRequirements { get; set; }

        [DataMember]
        public string StatesForCompletedRequirements { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public long ReportMinDateRelativeIntervalCount { get; set; }

        [DataMember]
        public long ReportMinDateRelativeIntervalTimeUnit { get; set; }
    }
}
