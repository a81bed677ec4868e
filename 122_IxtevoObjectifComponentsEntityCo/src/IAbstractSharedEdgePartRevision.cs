/*
 * Holds one revision of a shared edge part as a read-only snapshot. Its ids and waypoint text sit
 * in private fields that have only getters. Its related parts are fetched on demand through
 * RevisionQueryService, using the session, the _owner key and the ContextRevisionPointId inherited
 * from IDiagramElementRevision. Each relationship appears twice: as a property that resolves at
 * this object's own ContextRevisionPointId, and as a Get method that takes the revision point as
 * an argument. The collection members skip revisions whose kind is Delete and stamp the chosen
 * revision point onto every revision they return, so navigating from those results stays at the
 * same point.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;


namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The attribute links this revision class to the IAbstractSharedEdgePart entity type.
    /// </summary>
    [RevisionedEntityTypeAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractSharedEdgePart))]
    public class IAbstractSharedEdgePartRevision : IDiagramElementRevision
    {
        /// <summary>
        /// Revision point id of this row, exposed through IAbstractSharedEdgePartRevisionPointId;
        /// it is a separate member from the inherited ContextRevisionPointId, which is the point
        /// every relationship query below uses.
        /// </summary>
        private long _iAbstractSharedEdgePartRevisionPointId;
    
        /// <summary>
        /// Key of this part. Both child collections pass it as the owner value, while the
        /// PreviousSharedPart and MultiEdge lookups use the inherited _owner instead.
        /// </summary>
        private long _iAbstractSharedEdgePartId;
    
        /// <summary>
        /// Waypoints held as a single string; WaypointsAsString hands it back unparsed, and nothing
        /// in this class splits or checks it.
        /// </summary>
        private string _waypointsAsString;
        protected System.Nullable<long> _previousSharedPart;
        protected System.Nullable<long> _multiEdge;
        /// <summary>
        /// Leaves every field declared here at its default: 0 for the two ids and null for the
        /// waypoint string and the nullable keys.
        /// </summary>
        public IAbstractSharedEdgePartRevision()
        {
        }
    
        /// <summary>
        /// Gets the iAbstractSharedEdgePartRevisionPointId property.
        /// </summary>
    
        public virtual long IAbstractSharedEdgePartRevisionPointId
        {
            get
            {
				return _iAbstractSharedEdgePartRevisionPointId;
            }
        }

        /// <summary>
        /// Gets the iAbstractSharedEdgePartId property.
        /// </summary>
    
        public virtual long IAbstractSharedEdgePartId
        {
            get
            {
				return _iAbstractSharedEdgePartId;
            }
        }

        /// <summary>
        /// Gets the waypointsAsString property.
        /// </summary>
    
        public virtual string WaypointsAsString
        {
            get
            {
				return _waypointsAsString;
            }
        }

        /// <summary>
        /// Gets the collection of all the revisions of relationships with type IAbstractSharedEdgePart and this element belonging to this relationship was on the server sise.
        /// </summary>        
		[SubsetsAttribute(typeof(IElementRevision), "OwnedElements")]
        public virtual ReadOnlyCollection<IAbstractSharedEdgePartRevision> FollowingSharedParts
        {
            get
            {
				// Queries IAbstractSharedEdgePartRevision rows, naming its id and revision-point
				// columns, with the relationship name "Owner", this part's id as the owner value,
				// and this object's ContextRevisionPointId.
				IList<IAbstractSharedEdgePartRevision> revisions =
                    RevisionQueryService.GetOwnerMappingRelationshipRevisions<IAbstractSharedEdgePartRevision>(_session, "IAbstractSharedEdgePartRevision",
                        "IAbstractSharedEdgePartId", "IAbstractSharedEdgePartRevisionPointId", "Owner", this._iAbstractSharedEdgePartId, this.ContextRevisionPointId);
    
                // The result goes into a new list, so the list returned by the service is never
                // added to or reordered here.
                IList<IAbstractSharedEdgePartRevision> filteredRevisions = new List<IAbstractSharedEdgePartRevision>();

                // Revisions whose kind is Delete are left out. For example, if the service returns
                // three revisions and one is a Delete, the collection holds two.
                foreach (IAbstractSharedEdgePartRevision revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
                {
					// Overwrites each kept revision's context point with this one's, so reading
					// that revision's own relationship properties queries at the same point.
					revision.ContextRevisionPointId=this.ContextRevisionPointId;

                    filteredRevisions.Add(revision);
                }
    
                return new ReadOnlyCollection<IAbstractSharedEdgePartRevision>(filteredRevisions);
			}    
        }

        /// <summary>
        /// Gets the collection of all the revisions of relationships with type IAbstractUniqueEdgePart and this element belonging to this relationship was on the server sise.
        /// </summary>        
		[SubsetsAttribute(typeof(IElementRevision), "OwnedElements")]
        public virtual ReadOnlyCollection<IAbstractUniqueEdgePartRevision> UniqueParts
        {
            get
            {
				// Same pattern as FollowingSharedParts, but with the IAbstractUniqueEdgePart type
				// and column names. The owner value is still this shared part's id.
				IList<IAbstractUniqueEdgePartRevision> revisions =
                    RevisionQueryService.GetOwnerMappingRelationshipRevisions<IAbstractUniqueEdgePartRevision>(_session, "IAbstractUniqueEdgePartRevision",
                        "IAbstractUniqueEdgePartId", "IAbstractUniqueEdgePartRevisionPointId", "Owner", this._iAbstractSharedEdgePartId, this.ContextRevisionPointId);
    
                IList<IAbstractUniqueEdgePartRevision> filteredRevisions = new List<IAbstractUniqueEdgePartRevision>();

                foreach (IAbstractUniqueEdgePartRevision revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
                {
					revision.ContextRevisionPointId=this.ContextRevisionPointId;

                    filteredRevisions.Add(revision);
                }
    
                return new ReadOnlyCollection<IAbstractUniqueEdgePartRevision>(filteredRevisions);
            }    
        }

        /// <summary>
        /// Explicit-point form of FollowingSharedParts. It queries at contextRevisionPointId and
        /// stamps that value onto each result, leaving this object's own ContextRevisionPointId
        /// unchanged.
        /// </summary>
        public virtual ReadOnlyCollection<IAbstractSharedEdgePartRevision> GetFollowingSharedParts(long contextRevisionPointId)
        {
			IList<IAbstractSharedEdgePartRevision> revisions =
                RevisionQueryService.GetOwnerMappingRelationshipRevisions<IAbstractSharedEdgePartRevision>(_session, "IAbstractSharedEdgePartRevision",
                    "IAbstractSharedEdgePartId", "IAbstractSharedEdgePartRevisionPointId", "Owner", this._iAbstractSharedEdgePartId, contextRevisionPointId);
    
            IList<IAbstractSharedEdgePartRevision> filteredRevisions = new List<IAbstractSharedEdgePartRevision>();

            foreach (IAbstractSharedEdgePartRevision revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
            {
				revision.ContextRevisionPointId=contextRevisionPointId;

                filteredRevisions.Add(revision);
            }
    
            return new ReadOnlyCollection<IAbstractSharedEdgePartRevision>(filteredRevisions);
        }
    
        /// <summary>
        /// Explicit-point form of UniqueParts, with the same Delete filtering and stamping using
        /// the passed revision point.
        /// </summary>
        public virtual ReadOnlyCollection<IAbstractUniqueEdgePartRevision> GetUniqueParts(long contextRevisionPointId)
        {
			IList<IAbstractUniqueEdgePartRevision> revisions =
                RevisionQueryService.GetOwnerMappingRelationshipRevisions<IAbstractUniqueEdgePartRevision>(_session, "IAbstractUniqueEdgePartRevision",
                    "IAbstractUniqueEdgePartId", "IAbstractUniqueEdgePartRevisionPointId", "Owner", this._iAbstractSharedEdgePartId, contextRevisionPointId);
    
            IList<IAbstractUniqueEdgePartRevision> filteredRevisions = new List<IAbstractUniqueEdgePartRevision>();

            foreach (IAbstractUniqueEdgePartRevision revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
            {
				revision.ContextRevisionPointId=contextRevisionPointId;

                filteredRevisions.Add(revision);
            }
    
            return new ReadOnlyCollection<IAbstractUniqueEdgePartRevision>(filteredRevisions);
        }
		
        /// <summary>
        /// Gets the PreviousSharedPart on the server sise.
        /// </summary>        
		[SubsetsAttribute(typeof(IElementRevision), "Owner")]
        public virtual IAbstractSharedEdgePartRevision PreviousSharedPart
        {
            get
            {
				// Resolves the related shared part from the inherited _owner key. The revision
				// comes back exactly as the service gives it, with no Delete check and no context
				// stamping in this class.
				return RevisionQueryService.GetInverseMappingRelationshipRevision<IAbstractSharedEdgePartRevision>(_session, "IAbstractSharedEdgePartRevision",
                    "IAbstractSharedEdgePartId","IAbstractSharedEdgePartRevisionPointId",_owner,
                        this.ContextRevisionPointId);
			}
        }

        /// <summary>
        /// Same lookup as PreviousSharedPart, but at the revision point the caller passes.
        /// </summary>
        public virtual IAbstractSharedEdgePartRevision GetPreviousSharedPart(long contextRevisionPointId)
        {
			return RevisionQueryService.GetInverseMappingRelationshipRevision<IAbstractSharedEdgePartRevision>(_session, "IAbstractSharedEdgePartRevision",
                    "IAbstractSharedEdgePartId","IAbstractSharedEdgePartRevisionPointId",_owner,
                        contextRevisionPointId);
        }
		
        /// <summary>
        /// Gets the MultiEdge on the server sise.
        /// </summary>        
		[SubsetsAttribute(typeof(IElementRevision), "Owner")]
        public virtual IAbstractDiagramEdgeRevision MultiEdge
        {
            get
            {
				// Uses the same _owner key as PreviousSharedPart, but resolves it against the
				// IAbstractDiagramEdgeRevision type and its id and revision-point columns.
				return RevisionQueryService.GetInverseMappingRelationshipRevision<IAbstractDiagramEdgeRevision>(_session, "IAbstractDiagramEdgeRevision",
                    "IAbstractDiagramEdgeId","IAbstractDiagramEdgeRevisionPointId",_owner,
                        this.ContextRevisionPointId);
			}
        }

        /// <summary>
        /// Same lookup as MultiEdge, at an explicit revision point.
        /// </summary>
        public virtual IAbstractDiagramEdgeRevision GetMultiEdge(long contextRevisionPointId)
        {
			return RevisionQueryService.GetInverseMappingRelationshipRevision<IAbstractDiagramEdgeRevision>(_session, "IAbstractDiagramEdgeRevision",
                    "IAbstractDiagramEdgeId","IAbstractDiagramEdgeRevisionPointId",_owner,
                        contextRevisionPointId);
        }
		
    }
}
