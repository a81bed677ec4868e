/*
 * Converts a generalisation set to and from the subsidiary view data used inside a generalisation
 * set node. It covers the coverage-complete and overlapping flags, the name, the stereotype and,
 * for current entities only, the owning block. CopyToEntity does nothing for query-only view data;
 * otherwise it fills a default stereotype id when none is given and saves the set. CreateEntity
 * attaches a new set to a block or element parent, and CopyFromEntityRevision reads the same
 * fields from a revision but no owner. No nested view data is queried, so the depth and filter
 * arguments are not used.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
    using System;
    using System.Collections.Generic;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;

    /// <summary>
    /// Subsidiary ViewData service for viewdata type <see cref="GeneralisationSetNodeGeneralisationSetViewData"/>.
    /// </summary>
    public class GeneralisationSetNodeGeneralisationSetViewDataService : EntityAndRevisionViewDataServiceBase
        <
            GeneralisationSetNodeGeneralisationSetViewData,
            GeneralisationSet,
            GeneralisationSetRevision
        >
    {
        /// <summary>
        /// See <see cref="EntityViewDataServiceBase{TViewData,TEntity}.CopyFromEntity"/>
        /// </summary>
        protected override void CopyFromEntity(
            RiaSession session,
            GeneralisationSetNodeGeneralisationSetViewData resultViewData,
            object parentEntity,
            GeneralisationSet sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Filter> filter )
        {
            // Flags and name are copied as they are, while stereotype and owner fields are set
            // only when their reference exists.
            if( sourceEntity != null )
            {
                resultViewData.IsCoverageComplete = sourceEntity.IsCoverageComplete;
                resultViewData.IsOverlapping = sourceEntity.IsOverlapping;

                resultViewData.Name = sourceEntity.Instance.Name;

                if( sourceEntity.Instance.StereoType != null )
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId( session, sourceEntity.Instance.StereoType );
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                // The owner is the set's Block; a set without a block leaves OwnerEntityId
                // unchanged.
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

        /// <summary>
        /// See <see cref="EntityViewDataServiceBaseGenerated{TViewData,TEntityViewData}.CopyToEntity"/>
        /// </summary>
        protected override void CopyToEntity(
            RiaSession session,
            GeneralisationSet targetEntity,
            GeneralisationSetNodeGeneralisationSetViewData sourceViewData )
        {
            // Query-only view data is never written back: the entity is neither modified nor
            // saved.
            if( sourceViewData.IsQueryOnly )
            {
                return;
            }

            // initialize stereo type on transient entities
            if( sourceViewData.StereoTypeId == null )
            {
                // Without a stereotype id, the id of the global "GeneralisationSet" stereotype is
                // stored into the view data, and the next lines resolve it.
                sourceViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("GeneralisationSet") );
            }

            // Unlike the read path, name and flags are assigned even when the view data values are
            // empty or default, so they overwrite what the entity held.
            targetEntity.IsCoverageComplete = sourceViewData.IsCoverageComplete;
            targetEntity.IsOverlapping = sourceViewData.IsOverlapping;

            targetEntity.Instance.Name = sourceViewData.Name;
            targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>( session, sourceViewData.StereoTypeId );

            // Saving happens only on this non-query-only path, after every field has been
            // assigned.
            session.SaveOrUpdate( targetEntity );
        }
        /// <summary>
        /// See <see cref="EntityViewDataServiceBaseGenerated{TViewData,TEntityViewData}.CreateEntity"/>
        /// </summary>
        protected override GeneralisationSet CreateEntity( RiaSession session, object parentEntity )
        {
            GeneralisationSet result = null;

            // A Block parent sets Block, and any other IElement becomes the instance's Parent. A
            // domain wrapper is unwrapped and the method recurses. Any other parent returns null.
            if( parentEntity is Block )
            {
                var block = (Block)parentEntity;

                result = new GeneralisationSet( session );
                result.Block = block;
            }
            else if (parentEntity is IElement )
            {
                var element = (IElement)parentEntity;

                result = new GeneralisationSet( session );
                result.Instance.Parent = element;
            }
            else if( typeof (IDomainEntityWrapper).IsAssignableFrom( parentEntity.GetType() ) )
            {
                result = CreateEntity( session, ((IDomainEntityWrapper) parentEntity).GetInstance() );
            }

            return result;
        }

        /// <summary>
        /// See <see cref="EntityAndRevisionViewDataServiceBase{TViewData,TEntityViewData,TRevisionEntityViewData}.CopyFromEntityRevision"/>
        /// </summary>
        protected override void CopyFromEntityRevision(
            RiaSession session,
            GeneralisationSetNodeGeneralisationSetViewData resultViewData,
            object parentEntity,
            GeneralisationSetRevision sourceEntity,
            int depth,
            IEnumerable<Filter> filter )
        {
            // Revisions give the same flags, name and stereotype as CopyFromEntity, but no owner
            // id, and a null revision leaves the view data untouched.
            if( sourceEntity != null )
            {
                resultViewData.IsCoverageComplete = sourceEntity.IsCoverageComplete;
                resultViewData.IsOverlapping = sourceEntity.IsOverlapping;

                resultViewData.Name = sourceEntity.Instance.Name;

                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId( session, sourceEntity.Instance.StereoType );
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
            }
        }
    }
}
