/*
 * Non-layout data for a context element node: name, description, stereotype, out-of-context and
 * query-only flags, and an optional photo; SystemContextElementNodeViewData nests it as
 * SystemContextElement.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    public class SystemContextElementNodeSemanticViewData : ViewData
    {
        [DataMember]
        public string Description { get; set; }

        /// <summary>
        /// IsNotWithinContext and IsQueryOnly are independent flags, and both default to false.
        /// </summary>
        [DataMember]
        public bool IsNotWithinContext { get; set; }

        [DataMember]
        public byte[] Photo { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        public bool IsQueryOnly { get; set; }
    }
}
