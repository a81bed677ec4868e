namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    #region Usings

    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;
    using Enumerations = Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;

    #endregion

    /// <summary>
    /// ViewData that containes the Multi review comments of the elements of a <see cref="MultiReview"/>.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class MultiReviewCommentViewData : ViewData
    {
        #region Properties

        /// <summary>
        /// Indicates whether the comment is meant to be relevant or not.
        /// </summary>
        [DataMember]
        public bool IsNecessary { get; set; }

        /// <summary>
        /// The comment for the multireview, i.e. a summary of why a multireview has been rejected.
        /// </summary>
        [DataMember]
        public string Comment { get; set; }

        /// <summary>
        /// Represents the icon of the review state of the current comment for the multi review. 
        /// </summary>
        [DataMember]
        public byte[] CurrentStateIcon { get; set; }

        /// <summary>
        /// Represents the name of the review state of the current comment for the multi review. 
        /// </summary>
        [DataMember]
        public string CurrentStateName { get; set; }

        /// <summary>
        /// Represents the selected reviewer.
        /// </summary>
        [DataMember]
        public EntityId ReviewerId { get; set; }

        /// <summary>
        /// Represents the Id of the current state for a comment for the multi review.
        /// </summary>
        [DataMember]
        public EntityId CurrentStateId { get; set; }

        /// <summary>
        /// The full name of the <see cref="DatabaseUser"/> whose eMail address came with the user's display name.
        /// </summary>
        [DataMember]
        public string DatabaseUserFullName { get; set; }

        /// <summary>
        /// Indicates whether this comment was added anew after the multi review already existed or not.
        /// </summary>
        [DataMember]
        public bool WasAddedNew { get; set; }

        /// <summary>
        /// The comment was removed.
        /// </summary>
        [DataMember]
        public bool WasRemoved { get; set; }
        #endregion
    }
}
