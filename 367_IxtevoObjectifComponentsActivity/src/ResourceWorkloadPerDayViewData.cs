/*
 * Holds one day's working-time figures for a resource as doubles; these are the leaf entries of
 * ProjectResourceWorkloadViewData.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    using System;
    using System.Runtime.Serialization;

    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ResourceWorkloadPerDayViewData : ViewData
    {
        /// <summary>
        /// Non-nullable, so an omitted date arrives as DateTime.MinValue.
        /// </summary>
        [DataMember]
        public DateTime ReportDateTime { get; set; }

        [DataMember]
        public double AvailableWorkingTime { get; set; }

        [DataMember]
        public double PlannedWorkingTime { get; set; }

        [DataMember]
        public double CalendarAvailableWorkingTime { get; set; }
    }
}
