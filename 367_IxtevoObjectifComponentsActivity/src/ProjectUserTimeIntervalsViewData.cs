/*
 * Pairs one project user id with that user's list of time intervals with ratios.
 * ActivityResourcesTimeIntervalsViewData holds a collection of these, one item per user.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ProjectUserTimeIntervalsViewData : ViewData
    {
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<TimeIntervalWithRatioViewData> TimeIntervalsWithRatio { get; set; }

        [DataMember]
        public EntityId ProjectUserId { get; set; }
    }
}
