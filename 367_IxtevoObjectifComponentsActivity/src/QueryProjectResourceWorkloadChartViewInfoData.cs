/*
 * Carries chart query parameters: an optional date range and two long values, DataPointInterval
 * and ChartInstanceId, whose units this contract does not state.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    using System;
    using System.Runtime.Serialization;

    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class QueryProjectResourceWorkloadChartViewInfoData : ViewData
    {
        /// <summary>
        /// Nullable, so a missing bound arrives as null rather than DateTime.MinValue.
        /// </summary>
        [DataMember]
        public DateTime? ReportMinDate { get; set; }

        [DataMember]
        public DateTime? ReportMaxDate { get; set; }

        [DataMember]
        public long DataPointInterval { get; set; }

        [DataMember]
        public long ChartInstanceId { get; set; }
    }
}
