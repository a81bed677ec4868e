/*
 * Carries one user's workload. ProjectUsers holds ProjectResourceWorkloadViewData children, and
 * ResourceWorkloadsPerDay holds ResourceWorkloadPerDayViewData rows, a different per-day type from
 * the one the assignment trees use.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class UserWorkloadViewData : ViewData
    {
        [DataMember] [ViewDataChildViewCollection] public ViewDataCollection<ProjectResourceWorkloadViewData> ProjectUsers { get; set; }

        [DataMember] [ViewDataChildViewCollection] public ViewDataCollection<ResourceWorkloadPerDayViewData> ResourceWorkloadsPerDay { get; set; }
    }
}
