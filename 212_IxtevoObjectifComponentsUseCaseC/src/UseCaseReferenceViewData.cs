/*
 * Carries a reference to a use case (its id and name) with its stereotype id, name and hierarchy
 * string, as a serializable data contract holding no logic.
 */
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas {
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
    public class UseCaseReferenceViewData : ViewData {
        [DataMember]
        public string StereoTypeHierarchy { get; set; }
        [DataMember]
        public EntityId StereoTypeId { get; set; }
        [DataMember]
        public string StereoTypeName { get; set; }
        [DataMember]
        public EntityId UseCaseId { get; set; }
        [DataMember]
        public string Name { get; set; }
    }
}
