/*
 * Describes one member of a project group, with a project user id, a nested group in MemberGroup,
 * a relative availability value, extra values and child rows. A member may carry the user id, the
 * nested group or both, because the type does not restrict this.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [System.Runtime.Serialization.DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ProjectGroupMemberCalculationViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        [System.Runtime.Serialization.DataMember()]
        public Ixtevo.RiaFramework.RiaViewData.EntityId @MemberProjectUserId { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public System.Collections.Generic.Dictionary<string, object> AdditionalValues { get; set; }
        [System.Runtime.Serialization.DataMember()]
        [Ixtevo.RiaFramework.RiaViewData.LazyViewDataChildViewCollection()]
        public Ixtevo.RiaFramework.RiaViewData.LazyViewDataCollection<Ixtevo.RiaFramework.RiaViewData.ViewData> AdditionalChildRows { get; set; }
        [System.Runtime.Serialization.DataMember()]
        [Ixtevo.RiaFramework.RiaViewData.ViewDataChildView()]
        public Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectGroupCalculationViewData MemberGroup { get; set; }
        /// <summary>
        /// RelativeAvailability is a plain double with no range check in this type.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public double RelativeAvailability { get; set; }
    }
}
