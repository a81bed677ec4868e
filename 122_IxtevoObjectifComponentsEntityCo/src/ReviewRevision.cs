/*
 * Holds one stored revision of a review, with its scalar values plus navigation to related
 * revisions. Each collection member queries GetOwnerMappingRelationshipRevisions by this review's
 * id, on either the "Owner" or the "ClientElement" column. It drops results whose RevisionKind is
 * Delete and sets each remaining result's ContextRevisionPointId to the point used for the query.
 * It then wraps a new list in a ReadOnlyCollection. Single links resolve _owner or
 * _elementToReview through the service. Each navigation has a property that uses
 * ContextRevisionPointId and a Get… method that takes an explicit revision point; the
 * element-to-review link also has a cache-taking form and a raw-id accessor.
 */
using System;
using System.Collections.Generic; //IList<T>
using System.Collections.ObjectModel; //ReadOnlyCollection
using System.Linq; //Where<TSource>(IEnumerable<TSource>, Func<TSource, bool>)

using log4net; //LogManager
using NHibernate; //ISession
using Ixtevo.RiaFramework.RiaEntityAttributes; //LargeTextFormatAttribute, RevisionedEntityTypeAttribute, SubsetsAttribute

using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services; //RevisionQueryService
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts; //IEntityRevisionCache
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

