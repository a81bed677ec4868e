/*
 * Fills a BlockInterfaceNodeSimpleViewData from either a live BlockInterfaceNode or a
 * BlockInterfaceNodeRevision, through two overrides of the generic base service. Both paths copy
 * the same values: a custom colour looked up from the linked interface, the node's z-order,
 * expanded flag, position and size, and its stereotype's id and name. Only the live-entity path
 * sets OwnerEntityId. It takes the block diagram first, then the internal block diagram, or the
 * parent entity when there is no source. Each value is written only when its source is present, so
 * a value with no source keeps whatever the view data already held.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
    /// <summary>
    /// The view data service for EntityAndRevision items of the <see cref="Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterfaceNode"/> type, i.e.
    /// items of the <see cref="Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockInterfaceNodeSimpleViewData"/> type.
    /// </summary>
    public class BlockInterfaceNodeSimpleViewDataService : EntityAndRevisionViewDataServiceBase<Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockInterfaceNodeSimpleViewData, BlockInterfaceNode, BlockInterfaceNodeRevision>
    {
        /// <summary>
        /// Copies from a live entity. The session is handed on to every id lookup and to the colour
        /// helper.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockInterfaceNodeSimpleViewData resultViewData, object parentEntity, BlockInterfaceNode sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // With no source entity, the view data gets at most an owner id, taken from the
            // parent. With no parent either, nothing is written at all.
            if (sourceEntity == null)
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                return;
            }

            // The colour is taken from the interface the node shows. With no interface, the colour
            // is left unset; a set BlockInterface must have a non-null Instance.
            if (sourceEntity.BlockInterface != null)
            {
                resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.BlockInterface.Instance, session);
            }

            // Instance is read with no null check, so the wrapper must carry a non-null Instance.
            // The six layout values are copied as they are.
            var node = sourceEntity.Instance;
            resultViewData.ZIndex = node.ZIndex;
            resultViewData.IsExpanded = node.IsExpanded;
            resultViewData.Width = node.Width;
            resultViewData.X = node.X;
            resultViewData.Y = node.Y;
            resultViewData.Height = node.Height;

            // This is a plain reference cast, so an Instance that does not implement IElement
            // throws InvalidCastException instead of skipping the stereotype.
            var element = (IElement)node;
            if (element.StereoType != null)
            {
                resultViewData.StereoTypeId = EntityService.GetEntityId(session, element.StereoType);
                resultViewData.StereoTypeName = element.StereoType.Name;
            }

            // BlockDiagram wins over InternalBlockDiagram: a node with both set gets the block
            // diagram's id, and a node with neither keeps its earlier OwnerEntityId. The
            // parentEntity is not used on this path.
            if (sourceEntity.BlockDiagram != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.BlockDiagram);
            }
            else if (sourceEntity.InternalBlockDiagram != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.InternalBlockDiagram);
            }
        }

        /// <summary>
        /// Follows the same steps as CopyFromEntity, except that OwnerEntityId is never set,
        /// whether or not a parent is given.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockInterfaceNodeSimpleViewData resultViewData, object parentEntity, BlockInterfaceNodeRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            // A null revision leaves the view data wholly untouched, even when a parent is
            // supplied.
            if (sourceEntity == null)
            {
                return;
            }

            if (sourceEntity.BlockInterface != null)
            {
                resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.BlockInterface.Instance, session);
            }

            var node = sourceEntity.Instance;
            resultViewData.ZIndex = node.ZIndex;
            resultViewData.IsExpanded = node.IsExpanded;
            resultViewData.Width = node.Width;
            resultViewData.X = node.X;
            resultViewData.Y = node.Y;
            resultViewData.Height = node.Height;

            // The revision side is cast to IElementRevision, and a failed cast throws just as on
            // the entity path.
            var element = (IElementRevision)node;
            if (element.StereoType != null)
            {
                resultViewData.StereoTypeId = EntityService.GetEntityId(session, element.StereoType);
                resultViewData.StereoTypeName = element.StereoType.Name;
            }
        }
    } // The BlockInterfaceNodeSimpleViewDataService class.
} // The Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices namespace.
