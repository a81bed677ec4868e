/*
 * One node of an organization tree with a name, stereotype name, stereotype EntityId and hierarchy
 * string. Its ChildOrganizations collection uses the same type, so a whole tree serializes
 * recursively, and its depth is bounded only by the data.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class SelectOrganizationViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }
        
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<SelectOrganizationViewData> ChildOrganizations { get; set; }
    }
}
