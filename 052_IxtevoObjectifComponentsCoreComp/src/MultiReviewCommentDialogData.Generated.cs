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
    /// ViewData that represens the multi review comment dialog.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class MultiReviewCommentDialogData : ViewData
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
        /// Represents the cumulative review comments of all the child reviews.
        /// </summary>
        [DataMember]
        public string CumulativeReviewComments { get; set; }

        /// <summary>
        /// Represents the content of the parent multi review.
        /// </summary>
        [DataMember]
        public string MultiReviewContent { get; set; }

        /// <summary>
        /// A deadline by which the multi review should be closed latest.
        /// </summary>
        [DataMember]
        public DateTime? MultiReviewDueDate { get; set; }

        /// <summary>
        /// Represents the Review kind of the parent multi review.
        /// </summary>
        [DataMember]
        public ReviewKind MultiReviewReviewKind { get; set; }

        /// <summary>
        /// Represents the name of the parent multi review.
        /// </summary>
        [DataMember]
        public string MultiReviewName { get; set; }

        /// <summary>
        /// Represents the Entity Id of the parent multi review.
        /// </summary>
        [DataMember]
        public EntityId MultiReviewId { get; set; }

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
        public ViewDataCollection<MultiReviewAttachmentViewData> MultiReviewAttachments { get; set; }
        #endregion
    }
}
