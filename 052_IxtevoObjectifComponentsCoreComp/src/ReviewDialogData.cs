/*
 * Holds the data for a review dialog: the review's content, due date, kind, necessity flag, name
 * and cumulative comments. The element under review comes as a child view, and two collections
 * hold the review's comments and attachments.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://schemas.example/Objectif/Components/CoreComponent/CoreViewDatas")]   
    public class ReviewDialogData : ViewData
    {
        #region Properties
        [DataMember]
        public string Content { get; set; } 
        /// <summary>
        /// This is nullable, so a review without a due date is sent as null.
        /// </summary>
        [DataMember]
        public DateTime? DueDate { get; set; }
        [DataMember]
        public ReviewKind ReviewKind { get; set; }
        [DataMember]
        public bool IsNecessary { get; set; }
        // Element
        [DataMember]
        public string CumulativeReviewComments { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember, ViewDataChildView]
        public ElementStateViewData Element { get; set; }
        /// <summary>
        /// Each entry is a ReviewCommentViewData, the same per-comment type used elsewhere in this
        /// namespace.
        /// </summary>
        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<ReviewCommentViewData> ChildReviewComments { get; set; }  
        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<ReviewAttachmentViewData> ChildReviewAttachments { get; set; }
        #endregion Properties     
    }
}
