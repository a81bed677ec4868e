/*
 * Records one revision of a VariationConfiguration as a dependency link between an element and a
 * Variation. Its Element, Variation and Parent relations are each resolved through
 * RevisionQueryService from a stored key: the client element, the server element and the owner.
 * Each relation is offered as a property and as a Get method. The property uses the instance's
 * ContextRevisionPointId, and the Get method takes the point as an argument, so a caller can read
 * the same link as it stood at another revision point.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Pairs this revision type with the VariationConfiguration entity.
    /// </summary>
    [RevisionedEntityType(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.VariationConfiguration))]
    public class VariationConfigurationRevision : IDependsRelationshipRevision
    {
        #region Relations

        /// <summary>
        /// Getter only. VariationRevision.ConsumedAssets queries this type by the column name
        /// VariationConfigurationRevisionPointId.
        /// </summary>
        private long _variationConfigurationRevisionPointId;

        public virtual long VariationConfigurationRevisionPointId
        {
            get { return _variationConfigurationRevisionPointId; }
        }

        /// <summary>
        /// Matches the id column name VariationConfigurationId that VariationRevision passes for
        /// this type.
        /// </summary>
        private long _variationConfigurationId;

        public virtual long VariationConfigurationId
        {
            get { return _variationConfigurationId; }
        }

        #endregion Relations

        #region PLC_Relations

        #region Element

        /// <summary>
        /// Looks up the IElementRevision keyed by _clientElement at ContextRevisionPointId. If
        /// ContextRevisionPointId was stamped by VariationRevision.ConsumedAssets, the element is
        /// read at that same point.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IDependsRelationshipRevision), nameof(ClientElement))]
        public virtual IElementRevision Element
        {
            get 
            {
                 return RevisionQueryService.GetInverseMappingRelationshipRevision<IElementRevision>(_session, "IElementRevision", "IElementId", "IElementRevisionPointId", _clientElement, ContextRevisionPointId);
            }
        }

        /// <summary>
        /// Takes the revision point explicitly instead of reading ContextRevisionPointId.
        /// </summary>
        public virtual IElementRevision GetElement(long contextRevisionPointId)
        {
             return RevisionQueryService.GetInverseMappingRelationshipRevision<IElementRevision>(_session, "IElementRevision", "IElementId", "IElementRevisionPointId", _clientElement, contextRevisionPointId);
        }

        #endregion Element

        #region Variation

        /// <summary>
        /// Resolves the server element as a VariationRevision. VariationRevision.ConsumedAssets
        /// matches the ServerElement column against its own variation id, so both directions share
        /// the same key.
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
        /// Uses the owner key rather than the client-element key, so Parent names the containing
        /// element, not the linked one.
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
