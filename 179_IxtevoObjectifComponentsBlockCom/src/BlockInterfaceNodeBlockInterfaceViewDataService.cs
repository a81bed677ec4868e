/*
 * Maps a block interface, or its revision, onto node view data for display. The view data carries
 * the custom stereotype colour, stereotype and current state details, and the operations list. It
 * also writes the name, stereotype and operations back to the entity. Operations are fetched by
 * GetItems under the Operations property name and converted by the view data factory; at depth one
 * they share grandchild counts computed from the interface's id. CopyToEntity ignores query-only
 * data, requests an automatic revision when the name changes and falls back to the global
 * BlockInterface stereotype. It then saves the interface before saving its owned operations.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
    using System;
    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
    using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
    using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// Represents a view data service.
    /// </summary>
    public class BlockInterfaceNodeBlockInterfaceViewDataService
        : EntityAndRevisionViewDataServiceBase<BlockInterfaceNodeBlockInterfaceViewData, BlockInterface, BlockInterfaceRevision>
    {

        /// <inheritdoc />
        protected override void CopyFromEntity(
            RiaSession session,
            BlockInterfaceNodeBlockInterfaceViewData resultViewData,
            object parentEntity,
            BlockInterface sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            var childDepth = Math.Max(0, depth - 1);

            if (sourceEntity != null)
            {
                // The custom colour is obtained from the wrapped instance by the helper, and only
                // when a source entity exists.
                resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.Instance, session);
            }

            // Copy values to result view data
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;

                // Grandchild counts are gathered only at depth 1 and handed to the operations
                // query; at any other depth the collection query receives null.
                if (depth == 1)
                {
                    EntityId grandChildId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, grandChildId);
                }

                resultViewData.Name = sourceEntity.Instance.Name;

                // Stereotype id and name are filled only when a stereotype is set; otherwise both
                // fields keep their previous values.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                // Icon, id and name all come from the same current state, and all three are left
                // untouched when the instance has no current state.
                if (sourceEntity.Instance.CurrentState != null)
                {
                    resultViewData.CurrentStateIcon = sourceEntity.Instance.CurrentState.Icon;
                    resultViewData.CurrentStateId = EntityService.GetEntityId(session, sourceEntity.Instance.CurrentState);
                    resultViewData.CurrentStateName = sourceEntity.Instance.CurrentState.Name;
                }

                // GetItems receives the Operations property name together with the filter list,
                // and the resulting items are converted at the same depth as the interface itself.
                var items = GetItems(session, sourceEntity.Operations, nameof(BlockInterfaceNodeBlockInterfaceViewData.Operations), filter);
                resultViewData.Operations = ViewDataServiceFactory.QueryViewDataCollection<BlockInterfaceNodeBlockInterfaceOperationViewData>(session, items, depth, filter, grandChildCounts);

                // Owner id prefers the package and falls back to the pattern; with neither,
                // OwnerEntityId is not changed.
                if (sourceEntity.Package != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
                }
                else if (sourceEntity.ParentAsPattern != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }

        }

        /// <inheritdoc />
        protected override void CopyToEntity(RiaSession session, BlockInterface targetEntity, BlockInterfaceNodeBlockInterfaceViewData sourceViewData)
        {
            // Query-only view data leaves the entity, including its operations, unchanged and
            // unsaved.
            if (sourceViewData.IsQueryOnly)
            {
                return;
            }

            // The comparison runs before the name is overwritten, so an automatic revision is
            // requested on a rename and deferred until the transaction commits.
            if (targetEntity.Name != sourceViewData.Name)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, targetEntity);
            }

            // A missing stereotype id is replaced by the id of the global stereotype named
            // BlockInterface, and that id is also written back into the view data.
            if (sourceViewData.StereoTypeId == null)
            {
                sourceViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("BlockInterface"));
            }

            targetEntity.Instance.Name = sourceViewData.Name;
            targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            // The interface is saved before SaveOwnedEntityList reconciles its Operations
            // collection with the operations in the view data.
            session.SaveOrUpdate(targetEntity);

            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.Operations, sourceViewData.Operations);
        }

        /// <inheritdoc />
        protected override BlockInterface CreateEntity(RiaSession session, object parentEntity)
        {
            BlockInterface blockInterface = null;
            // Parent types are tried in order: package, pattern, element, then wrapper; a parent
            // matching none of them yields null.
            if (parentEntity is IPackage package)
            {
                blockInterface = new BlockInterface(session) { Package = package };
            }
            else if (parentEntity is Pattern pattern)
            {
                blockInterface = new BlockInterface(session) { ParentAsPattern = pattern };
            }
            else if (parentEntity is IElement element)
            {
                blockInterface = new BlockInterface(session);
                blockInterface.Instance.Parent = element;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped through GetInstance and the method recurses, so the new
                // interface is attached to whatever the wrapper holds.
                blockInterface = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return blockInterface;
        }

        /// <inheritdoc />
        protected override void CopyFromEntityRevision(
            RiaSession session,
            BlockInterfaceNodeBlockInterfaceViewData resultViewData,
            object parentEntity,
            BlockInterfaceRevision sourceEntity,
            int depth,
            IEnumerable<Filter> filter)
        {
            var childDepth = Math.Max(0, depth - 1);

            // The revision path mirrors CopyFromEntity, reading from the revision's instance and
            // operations, but sets no owner id and does nothing for a null revision.
            if (sourceEntity != null)
            {
                resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.Instance, session);
            }

            // Copy values to result view data
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;

                // At depth 1 grandchild counts are keyed by the revision's own entity id and
                // passed to the operations query.
                if (depth == 1)
                {
                    EntityId grandChildId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, grandChildId);
                }

                resultViewData.Name = sourceEntity.Instance.Name;

                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                if (sourceEntity.Instance.CurrentState != null)
                {
                    resultViewData.CurrentStateIcon = sourceEntity.Instance.CurrentState.Icon;
                    resultViewData.CurrentStateId = EntityService.GetEntityId(session, sourceEntity.Instance.CurrentState);
                    resultViewData.CurrentStateName = sourceEntity.Instance.CurrentState.Name;
                }

                // The revision's operations go through the same GetItems filtering and factory
                // conversion as the live entity's operations.
                var items = GetItems(session, sourceEntity.Operations, nameof(BlockInterfaceNodeBlockInterfaceViewData.Operations), filter);
                resultViewData.Operations = ViewDataServiceFactory.QueryViewDataCollection<BlockInterfaceNodeBlockInterfaceOperationViewData>(session, items, depth, filter, grandChildCounts);
            }
        }
    }
}
