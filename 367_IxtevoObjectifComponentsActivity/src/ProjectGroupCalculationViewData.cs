/*
 * Represents a project group in the workload calculation, with its extra values, extra child rows
 * and a lazy collection of its members. Each member, a ProjectGroupMemberCalculationViewData, can
 * hold another group of this type in MemberGroup. Groups can therefore nest to any depth, and
 * serializing a group also serializes every group reachable below it.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [System.Runtime.Serialization.DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ProjectGroupCalculationViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        [System.Runtime.Serialization.DataMember()]
        public System.Collections.Generic.Dictionary<string, object> AdditionalValues { get; set; }
        [System.Runtime.Serialization.DataMember()]
        [Ixtevo.RiaFramework.RiaViewData.LazyViewDataChildViewCollection()]
        public Ixtevo.RiaFramework.RiaViewData.LazyViewDataCollection<Ixtevo.RiaFramework.RiaViewData.ViewData> AdditionalChildRows { get; set; }
        [System.Runtime.Serialization.DataMember()]
        [Ixtevo.RiaFramework.RiaViewData.LazyViewDataChildViewCollection()]
        public Ixtevo.RiaFramework.RiaViewData.LazyViewDataCollection<Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectGroupMemberCalculationViewData> GroupMembers { get; set; }
    }
}
