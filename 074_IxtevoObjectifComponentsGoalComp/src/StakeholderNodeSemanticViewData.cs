/*
 * Holds what a stakeholder node displays: its name, identifier, stereotype, query-only flag, and
 * current state as an id, a name and an icon.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    public class StakeholderNodeSemanticViewData : ViewData
    {
        /// <summary>
        /// The icon is raw bytes; XML serialization writes a byte array as base64, so a large icon
        /// makes the message grow by about a third of its size.
        /// </summary>
        [DataMember]
        public byte[] CurrentStateIcon { get; set; }

        [DataMember]
        public string CurrentStateName { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public EntityId CurrentStateId { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        /// This flag is false unless it is set explicitly or present in the data.
        /// </summary>
        [DataMember]
        public bool IsQueryOnly { get; set; }

        [DataMember]
        public string Identifier { get; set; }
    }
}
