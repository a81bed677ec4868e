/*
 * Carries the non-layout side of a planned system node, with name, description, stereotype and a
 * query-only flag; PlannedSystemNodeViewData nests it as PlannedSystem.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    public class PlannedSystemNodeSemanticViewData : ViewData
    {
        [DataMember]
        public string Description { get; set; }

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
