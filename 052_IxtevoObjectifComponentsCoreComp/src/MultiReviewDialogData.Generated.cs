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
    /// ViewData that represents the top level multi review ViewData.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class MultiReviewDialogData : ViewData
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
        /// Indicates whether the review is meant to be relevant or not.
        /// </summary>
        [DataMember]
        public bool IsNecessary { get; set; }

        /// <summary>
        /// Represents the cumulative review comments of all the child reviews.(Shown in the Attachments Status Management pane)
        /// </summary>
        [DataMember]
        public string CumulativeReviewComments { get; set; }

        /// <summary>
        /// Represents the name of the multi review that is being reviewed.
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Element to be reviewed
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public ElementStateViewData Element { get; set; }

        /// <summary>
        /// Represents the attachments on the child elements of the element being reviewed.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<MultiReviewAttachmentViewData> ChildMultiReviewAttachments { get; set; }

        /// <summary>
        /// ViewData containing the comments of the elements(including the element itself that comprise the multi review).
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<MultiReviewCommentViewData> ChildMultiReviewComments { get; set; }

        /// <summary>
        /// ViewData containing the elements that comprise the multi review.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<MultiReviewElementViewData> MultiReviewElements { get; set; }

        /// <summary>
        /// Tells the agent of this dialog data to push the new ReviewKind onto all child reviews (except for the ones having Approved)
        /// </summary>
        [DataMember]
        public bool ChangeReviewKindOfChildReviews { get; set; }
        #endregion
    }
}