// ReSharper disable DoNotCallOverridableMethodsInConstructor
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    [RevisionedEntityType(typeof(Entities.Review))]
    public class ReviewRevision : IElementRevision
    {        
        /// <summary>
        /// No member shown here assigns these fields; every value is read through a getter only.
        /// </summary>
        private long _reviewRevisionPointId;
        private long _reviewId;
        private string _content;
        private DateTime? _dueDate;
        private ReviewKind _reviewKind;
        private bool _isNecessary;
        private string _cumulativeReviewComments;
        /// <summary>
        /// Nullable and protected, so the reviewed element link can be absent. GetElementToReviewId
        /// exposes it without a query.
        /// </summary>
        protected long? _elementToReview;

        public virtual long ReviewRevisionPointId
        {
            get{ return _reviewRevisionPointId; }
        }
        public virtual long ReviewId
        {
            get{ return _reviewId; }
        }
        /// <summary>
        /// Content is marked "RTF" as its large-text format, while CumulativeReviewComments below
        /// is marked "Undefined".
        /// </summary>
        [LargeTextFormat("RTF")]
        public virtual string Content
        {
            get{ return _content; }
        }
        public virtual DateTime? DueDate
        {
            get{ return _dueDate; }
        }
        public virtual ReviewKind ReviewKind
        {
            get{ return _reviewKind; }
        }
        public virtual bool IsNecessary
        {
            get{ return _isNecessary; }
        }
        [LargeTextFormat("Undefined")]
        public virtual string CumulativeReviewComments
        {
            get{ return _cumulativeReviewComments; }
        }
        
        /// <summary>
        /// ChildReviewAttachments and ReviewAttachments query the same revision type. This one
        /// matches this review on the "Owner" column, and ReviewAttachments matches it on
        /// "ClientElement", so the two lists can differ.
        /// </summary>
        [Subsets(typeof(IElementRevision), "OwnedElements")]
        public virtual ReadOnlyCollection<ReviewAttachmentRevision> ChildReviewAttachments
        {
            get
            {
                // Filters by _reviewId, the entity id that stays the same across revisions, not by
                // _reviewRevisionPointId, and evaluates at this object's ContextRevisionPointId.
                var ownerChildReviewAttachments = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ReviewAttachmentRevision>(
                                                                               _session, "ReviewAttachmentRevision", "ReviewAttachmentId", "ReviewAttachmentRevisionPointId", "Owner", _reviewId, ContextRevisionPointId);
                IList<ReviewAttachmentRevision> childReviewAttachments = new List<ReviewAttachmentRevision>();
                // Skips revisions whose kind is Delete. For example, if the query returns three
                // attachment revisions and one is a Delete, the result holds two. If nothing
                // matches, an empty read-only collection comes back.
                foreach (var childReviewAttachment in ownerChildReviewAttachments.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
                {
                    // Sets each child's revision point to this object's point, so the child's own
                    // navigation (such as ParentReview) resolves at the same point. The returned
                    // objects are changed in place.
                    childReviewAttachment.ContextRevisionPointId = ContextRevisionPointId;
                    childReviewAttachments.Add(childReviewAttachment);
                }
                // A new list is built on every access and wrapped read-only, so callers cannot add
                // or remove entries. Order follows what the service returned.
                return new ReadOnlyCollection<ReviewAttachmentRevision>(childReviewAttachments);
            }
        }
        public virtual ReadOnlyCollection<ReviewAttachmentRevision> GetChildReviewAttachments(long contextRevisionPointId)
        {
            var ownerChildReviewAttachments = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ReviewAttachmentRevision>(
                                                                           _session, "ReviewAttachmentRevision", "ReviewAttachmentId", "ReviewAttachmentRevisionPointId", "Owner", _reviewId, contextRevisionPointId);
            IList<ReviewAttachmentRevision> childReviewAttachments = new List<ReviewAttachmentRevision>();
            foreach (var childReviewAttachment in ownerChildReviewAttachments.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
            {
                // Sets each child to the point passed in, not to this object's
                // ContextRevisionPointId. The children follow the requested point while this
                // review keeps its own.
                childReviewAttachment.ContextRevisionPointId = contextRevisionPointId;
                childReviewAttachments.Add(childReviewAttachment);
            }
            return new ReadOnlyCollection<ReviewAttachmentRevision>(childReviewAttachments);
        }
        /// <summary>
        /// The same owner-column pattern as ChildReviewAttachments, applied to comment-link
        /// revisions.
        /// </summary>
        [Subsets(typeof(IElementRevision), "OwnedElements")]
        public virtual ReadOnlyCollection<ReviewCommentRshipRevision> ChildReviewComments
        {
            get
            {
                var ownerChildReviewComments = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ReviewCommentRshipRevision>(
                                                                               _session, "ReviewCommentRshipRevision", "ReviewCommentRshipId", "ReviewCommentRshipRevisionPointId", "Owner", _reviewId, ContextRevisionPointId);
                IList<ReviewCommentRshipRevision> childReviewComments = new List<ReviewCommentRshipRevision>();
                foreach (var childReviewComment in ownerChildReviewComments.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
                {
                    childReviewComment.ContextRevisionPointId = ContextRevisionPointId;
                    childReviewComments.Add(childReviewComment);
                }
                return new ReadOnlyCollection<ReviewCommentRshipRevision>(childReviewComments);
            }
        }
        public virtual ReadOnlyCollection<ReviewCommentRshipRevision> GetChildReviewComments(long contextRevisionPointId)
        {
            var ownerChildReviewComments = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ReviewCommentRshipRevision>(
                                                                           _session, "ReviewCommentRshipRevision", "ReviewCommentRshipId", "ReviewCommentRshipRevisionPointId", "Owner", _reviewId, contextRevisionPointId);
            IList<ReviewCommentRshipRevision> childReviewComments = new List<ReviewCommentRshipRevision>();
            // Delete revisions are dropped here as well, and only the kept entries get their
            // revision point set.
            foreach (var childReviewComment in ownerChildReviewComments.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
            {
                childReviewComment.ContextRevisionPointId = contextRevisionPointId;
                childReviewComments.Add(childReviewComment);
            }
            return new ReadOnlyCollection<ReviewCommentRshipRevision>(childReviewComments);
        }
        /// <summary>
        /// ParentElementToReview and ParentMultiReview both pass _owner. They differ only in the
        /// target type and column names given to the service.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual IElementRevision ParentElementToReview
        {
            get
            {
                return RevisionQueryService.GetInverseMappingRelationshipRevision<IElementRevision>(
                                                _session, "IElementRevision", "IElementId", "IElementRevisionPointId", _owner, ContextRevisionPointId);
            }
        }
        /// <summary>
        /// Explicit-point form of ParentElementToReview; ContextRevisionPointId is not changed.
        /// </summary>
        public virtual IElementRevision GetParentElementToReview(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseMappingRelationshipRevision<IElementRevision>(
                                                _session, "IElementRevision", "IElementId", "IElementRevisionPointId", _owner, contextRevisionPointId);
        }
        
        /// <summary>
        /// Matches this review on the "ClientElement" column, giving the attachment links in which
        /// this review is the client side, unlike ChildReviewAttachments.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Servers")]
        public virtual ReadOnlyCollection<ReviewAttachmentRevision> ReviewAttachments
        {
            get
            {
                var clientElementReviewAttachments = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ReviewAttachmentRevision>(
                                                                               _session, "ReviewAttachmentRevision", "ReviewAttachmentId", "ReviewAttachmentRevisionPointId", "ClientElement", _reviewId, ContextRevisionPointId);
                IList<ReviewAttachmentRevision> reviewAttachments = new List<ReviewAttachmentRevision>();
                // Drops Delete revisions, then sets the point on the rest, as in the owner-column
                // collections.
                foreach (var reviewAttachment in clientElementReviewAttachments.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
                {
                    reviewAttachment.ContextRevisionPointId = ContextRevisionPointId;
                    reviewAttachments.Add(reviewAttachment);
                }
                return new ReadOnlyCollection<ReviewAttachmentRevision>(reviewAttachments);
            }
        }
        public virtual ReadOnlyCollection<ReviewAttachmentRevision> GetReviewAttachments(long contextRevisionPointId)
        {
            var clientElementReviewAttachments = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ReviewAttachmentRevision>(
                                                                           _session, "ReviewAttachmentRevision", "ReviewAttachmentId", "ReviewAttachmentRevisionPointId", "ClientElement", _reviewId, contextRevisionPointId);
            IList<ReviewAttachmentRevision> reviewAttachments = new List<ReviewAttachmentRevision>();
            foreach (var reviewAttachment in clientElementReviewAttachments.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
            {
                reviewAttachment.ContextRevisionPointId = contextRevisionPointId;
                reviewAttachments.Add(reviewAttachment);
            }
            return new ReadOnlyCollection<ReviewAttachmentRevision>(reviewAttachments);
        }
        /// <summary>
        /// The client-column counterpart of ChildReviewComments, with the same Delete filtering and
        /// revision-point stamping.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Servers")]
        public virtual ReadOnlyCollection<ReviewCommentRshipRevision> ReviewComments
        {
            get
            {
                var clientElementReviewComments = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ReviewCommentRshipRevision>(
                                                                               _session, "ReviewCommentRshipRevision", "ReviewCommentRshipId", "ReviewCommentRshipRevisionPointId", "ClientElement", _reviewId, ContextRevisionPointId);
                IList<ReviewCommentRshipRevision> reviewComments = new List<ReviewCommentRshipRevision>();
                foreach (var reviewComment in clientElementReviewComments.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
                {
                    reviewComment.ContextRevisionPointId = ContextRevisionPointId;
                    reviewComments.Add(reviewComment);
                }
                return new ReadOnlyCollection<ReviewCommentRshipRevision>(reviewComments);
            }
        }
        public virtual ReadOnlyCollection<ReviewCommentRshipRevision> GetReviewComments(long contextRevisionPointId)
        {
            var clientElementReviewComments = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ReviewCommentRshipRevision>(
                                                                           _session, "ReviewCommentRshipRevision", "ReviewCommentRshipId", "ReviewCommentRshipRevisionPointId", "ClientElement", _reviewId, contextRevisionPointId);
            IList<ReviewCommentRshipRevision> reviewComments = new List<ReviewCommentRshipRevision>();
            // Kept comment links take the caller's revision point, so their Review and Reviewer
            // lookups use that point too.
            foreach (var reviewComment in clientElementReviewComments.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
            {
                reviewComment.ContextRevisionPointId = contextRevisionPointId;
                reviewComments.Add(reviewComment);
            }
            return new ReadOnlyCollection<ReviewCommentRshipRevision>(reviewComments);
        }
/// <summary>
/// Uses GetInverseRelationshipRevision with the nullable _elementToReview. It passes
/// "IElementRevision" as both of the leading type names.
/// </summary>
public virtual IElementRevision ElementToReview
        {
            get
            {
                return RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(
                                                _session, "IElementRevision", "IElementRevision", "IElementId", "IElementRevisionPointId", _elementToReview, ContextRevisionPointId);
            }
        }
        public virtual IElementRevision GetElementToReview(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(
                                                _session, "IElementRevision", "IElementRevision", "IElementId", "IElementRevisionPointId", _elementToReview, contextRevisionPointId);
        }
        /// <summary>
        /// Keeps ContextRevisionPointId and adds entityRevisionCache; otherwise it makes the same
        /// call as ElementToReview.
        /// </summary>
        public virtual IElementRevision GetElementToReview(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(
                                                _session, "IElementRevision", "IElementRevision", "IElementId", "IElementRevisionPointId", _elementToReview, ContextRevisionPointId, entityRevisionCache);
        }
        /// <summary>
        /// Resolves _owner against the MultiReviewRevision names and columns.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual MultiReviewRevision ParentMultiReview
        {
            get
            {
                return RevisionQueryService.GetInverseMappingRelationshipRevision<MultiReviewRevision>(
                                                _session, "MultiReviewRevision", "MultiReviewId", "MultiReviewRevisionPointId", _owner, ContextRevisionPointId);
            }
        }
        public virtual MultiReviewRevision GetParentMultiReview(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseMappingRelationshipRevision<MultiReviewRevision>(
                                                _session, "MultiReviewRevision", "MultiReviewId", "MultiReviewRevisionPointId", _owner, contextRevisionPointId);
        }
        /// <summary>
        /// Returns the stored id with no service call. It returns null when no element to review is
        /// linked.
        /// </summary>
        public virtual long? GetElementToReviewId()
        {
            return _elementToReview;
        }
    }
}
