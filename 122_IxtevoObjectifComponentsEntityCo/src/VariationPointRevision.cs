/*
 * Holds one revision of a VariationPoint and navigates to its contained Variations and its owning
 * Package at a chosen revision point. Variations is gathered by asking RevisionQueryService for
 * VariationRevision rows whose Owner column equals this point's entity id. Revisions marked as
 * deletions are then dropped, and each result is stamped with the same context point. That
 * stamping lets the child's own relations, such as VariationRevision.VariationPoint, resolve at
 * the point the caller started from.
 */
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Pairs this revision type with the VariationPoint entity.
    /// </summary>
    [RevisionedEntityType(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.VariationPoint))]
    public class VariationPointRevision : IElementRevision
    {
        #region Relations

        private long _variationPointRevisionPointId;

        public virtual long VariationPointRevisionPointId
        {
            get { return _variationPointRevisionPointId; }
        }

        /// <summary>
        /// Used as the Owner value when child VariationRevision rows are fetched.
        /// </summary>
        private long _variationPointId;

        public virtual long VariationPointId
        {
            get { return _variationPointId; }
        }

        #endregion Relations

        #region PLC_Relations

        #region Variations

        /// <summary>
        /// Each read runs the query and builds a new collection, so callers get a fresh snapshot
        /// rather than a live view.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IElementRevision), "OwnedElements")]
        public virtual ReadOnlyCollection<VariationRevision> Variations
        {
            get 
            {
                // Selects VariationRevision rows whose Owner equals _variationPointId, as of
                // ContextRevisionPointId.
                IList<VariationRevision> allRevisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<VariationRevision>(_session, "VariationRevision", "VariationId", "VariationRevisionPointId", "Owner", _variationPointId, ContextRevisionPointId);
                IList<VariationRevision> filteredList = new List<VariationRevision>();
                // Skips revisions whose RevisionKind is Delete. For example, if three rows come
                // back and one records a deletion, the collection holds two. An empty query result
                // yields an empty collection.
                foreach (VariationRevision variationRevision in allRevisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                    // Propagates the context point so that navigating from a child stays at the
                    // same revision point.
                    variationRevision.ContextRevisionPointId = ContextRevisionPointId;
                    filteredList.Add(variationRevision);
                }
                return new ReadOnlyCollection<VariationRevision>(filteredList);
            }
        }

        /// <summary>
        /// Same as Variations, except that the caller's point drives both the query and the stamp
        /// written on each child.
        /// </summary>
        public virtual ReadOnlyCollection<VariationRevision> GetVariations(long contextRevisionPointId)
        {
            IList<VariationRevision> allRevisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<VariationRevision>(_session, "VariationRevision", "VariationId", "VariationRevisionPointId", "Owner", _variationPointId, contextRevisionPointId);
            IList<VariationRevision> filteredList = new List<VariationRevision>();
            foreach (VariationRevision variationRevision in allRevisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                variationRevision.ContextRevisionPointId = contextRevisionPointId;
                filteredList.Add(variationRevision);
            }
            return new ReadOnlyCollection<VariationRevision>(filteredList);
        }

        #endregion Variations

        #region Package

        /// <summary>
        /// Resolves the _owner key against the IPackageRevision table.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IElementRevision), nameof(Owner))]
        public virtual IPackageRevision Package
        {
            get 
            {
                 return RevisionQueryService.GetInverseMappingRelationshipRevision<IPackageRevision>(_session, "IPackageRevision", "IPackageId", "IPackageRevisionPointId", _owner, ContextRevisionPointId);
            }
        }

        public virtual IPackageRevision GetPackage(long contextRevisionPointId)
        {
             return RevisionQueryService.GetInverseMappingRelationshipRevision<IPackageRevision>(_session, "IPackageRevision", "IPackageId", "IPackageRevisionPointId", _owner, contextRevisionPointId);
        }

        #endregion Package

        #endregion PLC_Relations

        // End of file
    }
}
