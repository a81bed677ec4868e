/*
 * Carries, as serializable ViewData, ids for a planned system, a system context element and a
 * stereotype, the stereotype name, two direction flags and text fields.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas
{
    /// <summary>
    /// The contract namespace is part of each serialized type name; every class here uses the same
    /// one, and both ends of the exchange must agree on it.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    public class ContextElementRelationshipViewData : ViewData
    {
        /// <summary>
        /// Input and Output are separate bools, so both, either or neither may be set.
        /// </summary>
        [DataMember]
        public bool Input { get; set; }

        [DataMember]
        public bool Output { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public EntityId PlannedSystemId { get; set; }

        [DataMember]
        public EntityId SystemContextElementId { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        public bool IsQueryOnly { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string Caption { get; set; }
    }
}
