/*
 * Holds the semantic side of an owns relationship. Unlike the conflict and demand relationships,
 * its source is a stakeholder id and its target is a goal id, and it also carries Content and
 * Weight, which mirror the fields of the same name in the dialog data.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    public class GoalOwnsRelationshipViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Source and target refer to different element kinds, so swapping them is not symmetric.
        /// </summary>
        [DataMember]
        public EntityId SourceStakeholderId { get; set; }

        [DataMember]
        public EntityId TargetGoalId { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public string Content { get; set; }

        [DataMember]
        public long Weight { get; set; }

        [DataMember]
        public bool IsQueryOnly { get; set; }
    }
}
