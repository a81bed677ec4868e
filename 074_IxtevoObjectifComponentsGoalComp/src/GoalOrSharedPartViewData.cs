/*
 * Forms a recursive tree in which each shared part carries its own waypoint string, a collection
 * of following parts of the same type, and a collection of unique parts, each with its own label
 * and node.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    public class GoalOrSharedPartViewData : ViewData
    {
        [DataMember]
        public string WaypointsAsString { get; set; }

        /// <summary>
        /// This is self-referencing, and without IsReference on the contract the serializer writes
        /// it as a plain tree, so a cycle here cannot be serialized.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<GoalOrSharedPartViewData> FollowingGoalOrSharedParts { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<GoalOrUniquePartViewData> UniqueGoalOrParts { get; set; }
    }
}
