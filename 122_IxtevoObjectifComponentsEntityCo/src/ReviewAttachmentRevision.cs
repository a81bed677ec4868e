/*
 * Holds one stored revision of a review attachment: two stored ids exposed through read-only
 * getters, plus links to other revisions that are looked up on demand. Each link is a pair of
 * members. Both pass the session, the target revision type name, its id and revision-point column
 * names, one stored link id, and a revision point to RevisionQueryService. The property uses this
 * object's ContextRevisionPointId. The Get… method takes the revision point as an argument, so a
 * caller can read the same link at another point without changing this object. Nothing is kept
 * between calls, so every access calls the service again.
 */
using System;
using System.Collections.Generic; //IList<T>
using System.Collections.ObjectModel; //ReadOnlyCollection
using System.Linq; //Where<TSource>(IEnumerable<TSource>, Func<TSource, bool>)

using log4net; //LogManager
using NHibernate; //ISession
using Ixtevo.RiaFramework.RiaEntityAttributes; //RevisionedEntityTypeAttribute, SubsetsAttribute

using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services; //RevisionQueryService
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts; //IEntityRevisionCache

// ReSharper disable DoNotCallOverridableMethodsInConstructor
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    [RevisionedEntityType(typeof(Entities.ReviewAttachment))]
    public class ReviewAttachmentRevision : IDependsRelationshipRevision
    {
        /// <summary>
        /// No member shown here assigns these two fields; they are exposed only through getters.
        /// </summary>
        private long _reviewAttachmentRevisionPointId;
        private long _reviewAttachmentId;

public virtual long ReviewAttachmentRevisionPointId
        {
            get{ return _reviewAttachmentRevisionPointId; }
        }
        public virtual long ReviewAttachmentId
        {
            get{ return _reviewAttachmentId; }
        }

        /// <summary>
        /// ParentReview and Review both resolve to a ReviewRevision with the same names and
        /// columns. They differ only in the link id passed: _owner here and _clientElement for
        /// Review. The two can therefore give different reviews.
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
        /// <summary>
        /// Runs the same lookup as ParentReview but at the given revision point, and leaves
        /// ContextRevisionPointId untouched.
        /// </summary>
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
        public virtual ReviewRevision GetReview(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseMappingRelationshipRevision<ReviewRevision>(
                                                _session, "ReviewRevision", "ReviewId", "ReviewRevisionPointId", _clientElement, contextRevisionPointId);
        }
        /// <summary>
        /// Resolves through _serverElement rather than _owner or _clientElement, against the
        /// FileProductRevision names and columns.
        /// </summary>
        [Subsets(typeof(IDependsRelationshipRevision), "ServerElement")]
        public virtual FileProductRevision FileProduct
        {
            get
            {
                return RevisionQueryService.GetInverseMappingRelationshipRevision<FileProductRevision>(
                                                _session, "FileProductRevision", "FileProductId", "FileProductRevisionPointId", _serverElement, ContextRevisionPointId);
            }
        }
        /// <summary>
        /// Explicit-point form of FileProduct: the same arguments, with contextRevisionPointId in
        /// place of ContextRevisionPointId.
        /// </summary>
        public virtual FileProductRevision GetFileProduct(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseMappingRelationshipRevision<FileProductRevision>(
                                                _session, "FileProductRevision", "FileProductId", "FileProductRevisionPointId", _serverElement, contextRevisionPointId);
        }
    }
}
