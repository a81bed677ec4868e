/*
 * Carries the planning figures for one activity resource during a workload calculation. These are
 * its planned working times, including the amounts on the first and last day, the ids of the
 * project group, project user or resource request it is assigned to, its recorded working times,
 * extra values and a timestamp. Instances sit in
 * ActivityWorkloadCalculationViewData.ActivityResources. Unlike
 * ActivityResourceProjectUserTreeViewData it has no unit fields, so this type does not fix the
 * unit of its long times.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [System.Runtime.Serialization.DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ActivityResourceWorkloadCalculationViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        [System.Runtime.Serialization.DataMember()]
        public long PlannedWorkingTime { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public long TotalPlannedWorkingTime { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public long PlannedWorkingTimeOnFirstDay { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public long PlannedWorkingTimeOnLastDay { get; set; }
        /// <summary>
        /// Three separate assignee ids are kept, and the type does not enforce that only one of
        /// them is set. Readers should be ready for any of them to be unset.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public Ixtevo.RiaFramework.RiaViewData.EntityId @ProjectGroupId { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public Ixtevo.RiaFramework.RiaViewData.EntityId @ProjectUserId { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public Ixtevo.RiaFramework.RiaViewData.EntityId @ResourceRequestId { get; set; }
        [System.Runtime.Serialization.DataMember()]
        [Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewCollection()]
        public Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityResourceWorkingTimeRecordingViewData> ActivityResourceWorkingTimes { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public System.Collections.Generic.Dictionary<string, object> AdditionalValues { get; set; }
        /// <summary>
        /// TimeStamp is a non-nullable DateTime, so it reads as DateTime.MinValue if the sender
        /// never set it.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public System.DateTime TimeStamp { get; set; }
        [System.Runtime.Serialization.DataMember()]
        [Ixtevo.RiaFramework.RiaViewData.LazyViewDataChildViewCollection()]
        public Ixtevo.RiaFramework.RiaViewData.LazyViewDataCollection<Ixtevo.RiaFramework.RiaViewData.ViewData> AdditionalChildRows { get; set; }
    }
}
