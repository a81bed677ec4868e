/*
 * Carries the link between a client use case and a server file product, with the product's name,
 * stereotype, current state and icon, and its checkout user, as a serializable data contract.
 */
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas {
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
    public class UseCaseAttachRshipViewData : ViewData {
        [DataMember]
        public EntityId ClientUseCaseId { get; set; }
        /// <summary>
        /// The checkout user is carried as both a full name and an id; the two are set separately
        /// and nothing here keeps them in step.
        /// </summary>
        [DataMember]
        public string FileProductCheckOutUserFullName { get; set; }
        [DataMember]
        public EntityId FileProductCheckOutUserId { get; set; }
        [DataMember]
        public byte[] FileProductCurrentStateIcon { get; set; }
        [DataMember]
        public EntityId FileProductCurrentStateId { get; set; }
        [DataMember]
        public string FileProductCurrentStateName { get; set; }
        [DataMember]
        public string FileProductName { get; set; }
        [DataMember]
        public EntityId FileProductStereoTypeId { get; set; }
        [DataMember]
        public string FileProductStereoTypeName { get; set; }
        [DataMember]
        public EntityId ServerFileProductId { get; set; }
    }
}
