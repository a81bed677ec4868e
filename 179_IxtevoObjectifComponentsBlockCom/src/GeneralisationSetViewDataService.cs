/*
 * Fills read-side view data for a generalisation set: name, stereotype id, name and hierarchy, and
 * the owning block's id. Only the entity-to-view-data direction is overridden here. When no set is
 * given, only the owner id from the parent is filled.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
    using System;
    using System.Collections.Generic;

    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
    using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

    /// <summary>
    /// Domain-specific ViewData service for viewdata type <see cref="GeneralisationSetViewData"/>.
    /// </summary>
    public class GeneralisationSetViewDataService : EntityViewDataServiceBase
        <
            GeneralisationSetViewData,
            GeneralisationSet
        >
    {
        /// <summary>
        /// See <see cref="EntityViewDataServiceBase{TViewData,TEntity}.CopyFromEntity"/>
        /// </summary>
        protected override void CopyFromEntity(
            RiaSession session,
            GeneralisationSetViewData resultViewData,
            object parentEntity,
            GeneralisationSet sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Filter> filter )
        {
            // The stereotype hierarchy is looked up with the session before the other fields are
            // copied, and only when the set has a stereotype.
            if( sourceEntity != null )
            {
                if( sourceEntity.Instance.StereoType != null )
                {
                    resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy( session );
                }
            }
            if( sourceEntity != null )
            {
                resultViewData.Name = sourceEntity.Instance.Name;

                // Stereotype id and name come from the same stereotype that supplied the
                // hierarchy, so all three stay consistent.
                if( sourceEntity.Instance.StereoType != null )
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId( session, sourceEntity.Instance.StereoType );
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                // A set without a Block leaves OwnerEntityId unchanged, even when a parent was
                // passed.
                if( sourceEntity.Block != null )
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId( session, sourceEntity.Block );
                }
            }
            else if( parentEntity != null )
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId( session, parentEntity );
            }
        }
    }
}
