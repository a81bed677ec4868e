/*
 * Non-layout data for a rule node: name, description, an external URI string, stereotype data, and
 * out-of-context and query-only flags; SystemContextRuleNodeViewData nests it as
 * SystemContextRule.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    public class SystemContextRuleNodeSemanticViewData : ViewData
    {
        [DataMember]
        public string Description { get; set; }

        /// <summary>
        /// A plain string, so no URI format is enforced here.
        /// </summary>
        [DataMember]
        public string ExternalUri { get; set; }

        [DataMember]
        public bool IsNotWithinContext { get; set; }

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
