/*
 * Records one revision of a VariationAsset as a dependency link and resolves its related
 * revisions: Asset from the client-element key, Variation from the server-element key and Parent
 * from the owner key. Each relation has two forms. The property reads at the instance's
 * ContextRevisionPointId, and the Get method reads at a revision point the caller supplies. Both
 * forms make the same RevisionQueryService call, so they return the same result when given the
 * same point.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Pairs this revision type with the VariationAsset entity whose states it holds.
    /// </summary>
    [RevisionedEntityType(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.VariationAsset))]
    public class VariationAssetRevision : IDependsRelationshipRevision
    {
        #region Relations

        /// <summary>
        /// Exposed only through a getter. VariationRevision queries rows of this type by the column
        /// name VariationAssetRevisionPointId.
        /// </summary>
        private long _variationAssetRevisionPointId;

        public virtual long VariationAssetRevisionPointId
        {
            get { return _variationAssetRevisionPointId; }
        }

        /// <summary>
        /// VariationRevision passes the matching column name VariationAssetId when it fetches these
        /// rows.
        /// </summary>
        private long _variationAssetId;

        public virtual long VariationAssetId
        {
            get { return _variationAssetId; }
        }

        #endregion Relations

        #region PLC_Relations

        #region Asset

        /// <summary>
        /// Takes the IElementRevision whose IElementId equals the _clientElement key, at
        /// ContextRevisionPointId. The query runs again on every read, since nothing is cached
        /// here.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IDependsRelationshipRevision), nameof(ClientElement))]
        public virtual IElementRevision Asset
        {
            get 
            {
                 return RevisionQueryService.GetInverseMappingRelationshipRevision<IElementRevision>(_session, "IElementRevision", "IElementId", "IElementRevisionPointId", _clientElement, ContextRevisionPointId);
            }
        }

        /// <summary>
        /// Does the same lookup as Asset but at the given point, and leaves ContextRevisionPointId
        /// unchanged.
        /// </summary>
        public virtual IElementRevision GetAsset(long contextRevisionPointId)
        {
             return RevisionQueryService.GetInverseMappingRelationshipRevision<IElementRevision>(_session, "IElementRevision", "IElementId", "IElementRevisionPointId", _clientElement, contextRevisionPointId);
        }

        #endregion Asset

        #region Variation

        /// <summary>
        /// Uses the _serverElement key. From the other side, VariationRevision.AssignedAssets finds
        /// these rows through their ServerElement column.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IDependsRelationshipRevision), nameof(ServerElement))]
        public virtual VariationRevision Variation
        {
            get 
            {
                 return RevisionQueryService.GetInverseMappingRelationshipRevision<VariationRevision>(_session, "VariationRevision", "VariationId", "VariationRevisionPointId", _serverElement, ContextRevisionPointId);
            }
        }

        public virtual VariationRevision GetVariation(long contextRevisionPointId)
        {
             return RevisionQueryService.GetInverseMappingRelationshipRevision<VariationRevision>(_session, "VariationRevision", "VariationId", "VariationRevisionPointId", _serverElement, contextRevisionPointId);
        }

        #endregion Variation

        #region Parent

        /// <summary>
        /// Reads the same IElementRevision table as Asset but keys it by _owner, so Parent and
        /// Asset can be different elements.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IElementRevision), nameof(Owner))]
        public virtual IElementRevision Parent
        {
            get 
            {
                 return RevisionQueryService.GetInverseMappingRelationshipRevision<IElementRevision>(_session, "IElementRevision", "IElementId", "IElementRevisionPointId", _owner, ContextRevisionPointId);
            }
        }

        public virtual IElementRevision GetParent(long contextRevisionPointId)
        {
             return RevisionQueryService.GetInverseMappingRelationshipRevision<IElementRevision>(_session, "IElementRevision", "IElementId", "IElementRevisionPointId", _owner, contextRevisionPointId);
        }

        #endregion Parent

        #endregion PLC_Relations

        // End of file
    }
}
