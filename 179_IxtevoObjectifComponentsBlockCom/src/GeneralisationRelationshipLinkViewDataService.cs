/*
 * Converts generalisation links between diagram elements to and from their view data, for both
 * current entities and revisions. CopyFromEntity and CopyFromEntityRevision read waypoints, edge
 * join kind, the ids of the source node, target node and stereotype, and nested view data for the
 * semantic relationship, which is queried one depth level lower. Only CopyFromEntity also resolves
 * the owning diagram, and for a missing entity it seeds the owner from the parent and initialises
 * empty nested view data. CopyToEntity writes the view data back by resolving each id through
 * EntityService, then inserts, relinks or updates the nested relationship before saving.
 * CreateEntity attaches a new link to whichever kind of parent it is given.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;

    /// <summary>
    /// Domain-specific ViewData service for viewdata type <see cref="GeneralisationRelationshipLinkViewData"/>.
    /// </summary>
    public class GeneralisationRelationshipLinkViewDataService : EntityAndRevisionViewDataServiceBase
        <
            GeneralisationRelationshipLinkViewData,
            GeneralisationRelationshipLink,
            GeneralisationRelationshipLinkRevision
        >
    {
        /// <summary>
        /// See <see cref="EntityViewDataServiceBase{TViewData,TEntity}.CopyFromEntity"/>
        /// </summary>
        protected override void CopyFromEntity(
            RiaSession session,
            GeneralisationRelationshipLinkViewData resultViewData,
            object parentEntity,
            GeneralisationRelationshipLink sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            // Each nesting level gets one less depth, clamped at zero so the nested query never
            // receives a negative value: depth 3 gives 2, while depth 1 and depth 0 both give 0.
            int subsequentDepth = Math.Max( 0, depth - 1 );
            var parentEntityForChildCount = parentEntity;

            if( sourceEntity != null )
            {
                GrandChildCounts grandChildCounts = null;
                // Grand-child counts are fetched only at depth 1, which is exactly when the nested
                // relationship is queried with depth 0; at any other depth null is passed along.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = this.GetGrandChildCounts(session, entityId);
                }

                // Waypoints and join kind are copied as they are, while the node, stereotype and
                // owner fields below are set only when their reference exists, so otherwise they
                // keep whatever value resultViewData already held.
                resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
                resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;

                if( sourceEntity.Instance.Target != null )
                {
                    resultViewData.TargetNodeId = EntityService.GetEntityId( session, sourceEntity.Instance.Target );
                }

                if( sourceEntity.Instance.Source != null )
                {
                    resultViewData.SourceNodeId = EntityService.GetEntityId( session, sourceEntity.Instance.Source );
                }

                if(sourceEntity.Instance.StereoType != null )
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId( session, sourceEntity.Instance.StereoType );
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                if( sourceEntity.GeneralisationRelationship != null )
                {
                    // The nested semantic view data reuses the same filter and any grand-child
                    // counts, but is queried at the reduced depth.
                    resultViewData.GeneralisationRelationship = ViewDataServiceFactory.QueryViewData<GeneralisationRelationshipLinkSemanticViewData>(
                        session,
                        sourceEntity.GeneralisationRelationship,
                        subsequentDepth,
                        filter,
                        grandChildCounts );
                }

                // BlockDiagram takes precedence: the internal block diagram is used only when no
                // block diagram is set, and if neither is set OwnerEntityId is left untouched.
                if( sourceEntity.BlockDiagram != null )
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId( session, sourceEntity.BlockDiagram );
                }
                else if( sourceEntity.InternalBlockDiagram != null )
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId( session, sourceEntity.InternalBlockDiagram );
                }
            }
            else
            {
                // With no entity to read, the owner can only come from the parent; if the parent
                // is also null, OwnerEntityId stays unset.
                if( parentEntity != null )
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId( session, parentEntity );
                }

                // Empty nested view data is built from the same parent at the reduced depth, so
                // the result always carries a GeneralisationRelationship object on this path.
                resultViewData.GeneralisationRelationship = ViewDataServiceFactory.InitViewData<GeneralisationRelationshipLinkSemanticViewData>(
                    session,
                    parentEntityForChildCount,
                    subsequentDepth,
                    filter );
            }
        }

        /// <summary>
        /// See <see cref="EntityViewDataServiceBaseGenerated{TViewData,TEntityViewData}.CopyToEntity"/>
        /// </summary>
        protected override void CopyToEntity(
            RiaSession session,
            GeneralisationRelationshipLink targetEntity,
            GeneralisationRelationshipLinkViewData sourceViewData )
        {
            // initialize stereo type on transient entities
            if( sourceViewData.StereoTypeId == null )
            {
                // A missing stereotype id falls back to the id of the global stereotype named
                // "GeneralisationRelationshipLink". The id is written into the incoming view data
                // itself and is then resolved a few lines below like any caller-supplied id.
                sourceViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("GeneralisationRelationshipLink") );
            }

            // If no name is set, set it to empty string (we don't want nulls)
            if( targetEntity.Name == null )
            {
                // Only a null name is replaced; an existing name is kept, because this view data
                // carries no name to copy.
                targetEntity.Name = "";
            }

            targetEntity.Instance.WaypointsAsString = sourceViewData.WaypointsAsString;
            targetEntity.Instance.CurrentEdgeJoinKind = sourceViewData.CurrentEdgeJoinKind;
            // Source and target are resolved from their ids on every save, so the entity's
            // endpoints always follow the view data, even if the ids did not change.
            targetEntity.Instance.Source = EntityService.QueryEntity<IDiagramElement>( session, sourceViewData.SourceNodeId );
            targetEntity.Instance.Target = EntityService.QueryEntity<IDiagramElement>( session, sourceViewData.TargetNodeId );

            targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>( session, sourceViewData.StereoTypeId );

            // There are three cases. A null nested value clears the link. A transient one is
            // inserted through the factory and the entity is then loaded by the new id. A
            // persisted one is relinked only when its id differs from the current link's id.
            if( sourceViewData.GeneralisationRelationship == null )
            {
                targetEntity.GeneralisationRelationship = null;
            }
            else if( sourceViewData.GeneralisationRelationship.IsTransient )
            {
                var newValueId = ViewDataServiceFactory.InsertViewData( session, sourceViewData.GeneralisationRelationship );
                targetEntity.GeneralisationRelationship = EntityService.QueryEntity<GeneralisationRelationship>( session, newValueId );
            }
            else
            {
                if( targetEntity.GeneralisationRelationship == null
                    || sourceViewData.GeneralisationRelationship.EntityId != EntityService.GetEntityId( session, targetEntity.GeneralisationRelationship ) )
                {
                    targetEntity.GeneralisationRelationship = EntityService.QueryEntity<GeneralisationRelationship>( session, sourceViewData.GeneralisationRelationship.EntityId );
                }

                // The update runs even when the link itself did not change, so edits made inside
                // the nested view data are still stored.
                ViewDataServiceFactory.UpdateViewData( session, sourceViewData.GeneralisationRelationship );
            }

            // Saving comes last, so the entity is persisted with every field above already
            // assigned.
            session.SaveOrUpdate( targetEntity );
        }

        /// <summary>
        /// See <see cref="EntityViewDataServiceBaseGenerated{TViewData,TEntityViewData}.CreateEntity"/>
        /// </summary>
        protected override GeneralisationRelationshipLink CreateEntity( RiaSession session, object parentEntity )
        {
            GeneralisationRelationshipLink result = null;

            // The parent types are tested in order and the first match decides. BlockDiagram and
            // InternalBlockDiagram set the matching owner property, while any other IElement
            // becomes the instance's Parent. If nothing matches, null is returned.
            if( parentEntity is BlockDiagram )
            {
                var blockDiagram = (BlockDiagram)parentEntity;

                result = new GeneralisationRelationshipLink( session );
                result.BlockDiagram = blockDiagram;
            }
            else if( parentEntity is InternalBlockDiagram )
            {
                var internalBlockDiagram = (InternalBlockDiagram)parentEntity;

                result = new GeneralisationRelationshipLink( session );
                result.InternalBlockDiagram = internalBlockDiagram;
            }
            else if( parentEntity is IElement )
            {
                var element = (IElement)parentEntity;

                result = new GeneralisationRelationshipLink( session );
                result.Instance.Parent = element;
            }
            else if( typeof( IDomainEntityWrapper ).IsAssignableFrom( parentEntity.GetType() ) )
            {
                // A wrapper is unwrapped and the method recurses on the inner instance, so a
                // wrapped diagram or element ends up in the same branches as an unwrapped one.
                result = CreateEntity( session, ( (IDomainEntityWrapper)parentEntity ).GetInstance() );
            }

            return result;
        }

        /// <summary>
        /// See <see cref="EntityAndRevisionViewDataServiceBase{TViewData,TEntityViewData,TRevisionEntityViewData}.CopyFromEntityRevision"/>
        /// </summary>
        protected override void CopyFromEntityRevision(
            RiaSession session,
            GeneralisationRelationshipLinkViewData resultViewData,
            object parentEntity,
            GeneralisationRelationshipLinkRevision sourceEntity,
            int depth,
            IEnumerable<Filter> filter )
        {
            // The same depth rule as in CopyFromEntity applies: depth minus one, never below zero.
            int subsequentDepth = Math.Max( 0, depth - 1 );

            // Unlike CopyFromEntity, this method sets no owner id, and it does nothing at all when
            // the revision is null.
            if( sourceEntity != null )
            {
                GrandChildCounts grandChildCounts = null;
                if( depth == 1 )
                {
                    // Grand-child counts are looked up by the revision's own entity id, and again
                    // only at depth 1.
                    var entityId = EntityService.GetEntityId( session, sourceEntity );
                    grandChildCounts = this.GetGrandChildCounts( session, entityId );
                }

                resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
                resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;

                if( sourceEntity.Instance.Target != null )
                {
                    resultViewData.TargetNodeId = EntityService.GetEntityId( session, sourceEntity.Instance.Target );
                }

                if( sourceEntity.Instance.Source != null )
                {
                    resultViewData.SourceNodeId = EntityService.GetEntityId( session, sourceEntity.Instance.Source );
                }

                if( sourceEntity.Instance.StereoType != null )
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId( session, sourceEntity.Instance.StereoType );
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                if( sourceEntity.GeneralisationRelationship != null )
                {
                    resultViewData.GeneralisationRelationship = ViewDataServiceFactory.QueryViewData<GeneralisationRelationshipLinkSemanticViewData>(
                        session,
                        sourceEntity.GeneralisationRelationship,
                        subsequentDepth,
                        filter,
                        grandChildCounts );
                }
            }
        }
    }
}
