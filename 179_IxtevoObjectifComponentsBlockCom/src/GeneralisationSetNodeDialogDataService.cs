/*
 * Converts the diagram node that shows a generalisation set on a block node to and from its dialog
 * data. CopyFromEntity copies position, size and stacking order, and nests the set's
 * GeneralisationSetDialogData one depth level lower. When there is no node, it takes the owner
 * from the parent and initialises empty nested dialog data. CopyToEntity resets the name and
 * stereotype, copies the geometry back, inserts, relinks or updates the nested set, and saves.
 * CreateEntity attaches a new node to a block node or element parent, unwrapping domain wrappers
 * first.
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
    using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

    /// <summary>
    /// Domain-specific ViewData service for viewdata type <see cref="GeneralisationSetNodeDialogData"/>.
    /// </summary>
    public class GeneralisationSetNodeDialogDataService : EntityViewDataServiceBase
        <
            GeneralisationSetNodeDialogData,
            GeneralisationSetNode
        >
    {
        /// <summary>
        /// See <see cref="EntityViewDataServiceBase{TViewData,TEntity}.CopyFromEntity"/>
        /// </summary>
        protected override void CopyFromEntity(
            RiaSession session,
            GeneralisationSetNodeDialogData resultViewData,
            object parentEntity,
            GeneralisationSetNode sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Filter> filter )
        {
            // Nested dialog data is queried one level shallower, clamped at zero: depth 2 gives 1,
            // and depth 0 gives 0.
            int subsequentDepth = Math.Max( 0, depth - 1 );
            var parentEntityForChildCount = parentEntity;

            if( sourceEntity != null )
            {
                GrandChildCounts grandChildCounts = null;
                // Counts are computed only at depth 1, which is when the nested set is queried at
                // depth 0; otherwise null is passed.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = this.GetGrandChildCounts(session, entityId);
                }

                // Z-index, width, X, Y and height are copied unconditionally from the node's
                // instance.
                resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
                resultViewData.Width = sourceEntity.Instance.Width;
                resultViewData.X = sourceEntity.Instance.X;
                resultViewData.Y = sourceEntity.Instance.Y;
                resultViewData.Height = sourceEntity.Instance.Height;

                if( sourceEntity.GeneralisationSet != null )
                {
                    resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<GeneralisationSetDialogData>(
                        session,
                        sourceEntity.GeneralisationSet,
                        subsequentDepth,
                        filter,
                        grandChildCounts );
                }

                // Only a BlockNode is treated as owner here; without one, OwnerEntityId keeps its
                // previous value.
                if( sourceEntity.BlockNode != null )
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId( session, sourceEntity.BlockNode );
                }
            }
            else
            {
                // This is a new node: the owner comes from the parent when there is one, and fresh
                // nested dialog data is built from that same parent at the reduced depth.
                if( parentEntity != null )
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId( session, parentEntity );
                }

                resultViewData.SemanticElement = ViewDataServiceFactory.InitViewData<GeneralisationSetDialogData>(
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
            GeneralisationSetNode targetEntity,
            GeneralisationSetNodeDialogData sourceViewData )
        {
            // These two are set on every save regardless of the dialog data, so any earlier name
            // is replaced by an empty string and the stereotype is always the global
            // "GeneralisationSetNode" one.
            targetEntity.Instance.Name = "";
            targetEntity.Instance.StereoType = session.GetGlobalStereoTypeByName("GeneralisationSetNode");

            targetEntity.Instance.ZIndex = sourceViewData.ZIndex;
            targetEntity.Instance.Width = sourceViewData.Width;
            targetEntity.Instance.X = sourceViewData.X;
            targetEntity.Instance.Y = sourceViewData.Y;
            targetEntity.Instance.Height = sourceViewData.Height;

            // A null semantic element clears the set. A transient one is inserted and then loaded
            // by its new id. A persisted one is relinked only when its id differs from the current
            // set.
            if( sourceViewData.SemanticElement == null )
            {
                targetEntity.GeneralisationSet = null;
            }
            else if( sourceViewData.SemanticElement.IsTransient )
            {
                var newValueId = ViewDataServiceFactory.InsertViewData( session, sourceViewData.SemanticElement );
                targetEntity.GeneralisationSet = EntityService.QueryEntity<GeneralisationSet>( session, newValueId );
            }
            else
            {
                if( targetEntity.GeneralisationSet == null
                    || sourceViewData.SemanticElement.EntityId != EntityService.GetEntityId( session, targetEntity.GeneralisationSet ) )
                {
                    targetEntity.GeneralisationSet = EntityService.QueryEntity<GeneralisationSet>( session, sourceViewData.SemanticElement.EntityId );
                }

                // The update always runs on the persisted branch, so field edits inside the nested
                // dialog data are stored even without relinking.
                ViewDataServiceFactory.UpdateViewData( session, sourceViewData.SemanticElement );
            }

            // The node is saved only after its geometry and nested set have been assigned.
            session.SaveOrUpdate( targetEntity );
        }
        /// <summary>
        /// See <see cref="EntityViewDataServiceBaseGenerated{TViewData,TEntityViewData}.CreateEntity"/>
        /// </summary>
        protected override GeneralisationSetNode CreateEntity( RiaSession session, object parentEntity )
        {
            GeneralisationSetNode result = null;

            // A BlockNode parent sets BlockNode, and any other IElement becomes the instance's
            // Parent. A domain wrapper is unwrapped and the method recurses. Any other parent
            // yields null.
            if( parentEntity is BlockNode )
            {
                var blockNode = (BlockNode)parentEntity;

                result = new GeneralisationSetNode( session );
                result.BlockNode = blockNode;
            }
            else if (parentEntity is IElement )
            {
                var element = (IElement)parentEntity;

                result = new GeneralisationSetNode( session );
                result.Instance.Parent = element;
            }
            else if( typeof (IDomainEntityWrapper).IsAssignableFrom( parentEntity.GetType() ) )
            {
                result = CreateEntity( session, ((IDomainEntityWrapper) parentEntity).GetInstance() );
            }

            return result;
        }
    }
}
