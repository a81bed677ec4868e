/*
 * Feeds the dialog for writing a review comment. The review's own data is flattened into
 * Review-prefixed fields, and the element comes as a child view. The comment text, the necessity
 * flag, the rich text properties and the attachments sit beside them. Whether the current user is
 * associated with the review is sent as its own boolean member.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://schemas.example/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ReviewCommentDialogData : ViewData
    {
        #region Properties
        // Element
        [DataMember]
        public string CumulativeReviewComments { get; set; }
        [DataMember]
        public bool IsNecessary { get; set; }
        [DataMember]
        public string Comment { get; set; }
        [DataMember]
        public string ReviewContent { get; set;}
        [DataMember]
        public DateTime? ReviewDueDate { get; set;}
        [DataMember]
        public ReviewKind ReviewReviewKind { get; set;}
        [DataMember]
        public string ReviewName { get; set;}
        [DataMember]
        public EntityId ReviewId { get; set; }
        [DataMember, ViewDataChildView]
        public ElementStateViewData Element { get; set; }
        [DataMember]
        public bool IsCurrentUserAssociated { get; set; }
        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<RtfTextPropertyViewData> RtfTextProperties { get; set; }
        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<ReviewAttachmentViewData> ReviewAttachments { get; set; }

        #endregion Properties 
        /// <summary>
        /// This member is declared after the region ends, but it is still a data member, so it is
        /// serialized like the others; the region has no effect on the contract.
        /// </summary>
        [DataMember, ViewDataChildView]
        public ElementToReviewViewData ElementToReview { get; set; }
    }
}
