/*
 * Fills the block-node view data for a block operation from either the live operation or one of
 * its revisions. It copies the name, the stereotype id and name, the stereotype hierarchy, and a
 * nested current element state. The live path also records whether a block or a pattern owns the
 * operation. When no operation is given, the live path instead prepares an empty state view tied
 * to the parent entity, for a new item. Neither override writes to the operation, and the revision
 * path sets no owner id and has no branch for a missing revision.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;


namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
    /// <summary>
    /// Gives the base service the view data, the live BlockOperation and its BlockOperationRevision
    /// as type arguments, so each override receives objects that are already typed.
    /// </summary>
    public class BlockNodeBlockOperationViewDataService : Ixtevo.RiaFramework.RiaServices.EntityAndRevisionViewDataServiceBase<Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockNodeBlockOperationViewData, Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockOperation, Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockOperationRevision>
    {
        #region CopyFromEntity

        /// <summary>
        /// This method copies values from the entity object to the viewdata.
        /// </summary>
        /// <param name="entity">The entity object.</param>
        /// <param name="resultViewData">The viewdata.</param>
        /// <param name="depth">The depth of the traversion.</param>
        /// <param name="session">The RiaSession</param>
        protected override void CopyFromEntity(RiaSession session, BlockNodeBlockOperationViewData resultViewData, object parentEntity, BlockOperation sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            //RiaReadOperation
            int childDepth = Math.Max(0, depth - 1);

            // The hierarchy is filled before the null branch below, so it stays unset both for a
            // missing operation and for an operation without a stereotype.
            if (sourceEntity != null && sourceEntity.Instance.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
            }

            if (sourceEntity != null)
            {
                // Grandchild counts are requested only at depth 1, the top of a traversal; calls
                // at depth 2 or 0 skip this query.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);

                    GetGrandChildCounts(session, entityId);
                }


                resultViewData.Name = sourceEntity.Instance.Name;

                // Stereotype id and name keep their defaults when the instance has no stereotype,
                // so readers of the view data must allow for that.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                // Copy other (non related) properties to their viewdata counterparts..
                resultViewData.CurrentElementStateView = ViewDataServiceFactory.QueryViewData<CurrentElementStateViewData>(session, sourceEntity.Instance, entityType, depth, filter);

                // A block owner takes precedence over a pattern owner; if neither is set,
                // OwnerEntityId keeps its default.
                if (sourceEntity.Block != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Block);
                }
                else if (sourceEntity.ParentAsPattern != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
                }
            }
            else
            {
                // A null operation stands for a new item: the owner comes from the parent entity,
                // and the state view is initialized from that parent rather than queried.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                resultViewData.CurrentElementStateView = ViewDataServiceFactory.InitViewData<CurrentElementStateViewData>(session, parentEntity, entityType, depth, filter);
            }
        }
        #endregion


        #region CopyFromEntityRevision

        /// <summary>
        /// This method copies values from the entity object to the viewdata.
        /// </summary>
        /// <param name="entity">The entity revision object.</param>
        /// <param name="resultViewData">The viewdata.</param>
        /// <param name="depth">The depth of the traversion.</param>
        /// <param name="session">The RiaSession</param>
        protected override void CopyFromEntityRevision(RiaSession session, BlockNodeBlockOperationViewData resultViewData, object parentEntity, BlockOperationRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            //RiaReadOperation
            int childDepth = Math.Max(0, depth - 1);

            // The null-conditional chain also skips the hierarchy when the revision has no
            // Instance.
            if (sourceEntity?.Instance?.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
            }

            // Copies the same fields as the live path, but sets no owner id and queries the state
            // view without the entity type argument.
            if (sourceEntity != null)
            {
                // As in the live path, only depth 1 triggers the grandchild-count query, here
                // using the id of the revision itself.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);

                    GetGrandChildCounts(session, entityId);
                }

                resultViewData.Name = sourceEntity.Instance.Name;

                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }


                // Copy other (non related) properties to their viewdata counterparts..
                resultViewData.CurrentElementStateView = ViewDataServiceFactory.QueryViewData<CurrentElementStateViewData>(session, sourceEntity.Instance, depth, filter);
            }
        }
        #endregion

    }
}
