/*
 * Holds one stored revision of a comment link. It keeps two ids, two text values, a flag and an
 * optional link id, all exposed through read-only getters. ParentReview, Review and Reviewer
 * resolve the _owner, _clientElement and _serverElement link ids through
 * GetInverseMappingRelationshipRevision. MultiReviewComment instead resolves its own nullable
 * field through GetInverseRelationshipRevision. Each link has a property that uses
 * ContextRevisionPointId and a Get… method that takes an explicit revision point. The
 * multi-comment link also has a third form that passes an IEntityRevisionCache, and a method that
 * returns the raw stored id without any query.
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

// ReSharper disable DoNotCallOverridableMethodsInConstructor
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    [RevisionedEntityType(typeof(Entities.ReviewCommentRship))]
    public class ReviewCommentRshipRevision : IDependsRelationshipRevision
    {
        private long _reviewCommentRshipRevisionPointId;
        private long _reviewCommentRshipId;
        private string _cumulativeReviewComments;
        private bool _isNecessary;
        private string _comment;
        /// <summary>
        /// Nullable and protected, unlike the private long fields above, so the link can be absent.
        /// The value is passed to the service as it is, including null.
        /// </summary>
        protected long? _multiReviewComment;

public virtual long ReviewCommentRshipRevisionPointId
        {
            get{ return _reviewCommentRshipRevisionPointId; }
        }
        public virtual long ReviewCommentRshipId
        {
            get{ return _reviewCommentRshipId; }
        }
        /// <summary>
        /// Both text properties carry the "Undefined" large-text format, whereas
        /// ReviewRevision.Content is marked "RTF".
        /// </summary>
        [LargeTextFormat("Undefined")]
        public virtual string CumulativeReviewComments
        {
            get{ return _cumulativeReviewComments; }
        }
        public virtual bool IsNecessary
        {
            get{ return _isNecessary; }
        }
        [LargeTextFormat("Undefined")]
        public virtual string Comment
        {
            get{ return _comment; }
        }
        
        /// <summary>
        /// ParentReview and Review use identical names and columns. Only the link id differs
        /// (_owner versus _clientElement), so they may resolve to different reviews.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual ReviewRevision ParentReview
        {
            get
            {
                return RevisionQueryService.GetInverseMappingRelationshipRevision<ReviewRevision>(
                                                _session, "ReviewRevision", "ReviewId", "ReviewRevisionPointId", _owner, ContextRevisionPointId);
            }
        }
        public virtual ReviewRevision GetParentReview(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseMappingRelationshipRevision<ReviewRevision>(
                                                _session, "ReviewRevision", "ReviewId", "ReviewRevisionPointId", _owner, contextRevisionPointId);
        }
        [Subsets(typeof(IDependsRelationshipRevision), "ClientElement")]
        public virtual ReviewRevision Review
        {
            get
            {
                return RevisionQueryService.GetInverseMappingRelationshipRevision<ReviewRevision>(
                                                _session, "ReviewRevision", "ReviewId", "ReviewRevisionPointId", _clientElement, ContextRevisionPointId);
            }
        }
        /// <summary>
        /// Uses GetInverseRelationshipRevision rather than the Mapping variant. It passes an extra
        /// leading "IElementRevision" name, and _multiReviewComment instead of one of the owner,
        /// client or server link ids.
        /// </summary>
        public virtual MultiReviewCommentRevision MultiReviewComment
        {
            get
            {
                return RevisionQueryService.GetInverseRelationshipRevision<MultiReviewCommentRevision>(
                                                _session, "IElementRevision", "MultiReviewCommentRevision", "MultiReviewCommentId", "MultiReviewCommentRevisionPointId", _multiReviewComment, ContextRevisionPointId);
            }
        }
        /// <summary>
        /// The same lookup as Review, at the revision point given by the caller.
        /// </summary>
        public virtual ReviewRevision GetReview(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseMappingRelationshipRevision<ReviewRevision>(
                                                _session, "ReviewRevision", "ReviewId", "ReviewRevisionPointId", _clientElement, contextRevisionPointId);
        }
        /// <summary>
        /// Resolves the _serverElement link against the ProjectUserRevision names and columns.
        /// </summary>
        [Subsets(typeof(IDependsRelationshipRevision), "ServerElement")]
        public virtual ProjectUserRevision Reviewer
        {
            get
            {
                return RevisionQueryService.GetInverseMappingRelationshipRevision<ProjectUserRevision>(
                                                _session, "ProjectUserRevision", "ProjectUserId", "ProjectUserRevisionPointId", _serverElement, ContextRevisionPointId);
            }
        }
        /// <summary>
        /// Explicit-point form of MultiReviewComment. ContextRevisionPointId is not read or
        /// changed.
        /// </summary>
        public virtual MultiReviewCommentRevision GetMultiReviewComment(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<MultiReviewCommentRevision>(
                                                _session, "IElementRevision", "MultiReviewCommentRevision", "MultiReviewCommentId", "MultiReviewCommentRevisionPointId", _multiReviewComment, contextRevisionPointId);
        }
        public virtual ProjectUserRevision GetReviewer(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseMappingRelationshipRevision<ProjectUserRevision>(
                                                _session, "ProjectUserRevision", "ProjectUserId", "ProjectUserRevisionPointId", _serverElement, contextRevisionPointId);
        }

        /// <summary>
        /// Keeps this object's ContextRevisionPointId but passes entityRevisionCache as an added
        /// argument. This is the only lookup in this class that hands a cache to the service.
        /// </summary>
        public virtual MultiReviewCommentRevision GetMultiReviewComment(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<MultiReviewCommentRevision>(
                                                _session, "IElementRevision", "MultiReviewCommentRevision", "MultiReviewCommentId", "MultiReviewCommentRevisionPointId", _multiReviewComment, ContextRevisionPointId, entityRevisionCache);
        }
        /// <summary>
        /// Returns the stored link id directly, without touching _session. It returns null whenever
        /// no link id is stored.
        /// </summary>
        public virtual long? GetMultiReviewCommentId()
        {
            return _multiReviewComment;
        }
    }
}
