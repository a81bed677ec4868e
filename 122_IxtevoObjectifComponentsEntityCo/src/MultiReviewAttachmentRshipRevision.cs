/*
 * Presents one stored revision of a review-attachment relationship as a read-only object. It holds
 * two long identifiers and three navigation members that find related MultiReviewRevision and
 * FileProductRevision rows. Every navigation member calls
 * RevisionQueryService.GetInverseMappingRelationshipRevision with the shared _session, the target
 * revision type name, that type's id and revision-point column names, and one stored key (_owner,
 * _clientElement or _serverElement). Each relationship comes in two forms. The property resolves
 * at the instance's ContextRevisionPointId, and the Get method takes the revision point as an
 * argument, so a caller can view the related row at another point without changing that shared
 * context.
 */
using NHibernate;
using NHibernate.Criterion;
using log4net;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;

//----------------------------------------------------------------------------------------------
// MultiReviewAttachmentRshipRevision
// :ApplicationClass(RevisionClass).
//----------------------------------------------------------------------------------------------
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    using EntityEnums = Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.RiaFramework.RiaEntityAttributes;

    /// <summary>
    /// Revision counterpart of MultiReviewAttachmentRship. Every data member is getter-only, so a
    /// revision cannot be altered through this class.
    /// </summary>
    [RevisionedEntityType(typeof(MultiReviewAttachmentRship))]
    public class MultiReviewAttachmentRshipRevision : IDependsRelationshipRevision
    {
        #region Properties

        #region Revision long MultiReviewAttachmentRshipRevisionPointId

        /// <summary>
        /// No member in this class assigns this field or _multiReviewAttachmentRshipId, so their
        /// values come from whatever builds the object.
        /// </summary>
        private long _multiReviewAttachmentRshipRevisionPointId;
        public virtual long MultiReviewAttachmentRshipRevisionPointId
        {
            get { return _multiReviewAttachmentRshipRevisionPointId; }
        }
        #endregion

        #region Revision long MultiReviewAttachmentRshipId

        private long _multiReviewAttachmentRshipId;
        public virtual long MultiReviewAttachmentRshipId
        {
            get { return _multiReviewAttachmentRshipId; }
        }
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
                // Uses the _owner key, not the client key. ParentMultiReview and MultiReview can
                // therefore yield different MultiReviewRevision objects even though both query the
                // same revision type.
                return RevisionQueryService.GetInverseMappingRelationshipRevision<MultiReviewRevision>(_session, "MultiReviewRevision", 
                                                   "MultiReviewId", 
                                                   "MultiReviewRevisionPointId",
                                                   _owner,
                                                   ContextRevisionPointId);
            }
        }
        
        /// <summary>
        /// Same lookup as ParentMultiReview at a point the caller chooses. For example, passing an
        /// earlier point id returns the owner as stored at that point, and ContextRevisionPointId
        /// is left unchanged.
        /// </summary>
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
                // Keyed by _clientElement, which the Subsets attribute registers as the
                // ClientElement member of IDependsRelationshipRevision.
                // MultiReviewRevision.MultiReviewAttachments selects by the same ClientElement
                // column, so the two members point at each other.
                return RevisionQueryService.GetInverseMappingRelationshipRevision<MultiReviewRevision>(_session, "MultiReviewRevision", 
                                                   "MultiReviewId", 
                                                   "MultiReviewRevisionPointId",
                                                   _clientElement,
                                                   ContextRevisionPointId);
            }
        }
        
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
        /* Server Channel */
        /******************/

        #region Server Relationships
        #region FileProduct

        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IDependsRelationshipRevision), "ServerElement")]
        public virtual FileProductRevision FileProduct
        {
            get
            {
                // Server side of the relationship. It finds the FileProductRevision keyed by
                // _serverElement and passes FileProductId and FileProductRevisionPointId as the
                // column names for the lookup.
                return RevisionQueryService.GetInverseMappingRelationshipRevision<FileProductRevision>(_session, "FileProductRevision", 
                                                   "FileProductId", 
                                                   "FileProductRevisionPointId",
                                                   _serverElement,
                                                   ContextRevisionPointId);
            }
        }
        
        /// <summary>
        /// Explicit-point form of FileProduct. Its arguments match the property's except for the
        /// revision point.
        /// </summary>
        public virtual FileProductRevision GetFileProduct(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseMappingRelationshipRevision<FileProductRevision>(_session, "FileProductRevision", 
                                                   "FileProductId", 
                                                   "FileProductRevisionPointId",
                                                   _serverElement,
                                                   contextRevisionPointId);
        }

        #endregion

        #endregion

        #endregion
    }
}
