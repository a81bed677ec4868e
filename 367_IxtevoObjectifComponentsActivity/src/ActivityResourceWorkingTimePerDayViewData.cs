/*
 * Holds one calendar day's working-time figures for one activity resource: the date, whether it is
 * a working day, and the actual, planned, available and total planned working times as doubles. It
 * also carries the ids of the resource and its activity. It serves as the element type of
 * ActivityResourcesWorkingTimesPerDay in ActivityResourceProjectUserTreeViewData.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [System.Runtime.Serialization.DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ActivityResourceWorkingTimePerDayViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        [System.Runtime.Serialization.DataMember()]
        public System.DateTime Date { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public double TotalActualWorkingTime { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public double PlannedWorkingTime { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public Ixtevo.RiaFramework.RiaViewData.EntityId ActivityResourceId { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public Ixtevo.RiaFramework.RiaViewData.EntityId ActivityId { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public bool IsWorkingDay { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public double AvailableWorkingTime { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public double TotalPlannedWorkingTime { get; set; }
    }
}
