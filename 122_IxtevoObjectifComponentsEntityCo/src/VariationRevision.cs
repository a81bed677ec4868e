/*
 * Holds one revision of a Variation and navigates its relations at a chosen revision point.
 * VariationPoint is the owner, resolved through the _owner key. AssignedAssets and ConsumedAssets
 * are the link revisions, VariationAssetRevision and VariationConfigurationRevision, whose
 * ServerElement column equals this variation's id. Both link lists pass through the same two
 * steps: entries whose RevisionKind is Delete are removed, and every remaining entry gets this
 * revision's point as its ContextRevisionPointId. Each relation exists as a property bound to
 * ContextRevisionPointId and as a Get method taking an explicit point. Apart from that point, the
 * two forms run the same query.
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
    /// Pairs this revision type with the Variation entity.
    /// </summary>
    [RevisionedEntityType(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.Variation))]
    public class VariationRevision : IElementRevision
    {
        #region Relations

        /// <summary>
        /// Getter only. VariationPointRevision queries this type by the column name
        /// VariationRevisionPointId.
        /// </summary>
        private long _variationRevisionPointId;

        public virtual long VariationRevisionPointId
        {
            get { return _variationRevisionPointId; }
        }

        /// <summary>
        /// Used as the ServerElement value when fetching both assigned and consumed asset links.
        /// </summary>
        private long _variationId;

        public virtual long VariationId
        {
            get { return _variationId; }
        }

        #endregion Relations

        #region PLC_Relations

        #region VariationPoint

        /// <summary>
        /// Reads the VariationPointRevision keyed by _owner at ContextRevisionPointId. If this
        /// revision came from VariationPointRevision.Variations, that point was copied from the
        /// parent.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IElementRevision), nameof(Owner))]
        public virtual VariationPointRevision VariationPoint
        {
            get 
            {
                 return RevisionQueryService.GetInverseMappingRelationshipRevision<VariationPointRevision>(_session, "VariationPointRevision", "VariationPointId", "VariationPointRevisionPointId", _owner, ContextRevisionPointId);
            }
        }

        /// <summary>
        /// Same owner lookup at a caller-given point.
        /// </summary>
        public virtual VariationPointRevision GetVariationPoint(long contextRevisionPointId)
        {
             return RevisionQueryService.GetInverseMappingRelationshipRevision<VariationPointRevision>(_session, "VariationPointRevision", "VariationPointId", "VariationPointRevisionPointId", _owner, contextRevisionPointId);
        }

        #endregion VariationPoint

        #region AssignedAssets

        /// <summary>
        /// Returns a new list on each read. This property and ConsumedAssets both subset Clients,
        /// so together they split the clients by link type.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IElementRevision), nameof(Clients))]
        public virtual ReadOnlyCollection<VariationAssetRevision> AssignedAssets
        {
            get 
            {
                // Fetches VariationAssetRevision rows whose ServerElement is _variationId. Those
                // rows point back here through their own Variation property.
                IList<VariationAssetRevision> allRevisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<VariationAssetRevision>(_session, "VariationAssetRevision", "VariationAssetId", "VariationAssetRevisionPointId", "ServerElement", _variationId, ContextRevisionPointId);
                IList<VariationAssetRevision> filteredList = new List<VariationAssetRevision>();
                // Drops deletion revisions. For example, two asset links where one is a Delete
                // leave one entry, and no links leave an empty collection.
                foreach (VariationAssetRevision variationAssetRevision in allRevisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                    // Stamps the context point so that each link's Asset, Variation and Parent
                    // resolve at this same point.
                    variationAssetRevision.ContextRevisionPointId = ContextRevisionPointId;
                    filteredList.Add(variationAssetRevision);
                }
                return new ReadOnlyCollection<VariationAssetRevision>(filteredList);
            }
        }

        /// <summary>
        /// Uses the given point for both the query and the stamp, without changing this instance's
        /// ContextRevisionPointId.
        /// </summary>
        public virtual ReadOnlyCollection<VariationAssetRevision> GetAssignedAssets(long contextRevisionPointId)
        {
            IList<VariationAssetRevision> allRevisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<VariationAssetRevision>(_session, "VariationAssetRevision", "VariationAssetId", "VariationAssetRevisionPointId", "ServerElement", _variationId, contextRevisionPointId);
            IList<VariationAssetRevision> filteredList = new List<VariationAssetRevision>();
            foreach (VariationAssetRevision variationAssetRevision in allRevisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                variationAssetRevision.ContextRevisionPointId = contextRevisionPointId;
                filteredList.Add(variationAssetRevision);
            }
            return new ReadOnlyCollection<VariationAssetRevision>(filteredList);
        }

        #endregion AssignedAssets

        #region ConsumedAssets

        /// <summary>
        /// Returns VariationConfigurationRevision links rather than VariationAssetRevision links,
        /// though the query key is the same.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IElementRevision), nameof(Clients))]
        public virtual ReadOnlyCollection<VariationConfigurationRevision> ConsumedAssets
        {
            get 
            {
                // Matches ServerElement to _variationId in the VariationConfigurationRevision
                // table, as of ContextRevisionPointId.
                IList<VariationConfigurationRevision> allRevisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<VariationConfigurationRevision>(_session, "VariationConfigurationRevision", "VariationConfigurationId", "VariationConfigurationRevisionPointId", "ServerElement", _variationId, ContextRevisionPointId);
                IList<VariationConfigurationRevision> filteredList = new List<VariationConfigurationRevision>();
                // Deletion revisions are left out, and each kept link is stamped with
                // ContextRevisionPointId so that its Element and Variation read at this point.
                foreach (VariationConfigurationRevision variationConfigurationRevision in allRevisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                    variationConfigurationRevision.ContextRevisionPointId = ContextRevisionPointId;
                    filteredList.Add(variationConfigurationRevision);
                }
                return new ReadOnlyCollection<VariationConfigurationRevision>(filteredList);
            }
        }

        /// <summary>
        /// Explicit-point form of ConsumedAssets. The given point is written onto each returned
        /// link.
        /// </summary>
        public virtual ReadOnlyCollection<VariationConfigurationRevision> GetConsumedAssets(long contextRevisionPointId)
        {
            IList<VariationConfigurationRevision> allRevisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<VariationConfigurationRevision>(_session, "VariationConfigurationRevision", "VariationConfigurationId", "VariationConfigurationRevisionPointId", "ServerElement", _variationId, contextRevisionPointId);
            IList<VariationConfigurationRevision> filteredList = new List<VariationConfigurationRevision>();
            foreach (VariationConfigurationRevision variationConfigurationRevision in allRevisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                variationConfigurationRevision.ContextRevisionPointId = contextRevisionPointId;
                filteredList.Add(variationConfigurationRevision);
            }
            return new ReadOnlyCollection<VariationConfigurationRevision>(filteredList);
        }

        #endregion ConsumedAssets

        #endregion PLC_Relations

        // End of file
    }
}
