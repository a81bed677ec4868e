/*
 * Presents one stored revision of a multi-review as a read-only object: review content, optional
 * due date, review kind, necessity flag and cumulative comments. Other revision classes navigate
 * to it, and it resolves its own parents and children at a chosen revision point. The review,
 * comment and attachment collections all follow one pattern. Each queries
 * RevisionQueryService.GetOwnerMappingRelationshipRevisions with _multiReviewId and a relationship
 * column, drops every revision whose RevisionKind is Delete, sets each remaining item's
 * ContextRevisionPointId to the point used for the query, and wraps the list in a
 * ReadOnlyCollection. Parents come from GetInverseMappingRelationshipRevision keyed by _owner.
 * Property forms use the instance's ContextRevisionPointId, while Get forms take the point
 * explicitly and leave it unchanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using NHibernate;
using NHibernate.Criterion;
using log4net;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;

//----------------------------------------------------------------------------------------------
// MultiReviewRevision
// :ApplicationClass(RevisionClass).
//----------------------------------------------------------------------------------------------
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    using EntityEnums = Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.RiaFramework.RiaEntityAttributes;

    /// <summary>
    /// Revision view of MultiReview as an IElementRevision. The Subsets attributes below map its
    /// members onto that interface's Owner, OwnedElements and Servers roles.
    /// </summary>
    [RevisionedEntityType(typeof(MultiReview))]
    public class MultiReviewRevision : IElementRevision
    {
        #region Properties

        #region Revision long MultiReviewRevisionPointId

        /// <summary>
        /// Neither identifier is assigned in this class. _multiReviewId is the value that every
        /// child and server collection passes to the query service.
        /// </summary>
        private long _multiReviewRevisionPointId;
        public virtual long MultiReviewRevisionPointId
        {
            get { return _multiReviewRevisionPointId; }
        }
        #endregion

        #region Revision long MultiReviewId

        private long _multiReviewId;
        public virtual long MultiReviewId
        {
            get { return _multiReviewId; }
        }
        #endregion

        #region Content:String

        private string _content;
        /**
         * <summary>
         * The content of the review.
         * </summary>
         */
        [LargeTextFormatAttribute("RTF")]
        public virtual string Content
        {
            get { return _content; }
        }
        #endregion

        #region DueDate:DateTime

        /// <summary>
        /// Callers must handle null here. Reading .Value on a null DateTime? throws
        /// InvalidOperationException.
        /// </summary>
        private DateTime? _dueDate;
        /**
         * <summary>
         * The date that the review is due. Optional.
         * </summary>
         */
        public virtual DateTime? DueDate
        {
            get { return _dueDate; }
        }
        #endregion

        #region ReviewKind:ReviewKind

        private EntityEnums.ReviewKind _reviewKind;
        /**
         * <summary>
         * Tells kind of review.
         * </summary>
         */
        public virtual EntityEnums.ReviewKind ReviewKind
        {
            get { return _reviewKind; }
        }
        #endregion

        #region IsNecessary

        private bool _isNecessary;
        public virtual bool IsNecessary
        {
            get { return _isNecessary; }
        }
        #endregion

        #region CumulativeReviewComments

        private string _cumulativeReviewComments;
        /**
         * <summary>
         * The cumulative review comments of the review.
         * </summary>
         */
        [LargeTextFormatAttribute("Undefined")]
        public virtual string CumulativeReviewComments
        {
            get { return _cumulativeReviewComments; }
        }

        /*******************/
        /* Child relations */
        /*******************/

        #endregion
        #region ChildReviews

        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IElementRevision), "OwnedElements")]
        public virtual ReadOnlyCollection<ReviewRevision> ChildReviews
        {
            get
            {
                // Fetches ReviewRevision rows by passing "Owner" as the relationship column and
                // _multiReviewId as its value at ContextRevisionPointId. The result can include
                // revisions that record a deletion; the loop below removes them.
                var childReviews = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ReviewRevision>(
                        _session, 
                        "ReviewRevision", 
                        "ReviewId", 
                        "ReviewRevisionPointId", 
                        "Owner", 
                        _multiReviewId, 
                        ContextRevisionPointId);
                
                // A new list is built on each read, so every access to the property runs the query
                // again and returns a separate collection.
                var filteredChildReviews = new List<ReviewRevision>();
                
                // Revisions marked Delete are skipped. For example, if the query yields three
                // reviews and one has RevisionKind Delete, two are returned.
                foreach (var childReview in childReviews.Where(q => q.RevisionKind != EntityRevisionKind.Delete))
                {
                    // Stamping the context point onto each child makes the child's own
                    // property-based navigation resolve at this review's point, not at whatever
                    // point the child held before. The assignment changes the returned objects
                    // themselves.
                    childReview.ContextRevisionPointId = ContextRevisionPointId;
                    filteredChildReviews.Add(childReview);
                }

                // The read-only wrapper stops callers from adding or removing items. The items are
                // still the objects that were stamped above.
                return new ReadOnlyCollection<ReviewRevision>(filteredChildReviews);
            }
        }
        
        /// <summary>
        /// Same pipeline, using the caller's point both for the query and for stamping the
        /// children. This instance's ContextRevisionPointId stays as it was.
        /// </summary>
        public virtual ReadOnlyCollection<ReviewRevision> GetChildReviews(long contextRevisionPointId)
        {
            var childReviews = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ReviewRevision>(
                        _session, 
                        "ReviewRevision", 
                        "ReviewId", 
                        "ReviewRevisionPointId", 
                        "Owner", 
                        _multiReviewId, 
                        contextRevisionPointId);
            
            var filteredChildReviews = new List<ReviewRevision>();
            
            foreach (var childReview in childReviews.Where(q => q.RevisionKind != EntityRevisionKind.Delete))
            {
                childReview.ContextRevisionPointId = contextRevisionPointId;
                filteredChildReviews.Add(childReview);
            }

            return new ReadOnlyCollection<ReviewRevision>(filteredChildReviews);
        }
        #endregion

        #region ChildMultiReviewComments

        /// <summary>
        /// Comments owned by this review through the Owner column. MultiReviewComments below builds
        /// its list the same way but matches the ClientElement column, and both return
        /// MultiReviewCommentRevision objects.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IElementRevision), "OwnedElements")]
        public virtual ReadOnlyCollection<MultiReviewCommentRevision> ChildMultiReviewComments
        {
            get
            {
                var childMultiReviewComments = RevisionQueryService.GetOwnerMappingRelationshipRevisions<MultiReviewCommentRevision>(
                        _session, 
                        "MultiReviewCommentRevision", 
                        "MultiReviewCommentId", 
                        "MultiReviewCommentRevisionPointId", 
                        "Owner", 
                        _multiReviewId, 
                        ContextRevisionPointId);
                
                var filteredChildMultiReviewComments = new List<MultiReviewCommentRevision>();
                
                foreach (var childMultiReviewComment in childMultiReviewComments.Where(q => q.RevisionKind != EntityRevisionKind.Delete))
                {
                    // After this assignment, each returned comment resolves its ParentMultiReview,
                    // MultiReview and Reviewer properties at this review's context point, because
                    // those properties read ContextRevisionPointId.
                    childMultiReviewComment.ContextRevisionPointId = ContextRevisionPointId;
                    filteredChildMultiReviewComments.Add(childMultiReviewComment);
                }

                return new ReadOnlyCollection<MultiReviewCommentRevision>(filteredChildMultiReviewComments);
            }
        }
        
        /// <summary>
        /// Explicit-point form. A comment whose latest revision up to that point is a Delete does
        /// not appear in the result.
        /// </summary>
        public virtual ReadOnlyCollection<MultiReviewCommentRevision> GetChildMultiReviewComments(long contextRevisionPointId)
        {
            var childMultiReviewComments = RevisionQueryService.GetOwnerMappingRelationshipRevisions<MultiReviewCommentRevision>(
                        _session, 
                        "MultiReviewCommentRevision", 
                        "MultiReviewCommentId", 
                        "MultiReviewCommentRevisionPointId", 
                        "Owner", 
                        _multiReviewId, 
                        contextRevisionPointId);
            
            var filteredChildMultiReviewComments = new List<MultiReviewCommentRevision>();
            
            foreach (var childMultiReviewComment in childMultiReviewComments.Where(q => q.RevisionKind != EntityRevisionKind.Delete))
            {
                childMultiReviewComment.ContextRevisionPointId = contextRevisionPointId;
                filteredChildMultiReviewComments.Add(childMultiReviewComment);
            }

            return new ReadOnlyCollection<MultiReviewCommentRevision>(filteredChildMultiReviewComments);
        }
        #endregion

        #region ChildMultiReviewAttachments

        /// <summary>
        /// Attachment relationships owned by this review through the Owner column. Deleted ones are
        /// filtered out exactly as for reviews and comments.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IElementRevision), "OwnedElements")]
        public virtual ReadOnlyCollection<MultiReviewAttachmentRshipRevision> ChildMultiReviewAttachments
        {
            get
            {
                var childMultiReviewAttachments = RevisionQueryService.GetOwnerMappingRelationshipRevisions<MultiReviewAttachmentRshipRevision>(
                        _session, 
                        "MultiReviewAttachmentRshipRevision", 
                        "MultiReviewAttachmentRshipId", 
                        "MultiReviewAttachmentRshipRevisionPointId", 
                        "Owner", 
                        _multiReviewId, 
                        ContextRevisionPointId);
                
                var filteredChildMultiReviewAttachments = new List<MultiReviewAttachmentRshipRevision>();
                
                foreach (var childMultiReviewAttachment in childMultiReviewAttachments.Where(q => q.RevisionKind != EntityRevisionKind.Delete))
                {
                    // Returned attachments then resolve FileProduct and both MultiReview
                    // properties at this same point, because those properties read
                    // ContextRevisionPointId.
                    childMultiReviewAttachment.ContextRevisionPointId = ContextRevisionPointId;
                    filteredChildMultiReviewAttachments.Add(childMultiReviewAttachment);
                }

                return new ReadOnlyCollection<MultiReviewAttachmentRshipRevision>(filteredChildMultiReviewAttachments);
            }
        }
        
        /// <summary>
        /// Explicit-point form of ChildMultiReviewAttachments. The caller's point drives both the
        /// query and the stamping.
        /// </summary>
        public virtual ReadOnlyCollection<MultiReviewAttachmentRshipRevision> GetChildMultiReviewAttachments(long contextRevisionPointId)
        {
            var childMultiReviewAttachments = RevisionQueryService.GetOwnerMappingRelationshipRevisions<MultiReviewAttachmentRshipRevision>(
                        _session, 
                        "MultiReviewAttachmentRshipRevision", 
                        "MultiReviewAttachmentRshipId", 
                        "MultiReviewAttachmentRshipRevisionPointId", 
                        "Owner", 
                        _multiReviewId, 
                        contextRevisionPointId);
            
            var filteredChildMultiReviewAttachments = new List<MultiReviewAttachmentRshipRevision>();
            
            foreach (var childMultiReviewAttachment in childMultiReviewAttachments.Where(q => q.RevisionKind != EntityRevisionKind.Delete))
            {
                childMultiReviewAttachment.ContextRevisionPointId = contextRevisionPointId;
                filteredChildMultiReviewAttachments.Add(childMultiReviewAttachment);
            }

            return new ReadOnlyCollection<MultiReviewAttachmentRshipRevision>(filteredChildMultiReviewAttachments);
        }
        #endregion

        /******************/
        /* Parent relations */
        /******************/

        #endregion
        #region ParentAsPattern

        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IElementRevision), "Owner")]
        public virtual PatternRevision ParentAsPattern
        {
            get
            {
                // Resolves the parent as a PatternRevision keyed by _owner. ParentAsPackage passes
                // the same _owner key with the IPackage names, so both parent properties read one
                // owner key against different revision types.
                return RevisionQueryService.GetInverseMappingRelationshipRevision<PatternRevision>(_session, "PatternRevision", 
                                                   "PatternId", 
                                                   "PatternRevisionPointId",
                                                   _owner,
                                                   ContextRevisionPointId);
            }
        }
        
        /// <summary>
        /// Same pattern lookup at a point the caller chooses.
        /// </summary>
        public virtual PatternRevision GetParentAsPattern(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseMappingRelationshipRevision<PatternRevision>(_session, "PatternRevision", 
                                                   "PatternId", 
                                                   "PatternRevisionPointId",
                                                   _owner,
                                                   contextRevisionPointId);
        }

        #endregion


        /******************/
        /* Client Channel */
        /******************/

        #region Client Relationships

        #region ParentAsPackage

        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IElementRevision), "Owner")]
        public virtual IPackageRevision ParentAsPackage
        {
            get
            {
                // The lookup is typed to the IPackageRevision interface rather than a concrete
                // class. It passes the IPackageRevision type name and the IPackageId and
                // IPackageRevisionPointId column names.
                return RevisionQueryService.GetInverseMappingRelationshipRevision<IPackageRevision>(_session, "IPackageRevision", 
                                                   "IPackageId", 
                                                   "IPackageRevisionPointId",
                                                   _owner,
                                                   ContextRevisionPointId);
            }
        }
        
        /// <summary>
        /// Explicit-point form of ParentAsPackage, with the same _owner key.
        /// </summary>
        public virtual IPackageRevision GetParentAsPackage(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseMappingRelationshipRevision<IPackageRevision>(_session, "IPackageRevision", 
                                                   "IPackageId", 
                                                   "IPackageRevisionPointId",
                                                   _owner,
                                                   contextRevisionPointId);
        }

        #endregion

        #region MultiReviewComments

        /// <summary>
        /// Servers role: comments whose ClientElement column is matched against _multiReviewId.
        /// This is the inverse of MultiReviewCommentRevision.MultiReview, which resolves back to a
        /// review through _clientElement.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IElementRevision), "Servers")]
        public virtual ReadOnlyCollection<MultiReviewCommentRevision> MultiReviewComments
        {
            get
            {
                var multiReviewComments = RevisionQueryService.GetOwnerMappingRelationshipRevisions<MultiReviewCommentRevision>(
                        _session, 
                        "MultiReviewCommentRevision", 
                        "MultiReviewCommentId", 
                        "MultiReviewCommentRevisionPointId", 
                        "ClientElement", 
                        _multiReviewId, 
                        ContextRevisionPointId);
                
                var filteredMultiReviewComments = new List<MultiReviewCommentRevision>();
                
                // The same Delete filter and context stamping as the owned collections, so the two
                // comment lists are built identically apart from the column matched.
                foreach (var multiReviewComment in multiReviewComments.Where(q => q.RevisionKind != EntityRevisionKind.Delete))
                {
                    multiReviewComment.ContextRevisionPointId = ContextRevisionPointId;
                    filteredMultiReviewComments.Add(multiReviewComment);
                }

                return new ReadOnlyCollection<MultiReviewCommentRevision>(filteredMultiReviewComments);
            }
        }
        
        /// <summary>
        /// Explicit-point form of MultiReviewComments. Comments are stamped with the caller's
        /// point, not with this instance's context.
        /// </summary>
        public virtual ReadOnlyCollection<MultiReviewCommentRevision> GetMultiReviewComments(long contextRevisionPointId)
        {
            var multiReviewComments = RevisionQueryService.GetOwnerMappingRelationshipRevisions<MultiReviewCommentRevision>(
                        _session, 
                        "MultiReviewCommentRevision", 
                        "MultiReviewCommentId", 
                        "MultiReviewCommentRevisionPointId", 
                        "ClientElement", 
                        _multiReviewId, 
                        contextRevisionPointId);
            
            var filteredMultiReviewComments = new List<MultiReviewCommentRevision>();
            
            foreach (var multiReviewComment in multiReviewComments.Where(q => q.RevisionKind != EntityRevisionKind.Delete))
            {
                multiReviewComment.ContextRevisionPointId = contextRevisionPointId;
                filteredMultiReviewComments.Add(multiReviewComment);
            }

            return new ReadOnlyCollection<MultiReviewCommentRevision>(filteredMultiReviewComments);
        }
        #endregion

        #region MultiReviewAttachments

        /// <summary>
        /// Servers role for attachments: relationships whose ClientElement column is matched
        /// against _multiReviewId. This is the inverse of
        /// MultiReviewAttachmentRshipRevision.MultiReview.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IElementRevision), "Servers")]
        public virtual ReadOnlyCollection<MultiReviewAttachmentRshipRevision> MultiReviewAttachments
        {
            get
            {
                var multiReviewAttachments = RevisionQueryService.GetOwnerMappingRelationshipRevisions<MultiReviewAttachmentRshipRevision>(
                        _session, 
                        "MultiReviewAttachmentRshipRevision", 
                        "MultiReviewAttachmentRshipId", 
                        "MultiReviewAttachmentRshipRevisionPointId", 
                        "ClientElement", 
                        _multiReviewId, 
                        ContextRevisionPointId);
                
                var filteredMultiReviewAttachments = new List<MultiReviewAttachmentRshipRevision>();
                
                // Drops deleted attachment relationships before stamping. For example, a
                // relationship whose revision at this point is a Delete is absent even if its
                // FileProduct still exists.
                foreach (var multiReviewAttachment in multiReviewAttachments.Where(q => q.RevisionKind != EntityRevisionKind.Delete))
                {
                    multiReviewAttachment.ContextRevisionPointId = ContextRevisionPointId;
                    filteredMultiReviewAttachments.Add(multiReviewAttachment);
                }

                return new ReadOnlyCollection<MultiReviewAttachmentRshipRevision>(filteredMultiReviewAttachments);
            }
        }
        
        /// <summary>
        /// Explicit-point form of MultiReviewAttachments. This instance's ContextRevisionPointId is
        /// left unchanged.
        /// </summary>
        public virtual ReadOnlyCollection<MultiReviewAttachmentRshipRevision> GetMultiReviewAttachments(long contextRevisionPointId)
        {
            var multiReviewAttachments = RevisionQueryService.GetOwnerMappingRelationshipRevisions<MultiReviewAttachmentRshipRevision>(
                        _session, 
                        "MultiReviewAttachmentRshipRevision", 
                        "MultiReviewAttachmentRshipId", 
                        "MultiReviewAttachmentRshipRevisionPointId", 
                        "ClientElement", 
                        _multiReviewId, 
                        contextRevisionPointId);
            
            var filteredMultiReviewAttachments = new List<MultiReviewAttachmentRshipRevision>();
            
            foreach (var multiReviewAttachment in multiReviewAttachments.Where(q => q.RevisionKind != EntityRevisionKind.Delete))
            {
                multiReviewAttachment.ContextRevisionPointId = contextRevisionPointId;
                filteredMultiReviewAttachments.Add(multiReviewAttachment);
            }

            return new ReadOnlyCollection<MultiReviewAttachmentRshipRevision>(filteredMultiReviewAttachments);
        }
        #endregion

        #endregion
    }
}
