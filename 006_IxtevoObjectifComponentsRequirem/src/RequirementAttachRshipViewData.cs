/*
 * Links a requirement to a file product for display. It holds the file product's name, stereotype,
 * current state with icon, check-out user id and full name, and Uuid. It also carries a
 * client-side requirement id and a server-side file product id.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class RequirementAttachRshipViewData : ViewData
    {
        [DataMember]
        public string FileProductName { get; set; }

        [DataMember]
        public string FileProductStereoTypeName { get; set; }

        [DataMember]
        public byte[] FileProductCurrentStateIcon { get; set; }

        [DataMember]
        public string FileProductCurrentStateName { get; set; }

        [DataMember]
        public EntityId FileProductStereoTypeId { get; set; }

        [DataMember]
        public EntityId FileProductCurrentStateId { get; set; }

        /// <summary>
        /// The check-out user id and full name are independent properties; nothing keeps them
        /// consistent with each other.
        /// </summary>
        [DataMember]
        public EntityId FileProductCheckOutUserId { get; set; }

        [DataMember]
        public string FileProductCheckOutUserFullName { get; set; }

        [DataMember]
        public EntityId ClientRequirementId { get; set; }

        [DataMember]
        public Guid FileProductUuid { get; set; }

        [DataMember]
        public EntityId ServerFileProductId { get; set; }
    }
}
