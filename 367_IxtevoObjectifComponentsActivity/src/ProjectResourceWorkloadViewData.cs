/*
 * Pairs a ResourceId with its ResourceWorkloadPerDayViewData entries;
 * ProjectResourcesWorkloadViewData collects these into a resource-then-day hierarchy.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    using System.Runtime.Serialization;

    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ProjectResourceWorkloadViewData : ViewData
    {
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ResourceWorkloadPerDayViewData> ResourceWorkloadsPerDay { get; set; }

        [DataMember]
        public EntityId ResourceId { get; set; }
    }
}
