/*
 * Builds a BlockNodeSimpleViewData either from a live BlockNode or from a BlockNodeRevision. Both
 * overrides write the colour of the linked block, the node's layout (z-order, expanded flag, X, Y,
 * width, height) and, when a stereotype is attached, its id and name. OwnerEntityId comes from the
 * block diagram for a live node, or from the parent entity when no node is given. The revision
 * path never sets an owner. Every assignment is guarded by a null check on its source, except the
 * layout copy, which requires Instance to be present.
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
    /// The view data service for EntityAndRevision items of the <see cref="Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockNode"/> type, i.e.
    /// items of the <see cref="Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockNodeSimpleViewData"/> type.
    /// </summary>
    public class BlockNodeSimpleViewDataService : EntityAndRevisionViewDataServiceBase<Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockNodeSimpleViewData, BlockNode, BlockNodeRevision>
    {
        /// <summary>
        /// Copies from a live node, passing the session to the colour helper and to every
        /// EntityService.GetEntityId call.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockNodeSimpleViewData resultViewData, object parentEntity, BlockNode sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // A missing node still yields an owner when a parent exists, so the view data can be
            // tied to its container. Otherwise the method writes nothing.
            if (sourceEntity == null)
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                return;
            }

            // The colour comes from the block the node shows, not from the node itself. Without a
            // block the colour is left unset; a set Block must have a non-null Instance.
            if (sourceEntity.Block != null)
            {
                resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.Block.Instance, session);
            }

            // The node's Instance is dereferenced directly, so a wrapper with a null Instance
            // throws NullReferenceException here.
            var node = sourceEntity.Instance;
            resultViewData.ZIndex = node.ZIndex;
            resultViewData.IsExpanded = node.IsExpanded;
            resultViewData.Width = node.Width;
            resultViewData.X = node.X;
            resultViewData.Y = node.Y;
            resultViewData.Height = node.Height;

            // A reference cast: an Instance not implementing IElement throws InvalidCastException.
            var element = (IElement)node;
            // StereoTypeId and StereoTypeName are written together or not at all.
            if (element.StereoType != null)
            {
                resultViewData.StereoTypeId = EntityService.GetEntityId(session, element.StereoType);
                resultViewData.StereoTypeName = element.StereoType.Name;
            }

            // The owner comes only from BlockDiagram. With no diagram, OwnerEntityId keeps its
            // prior value, and parentEntity is not used as a fallback on this path.
            if (sourceEntity.BlockDiagram != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.BlockDiagram);
            }
        }

        /// <summary>
        /// Mirrors CopyFromEntity on a revision, but sets no OwnerEntityId in any case.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockNodeSimpleViewData resultViewData, object parentEntity, BlockNodeRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            // With a null revision the view data is returned unchanged, with no parent lookup.
            if (sourceEntity == null)
            {
                return;
            }

            if (sourceEntity.Block != null)
            {
                resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.Block.Instance, session);
            }

            var node = sourceEntity.Instance;
            resultViewData.ZIndex = node.ZIndex;
            resultViewData.IsExpanded = node.IsExpanded;
            resultViewData.Width = node.Width;
            resultViewData.X = node.X;
            resultViewData.Y = node.Y;
            resultViewData.Height = node.Height;

            // The revision's Instance is cast to IElementRevision to reach its stereotype, and a
            // non-matching Instance throws InvalidCastException.
            var element = (IElementRevision)node;
            if (element.StereoType != null)
            {
                resultViewData.StereoTypeId = EntityService.GetEntityId(session, element.StereoType);
                resultViewData.StereoTypeName = element.StereoType.Name;
            }
        }
    } // The BlockNodeSimpleViewDataService class.
} // The Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices namespace.
