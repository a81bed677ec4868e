/*
 * Carries a use case's id and name, its stereotype id, name and hierarchy string, and its current
 * state's id, name and icon bytes, as a serializable data contract with no behavior.
 */
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas {
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
    public class CommunicatingUseCaseViewData : ViewData {
        /// <summary>
        /// No member sets an Order, so the serializer writes these members in alphabetical order
        /// rather than in the order they appear here.
        /// </summary>
        [DataMember]
        public string StereoTypeHierarchy { get; set; }
        [DataMember]
        public EntityId UseCaseId { get; set; }
        [DataMember]
        public string UseCaseName { get; set; }
        [DataMember]
        public EntityId StereoTypeId { get; set; }
        [DataMember]
        public string StereoTypeName { get; set; }
        [DataMember]
        public byte[] CurrentStateIcon { get; set; }
        [DataMember]
        public EntityId CurrentStateId { get; set; }
        [DataMember]
        public string CurrentStateName { get; set; }
    }
}
