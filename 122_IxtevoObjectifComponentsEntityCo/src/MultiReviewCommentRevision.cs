/*
 * Presents one stored revision of a comment on a multi-review as a read-only object. It holds two
 * long identifiers, a necessity flag, the comment text and the cumulative review comments, plus
 * members that navigate to related revisions. Child ReviewCommentRshipRevision rows come from
 * RevisionQueryService.GetOwnerPersistenRelationshipRevisions. The owning MultiReviewRevision, the
 * client MultiReviewRevision and the reviewing ProjectUserRevision come from
 * GetInverseMappingRelationshipRevision. All lookups share _session; property forms resolve at the
 * instance's ContextRevisionPointId, while Get forms accept a revision point or a revision cache.
 * MultiReviewRevision sets ContextRevisionPointId on each comment it returns, so the properties
 * here then resolve at that same point.
 */
using System.Collections.ObjectModel;
using NHibernate;
using NHibernate.Criterion;
using log4net;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;

//----------------------------------------------------------------------------------------------
// MultiReviewCommentRevision
// :ApplicationClass(RevisionClass).
//----------------------------------------------------------------------------------------------
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    using EntityEnums = Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.RiaFramework.RiaEntityAttributes;

    /// <summary>
    /// Revision counterpart of MultiReviewComment. Every data member is getter-only, so nothing
    /// here can change a stored revision.
    /// </summary>
    [RevisionedEntityType(typeof(MultiReviewComment))]
    public class MultiReviewCommentRevision : IDependsRelationshipRevision
    {
        #region Properties

        #region Revision long MultiReviewCommentRevisionPointId

        /// <summary>
        /// Neither identifier is assigned anywhere in this class. _multiReviewCommentId is the key
        /// that every ReviewComments lookup passes to find the relationship rows this comment owns.
        /// </summary>
        private long _multiReviewCommentRevisionPointId;
        public virtual long MultiReviewCommentRevisionPointId
        {
            get { return _multiReviewCommentRevisionPointId; }
        }
        #endregion

        #region Revision long MultiReviewCommentId

        private long _multiReviewCommentId;
        public virtual long MultiReviewCommentId
        {
            get { return _multiReviewCommentId; }
        }
        #endregion

        #region IsNecessary

        private bool _isNecessary;
        public virtual bool IsNecessary
        {
            get { return _isNecessary; }
        }
        #endregion

        #region Comment

        private string _comment;
        /**
         * <summary>
         * The comment for the review.
         * </summary>
         */
        [LargeTextFormatAttribute("Undefined")]
        public virtual string Comment
        {
            get { return _comment; }
        }
        #endregion

        #region CumulativeReviewComments

        private string _cumulativeReviewComments;
        /**
         * <summary>
         * The cumulative review comments of the comment.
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
        #region ReviewComments

        public virtual ReadOnlyCollection<ReviewCommentRshipRevision> ReviewComments
        {
            get
            {
                // Queries ReviewCommentRshipRevision rows, passing the IElementRevision type name,
                // the MultiReviewComment name, this comment's id and the context point. Unlike the
                // collections on MultiReviewRevision, this class returns the service's result as
                // it comes, without Delete filtering or stamping the context point onto the items.
                return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ReviewCommentRshipRevision>(
                                        _session, 
                                        "IElementRevision", 
                                        "ReviewCommentRshipRevision", 
                                        "ReviewCommentRshipId", 
                                        "MultiReviewComment", 
                                        "ReviewCommentRshipRevisionPointId", 
                                        _multiReviewCommentId,
                                        ContextRevisionPointId);
            }
        }
        
        /// <summary>
        /// Same query at a point the caller chooses. This instance's ContextRevisionPointId is not
        /// modified.
        /// </summary>
        public virtual ReadOnlyCollection<ReviewCommentRshipRevision> GetReviewComments(long contextRevisionPointId)
        {
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ReviewCommentRshipRevision>(
                                    _session, 
                                    "IElementRevision", 
                                    "ReviewCommentRshipRevision", 
                                    "ReviewCommentRshipId", 
                                    "MultiReviewComment", 
                                    "ReviewCommentRshipRevisionPointId", 
                                    _multiReviewCommentId,
                                    contextRevisionPointId);
        }
        
        /// <summary>
        /// Cache overload. It keeps the instance's ContextRevisionPointId and passes
        /// entityRevisionCache to the service as a final argument, so the service can consult that
        /// cache during the lookup.
        /// </summary>
        public virtual ReadOnlyCollection<ReviewCommentRshipRevision> GetReviewComments(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ReviewCommentRshipRevision>(
                                    _session, 
                                    "IElementRevision", 
                                    "ReviewCommentRshipRevision", 
                                    "ReviewCommentRshipId", 
                                    "MultiReviewComment", 
                                    "ReviewCommentRshipRevisionPointId", 
                                    _multiReviewCommentId,
                                    ContextRevisionPointId,
                                    entityRevisionCache);
        }
        #endregion

        /******************/
        /* Parent relations */
        /******************/

        #endregion
        #region ParentMultiReview

        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IElementRevision), "Owner")]
        public virtual MultiReviewRevision ParentMultiReview
        {
            get
            {
                // Resolves the owning review through _owner with the MultiReviewRevision type and
                // column names. The Subsets attribute registers this as the Owner member of
                // IElementRevision.
                return RevisionQueryService.GetInverseMappingRelationshipRevision<MultiReviewRevision>(_session, "MultiReviewRevision", 
                                                   "MultiReviewId", 
                                                   "MultiReviewRevisionPointId",
                                                   _owner,
                                                   ContextRevisionPointId);
            }
        }
        
        public virtual MultiReviewRevision GetParentMultiReview(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseMappingRelationshipRevision<MultiReviewRevision>(_session, "MultiReviewRevision", 
                                                   "MultiReviewId", 
                                                   "MultiReviewRevisionPointId",
                                                   _owner,
                                                   contextRevisionPointId);
        }

        #endregion

        #region MultiReview

        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IDependsRelationshipRevision), "ClientElement")]
        public virtual MultiReviewRevision MultiReview
        {
            get
            {
                // Resolves through _clientElement instead of _owner. If both fields hold the same
                // key, MultiReview and ParentMultiReview return the same review row; if they
                // differ, they return different rows. MultiReviewRevision.MultiReviewComments
                // selects comments by this ClientElement column.
                return RevisionQueryService.GetInverseMappingRelationshipRevision<MultiReviewRevision>(_session, "MultiReviewRevision", 
                                                   "MultiReviewId", 
                                                   "MultiReviewRevisionPointId",
                                                   _clientElement,
                                                   ContextRevisionPointId);
            }
        }
        
        /// <summary>
        /// Explicit-point form of MultiReview, with the same key and column names as the property.
        /// </summary>
        public virtual MultiReviewRevision GetMultiReview(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseMappingRelationshipRevision<MultiReviewRevision>(_session, "MultiReviewRevision", 
                                                   "MultiReviewId", 
                                                   "MultiReviewRevisionPointId",
                                                   _clientElement,
                                                   contextRevisionPointId);
        }

        #endregion


        /******************/
        /* Client Channel */
        /******************/

        #region Client Relationships
        #region Reviewer

        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IDependsRelationshipRevision), "ServerElement")]
        public virtual ProjectUserRevision Reviewer
        {
            get
            {
                // Resolves the reviewing ProjectUserRevision through _serverElement. The Subsets
                // attribute registers it as the ServerElement member of
                // IDependsRelationshipRevision, although the region heading calls it a client
                // relationship.
                return RevisionQueryService.GetInverseMappingRelationshipRevision<ProjectUserRevision>(_session, "ProjectUserRevision", 
                                                   "ProjectUserId", 
                                                   "ProjectUserRevisionPointId",
                                                   _serverElement,
                                                   ContextRevisionPointId);
            }
        }
        
        /// <summary>
        /// Same reviewer lookup at a revision point the caller chooses.
        /// </summary>
        public virtual ProjectUserRevision GetReviewer(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseMappingRelationshipRevision<ProjectUserRevision>(_session, "ProjectUserRevision", 
                                                   "ProjectUserId", 
                                                   "ProjectUserRevisionPointId",
                                                   _serverElement,
                                                   contextRevisionPointId);
        }

        #endregion

        #endregion
    }
}
