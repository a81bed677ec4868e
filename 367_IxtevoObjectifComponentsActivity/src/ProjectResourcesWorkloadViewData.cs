/*
 * Wraps a collection of ProjectResourceWorkloadViewData, each holding one resource's daily
 * workload entries, so one message can carry workloads for any number of resources.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    using System.Runtime.Serialization;

    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ProjectResourcesWorkloadViewData : ViewData
    {
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ProjectResourceWorkloadViewData> ProjectResourceWorkloads { get; set; }
    }
}
