namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    #region Usings

    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;
    using Enumerations = Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

    #endregion

    /// <summary>
    /// ViewData that containes the Reviews for elements  that comprise a <see cref="MultiReview"/>.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class MutliReviewPaneReviewViewData : ViewData
    {
        #region Properties

        /// <summary>
        /// Represents the review kind of the elment that is being reviewed.
        /// </summary>
        [DataMember]
        public ReviewKind ReviewKind { get; set; }

        /// <summary>
        /// Represents the name of the review.
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Represents the name of the element that generated the review.
        /// </summary>
        [DataMember]
        public string ElementToReviewName { get; set; }

        /// <summary>
        /// Represents the stereotype name of the review.
        /// </summary>
        [DataMember]
        public string StereoTypeName { get; set; }

        /// <summary>
        /// Represents the icon for the current review state.
        /// </summary>
        [DataMember]
        public byte[] CurrentStateIcon { get; set; }

        /// <summary>
        /// Represents name of the current review state.
        /// </summary>
        [DataMember]
        public string CurrentStateName { get; set; }

        /// <summary>
        /// Represents the id of the element whose review is to be conducted.
        /// </summary>
        [DataMember]
        public EntityId ElementToReviewId { get; set; }

        /// <summary>
        /// Represents the id of the stereotype of the review.
        /// </summary>
        [DataMember]
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        /// Represents the id of the current review state.
        /// </summary>
        [DataMember]
        public EntityId CurrentStateId { get; set; }

        /// <summary>
        /// Represents the hierarchy of the review- full hierarchy(means until model children level) separated with "/".
        /// </summary>
        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        /// <summary>
        /// The review comment of the current project user. May be null if the review doesn't have a comment for the current user.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public ReviewCommentViewData CurrentProjectUserReviewComment { get; set; }
        #endregion
    }
}
