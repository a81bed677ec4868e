/*
 * Describes one tree row for an activity resource tied to a project user. It holds planned and
 * remaining working times with their units, the project, project group, resource pool and resource
 * request it belongs to, and cost totals. It also holds child collections of recorded working
 * times and of per-day working times, each per-day entry being an
 * ActivityResourceWorkingTimePerDayViewData, while the user details sit in a separate child view.
 * Like the other types here it is a plain container: nothing in it computes a value or checks one
 * value against another.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [System.Runtime.Serialization.DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ActivityResourceProjectUserTreeViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        /// <summary>
        /// Planned and remaining working times are plain long counts, and each has its own unit
        /// field. A value only has meaning together with PlannedWorkingTimeUnit or
        /// RemainingWorkingTimeUnit, and the two units may differ.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TimeUnit PlannedWorkingTimeUnit { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public long PlannedWorkingTime { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public long TotalPlannedWorkingTime { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TimeUnit RemainingWorkingTimeUnit { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public long RemainingWorkingTime { get; set; }
        /// <summary>
        /// The first-day and last-day amounts are stored next to the totals, but no code here
        /// derives them from PlannedWorkingTime or checks that they add up.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public long PlannedWorkingTimeOnFirstDay { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public long PlannedWorkingTimeOnLastDay { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public string ProjectGroupName { get; set; }
        /// <summary>
        /// The @ only marks a verbatim identifier, so the property and its serialized member are
        /// named ProjectGroupId. The same holds for every other @-prefixed id in these files.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public Ixtevo.RiaFramework.RiaViewData.EntityId @ProjectGroupId { get; set; }
        [System.Runtime.Serialization.DataMember()]
        [Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewCollection()]
        public Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityResourceWorkingTimeRecordingViewData> ActivityResourceWorkingTimes { get; set; }
        /// <summary>
        /// The values are typed as object, so a value can only be serialized if its runtime type is
        /// known to the data contract serializer.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public System.Collections.Generic.Dictionary<string, object> AdditionalValues { get; set; }
        [System.Runtime.Serialization.DataMember()]
        [Ixtevo.RiaFramework.RiaViewData.ViewDataChildView()]
        public Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityResourceProjectUserDetailViewData ProjectUser { get; set; }
        /// <summary>
        /// The element type is the ViewData base class, so rows of any subtype may be added, and
        /// each subtype must be known to the serializer. The lazy collection type is paired with
        /// the lazy attribute here, as it is everywhere in these files.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        [Ixtevo.RiaFramework.RiaViewData.LazyViewDataChildViewCollection()]
        public Ixtevo.RiaFramework.RiaViewData.LazyViewDataCollection<Ixtevo.RiaFramework.RiaViewData.ViewData> AdditionalChildRows { get; set; }
        [System.Runtime.Serialization.DataMember()]
        [Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewCollection()]
        public Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityResourceWorkingTimePerDayViewData> ActivityResourceWorkingTimesPerDay { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public string ResourcePoolName { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public Ixtevo.RiaFramework.RiaViewData.EntityId @ResourcePoolId { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public Ixtevo.RiaFramework.RiaViewData.EntityId @ResourceRequestId { get; set; }
        /// <summary>
        /// Either end of the request period may be null, unlike TimeStamp, which reads as
        /// DateTime.MinValue when it was never set.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public System.DateTime? ResourceRequestDateFrom { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public System.DateTime? ResourceRequestDateTo { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public string ProjectName { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public Ixtevo.RiaFramework.RiaViewData.EntityId @ProjectId { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public string Name { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public System.DateTime TimeStamp { get; set; }
        /// <summary>
        /// The costs are doubles, unlike the long working times above, so they can hold fractional
        /// amounts.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public double TotalInternalPersonalPlannedCosts { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public double TotalExternalPersonalPlannedCosts { get; set; }
    }
}
