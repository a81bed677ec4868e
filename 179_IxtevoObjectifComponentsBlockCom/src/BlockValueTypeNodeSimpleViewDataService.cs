/*
 * Maps a BlockValueTypeNode, or its revision, onto a BlockValueTypeNodeSimpleViewData. Each
 * override copies the value type's custom colour, the node's six layout values and the
 * stereotype's id and name, each only when its source is present. The live path also records the
 * owning block diagram's id. When no node is given, the live path falls back to the parent's id.
 * The revision path sets no owner at all, so its OwnerEntityId is left as it was.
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
    /// The view data service for EntityAndRevision items of the <see cref="Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueTypeNode"/> type, i.e.
    /// items of the <see cref="Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockValueTypeNodeSimpleViewData"/> type.
    /// </summary>
    public class BlockValueTypeNodeSimpleViewDataService : EntityAndRevisionViewDataServiceBase<Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockValueTypeNodeSimpleViewData, BlockValueTypeNode, BlockValueTypeNodeRevision>
    {
        /// <summary>
        /// Copies from a live value-type node. Every id comes from EntityService.GetEntityId with
        /// the given session.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockValueTypeNodeSimpleViewData resultViewData, object parentEntity, BlockValueTypeNode sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // If only the parent is known, its id becomes the owner. If neither node nor parent is
            // given, the view data is left as it was.
            if (sourceEntity == null)
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                return;
            }

            // The colour is taken from the value type the node shows. Without a value type the
            // colour is left unset.
            if (sourceEntity.ValueType != null)
            {
                resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.ValueType.Instance, session);
            }

            // The layout copy needs a non-null Instance, since none of the reads are guarded.
            var node = sourceEntity.Instance;
            resultViewData.ZIndex = node.ZIndex;
            resultViewData.IsExpanded = node.IsExpanded;
            resultViewData.Width = node.Width;
            resultViewData.X = node.X;
            resultViewData.Y = node.Y;
            resultViewData.Height = node.Height;

            // The cast throws InvalidCastException when Instance does not implement IElement; it
            // never yields null.
            var element = (IElement)node;
            // Without a stereotype, neither its id nor its name is touched, so both keep earlier
            // values.
            if (element.StereoType != null)
            {
                resultViewData.StereoTypeId = EntityService.GetEntityId(session, element.StereoType);
                resultViewData.StereoTypeName = element.StereoType.Name;
            }

            // A node outside any block diagram leaves OwnerEntityId unchanged. The parent is only
            // used when the node itself is null.
            if (sourceEntity.BlockDiagram != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.BlockDiagram);
            }
        }

        /// <summary>
        /// Runs the same colour, layout and stereotype steps on a revision, without any owner
        /// assignment.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockValueTypeNodeSimpleViewData resultViewData, object parentEntity, BlockValueTypeNodeRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            // A null revision returns at once, leaving every field as it was.
            if (sourceEntity == null)
            {
                return;
            }

            if (sourceEntity.ValueType != null)
            {
                resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.ValueType.Instance, session);
            }

            var node = sourceEntity.Instance;
            resultViewData.ZIndex = node.ZIndex;
            resultViewData.IsExpanded = node.IsExpanded;
            resultViewData.Width = node.Width;
            resultViewData.X = node.X;
            resultViewData.Y = node.Y;
            resultViewData.Height = node.Height;

            // IElementRevision is the revision-side counterpart of the IElement cast on the entity
            // path.
            var element = (IElementRevision)node;
            if (element.StereoType != null)
            {
                resultViewData.StereoTypeId = EntityService.GetEntityId(session, element.StereoType);
                resultViewData.StereoTypeName = element.StereoType.Name;
            }
        }
    } // The BlockValueTypeNodeSimpleViewDataService class.
} // The Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices namespace.
