/*
 * Carries a use case's id, its name and its stereotype id and name, along with its current state's
 * id, name and icon, as a serializable data contract; it has no logic, only public auto-properties
 * marked for serialization.
 */
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas {
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
    public class AttachedByUseCaseViewData : ViewData {
        /// <summary>
        /// The icon is carried as raw bytes, which the data contract serializer writes as base64
        /// text.
        /// </summary>
        [DataMember]
        public byte[] UseCaseCurrentStateIcon { get; set; }
        [DataMember]
        public EntityId UseCaseCurrentStateId { get; set; }
        [DataMember]
        public string UseCaseCurrentStateName { get; set; }
        [DataMember]
        public EntityId UseCaseId { get; set; }
        [DataMember]
        public string UseCaseName { get; set; }
        [DataMember]
        public EntityId UseCaseStereoTypeId { get; set; }
        [DataMember]
        public string UseCaseStereoTypeName { get; set; }
    }
}
