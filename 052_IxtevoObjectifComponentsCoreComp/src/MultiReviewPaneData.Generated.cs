namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    #region Usings

    using System;
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;
    using Enumerations = Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

    #endregion

    /// <summary>
    /// ViewData that contains elements and Reviews  that comprise a <see cref="MultiReview"/>.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class MultiReviewPaneData : ViewData
    {
        #region Properties

        /// <summary>
        /// Represents the content of the multi review.
        /// </summary>
        [DataMember]
        public string Content { get; set; }

        /// <summary>
        /// A deadline by which the multi review should be closed latest.
        /// </summary>
        [DataMember]
        public DateTime? DueDate { get; set; }

        /// <summary>
        /// Represents the review kind of the Multi review
        /// </summary>
        [DataMember]
        public ReviewKind ReviewKind { get; set; }

        /// <summary>
        /// Represents the name of the multi review that is being reviewed.
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// ViewData containing the reviews of the elements(including the element itself that comprise the multi review).
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<MutliReviewPaneReviewViewData> Reviews { get; set; }

        /// <summary>
        /// Represents the cumulative review comments of all the child reviews.
        /// </summary>
        [DataMember]
        public string CumulativeReviewComments { get; set; }

        /// <summary>
        /// Represents the attachments on the child elements of the element being reviewed.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<MultiReviewAttachmentViewData> ChildMultiReviewAttachments { get; set; }

        /// <summary>
        /// Comment if there is one for the current project user, else null.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public MultiReviewPaneCommentViewData Comment { get; set; }

        /// <summary>
        /// Element on which multi review has been created
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public ElementViewData Element { get; set; }
        #endregion
    }
}
