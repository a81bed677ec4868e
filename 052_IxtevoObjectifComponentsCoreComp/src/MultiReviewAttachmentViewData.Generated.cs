namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    #region Usings

    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;
    using Enumerations = Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;

    #endregion

    /// <summary>
    /// ViewData that containes the Multi review Attachments of a <see cref="MultiReview"/> of the child elements that contain.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class MultiReviewAttachmentViewData : ViewData
    {
        #region Properties

        /// <summary>
        /// FileProduct extension.
        /// </summary>
        [DataMember]
        public string FileProductFileExtension { get; set; }

        /// <summary>
        /// User full name who has checked-out the fileproduct.
        /// </summary>
        [DataMember]
        public string CheckOutUserFullName { get; set; }

        /// <summary>
        /// FileProduct Name.
        /// </summary>
        [DataMember]
        public string FileProductName { get; set; }

        /// <summary>
        /// Stereotype for the attachment.
        /// </summary>
        [DataMember]
        public string StereoTypeName { get; set; }

        /// <summary>
        /// Current state icon.
        /// </summary>
        [DataMember]
        public byte[] CurrentStateIcon { get; set; }

        /// <summary>
        /// Current State Name.
        /// </summary>
        [DataMember]
        public string CurrentStateName { get; set; }

        /// <summary>
        /// FileProduct Id.
        /// </summary>
        [DataMember]
        public EntityId FileProductId { get; set; }

        /// <summary>
        /// Id of the user who has checked-out the fileproduct.
        /// </summary>
        [DataMember]
        public EntityId CheckOutUserId { get; set; }

        /// <summary>
        /// Stereotype id for the attachment.
        /// </summary>
        [DataMember]
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        /// Current State Id.
        /// </summary>
        [DataMember]
        public EntityId CurrentStateId { get; set; }
        #endregion
    }
}
