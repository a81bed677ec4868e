/*
 * Bundles what a dialog for replacing an activity's realized requirement works on. That is the
 * activity's id and name, the requirement concerned with its planned, relative and realized
 * workload, the default working time per day, and two child collections: the activity's existing
 * realized requirements and the contained requirements.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ReplaceActivityRealizedRequirementDialogData : ViewData
    {
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ReplaceReqDialogRealizedRequirementViewData> ExistingRealizedRequirements { get; set; }

        [DataMember]
        public long DefaultWorkingTimePerDay { get; set; }

        [DataMember]
        public EntityId ActivityId { get; set; }

        [DataMember]
        public string ActivityName { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ReplaceReqContainedRequirementViewData> ContainedRequirements { get; set; }

        [DataMember]
        public EntityId RequirementId { get; set; }

        [DataMember]
        public string RequirementName { get; set; }

        /// <summary>
        /// Planned workload and DefaultWorkingTimePerDay are whole longs, while relative and
        /// realized workload are doubles; no unit is stored in this type.
        /// </summary>
        [DataMember]
        public long RequirementPlannedWorkload { get; set; }

        [DataMember]
        public double RequirementRelativeWorkload { get; set; }

        [DataMember]
        public double RequirementRealizedWorkload { get; set; }
    }
}
