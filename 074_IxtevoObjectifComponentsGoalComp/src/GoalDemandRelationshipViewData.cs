/*
 * Holds the semantic side of a goal demand: its name, its stereotype, the source and target goal
 * ids and a query-only flag, all as plain contract members.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    public class GoalDemandRelationshipViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public EntityId SourceGoalId { get; set; }

        [DataMember]
        public EntityId TargetGoalId { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        /// This stays false when the serialized data omits it, because no constructor runs on
        /// deserialization.
        /// </summary>
        [DataMember]
        public bool IsQueryOnly { get; set; }
    }
}
