/*
 * Builds a UnitNodeSimpleViewData from a UnitNode or a UnitNodeRevision. The two overrides copy
 * the unit's custom colour, the node's z-order, expansion, position and size, and the stereotype's
 * id and name. Each value is copied only when its source is non-null. The live path also assigns
 * OwnerEntityId, from the block diagram, or from the parent entity if the node itself is null. The
 * revision path leaves the owner alone throughout.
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
    /// The view data service for EntityAndRevision items of the <see cref="Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.UnitNode"/> type, i.e.
    /// items of the <see cref="Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.UnitNodeSimpleViewData"/> type.
    /// </summary>
    public class UnitNodeSimpleViewDataService : EntityAndRevisionViewDataServiceBase<Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.UnitNodeSimpleViewData, UnitNode, UnitNodeRevision>
    {
        /// <summary>
        /// Copies from a live unit node. The session is passed to the colour helper and to every
        /// EntityService call.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.UnitNodeSimpleViewData resultViewData, object parentEntity, UnitNode sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // A null node still records its parent as owner when a parent is given, then stops
            // before any other value is written.
            if (sourceEntity == null)
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                return;
            }

            // The colour is taken from the unit the node shows. Without a unit, the colour keeps
            // its value.
            if (sourceEntity.Unit != null)
            {
                resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.Unit.Instance, session);
            }

            // Instance is dereferenced without a check, so it must be present for every non-null
            // node.
            var node = sourceEntity.Instance;
            resultViewData.ZIndex = node.ZIndex;
            resultViewData.IsExpanded = node.IsExpanded;
            resultViewData.Width = node.Width;
            resultViewData.X = node.X;
            resultViewData.Y = node.Y;
            resultViewData.Height = node.Height;

            // A plain cast: an Instance not implementing IElement throws InvalidCastException.
            var element = (IElement)node;
            if (element.StereoType != null)
            {
                // Stereotype id and name are set as a pair from one stereotype.
                resultViewData.StereoTypeId = EntityService.GetEntityId(session, element.StereoType);
                resultViewData.StereoTypeName = element.StereoType.Name;
            }

            // Only the block diagram sets the owner on this path. A node with none keeps its
            // earlier OwnerEntityId.
            if (sourceEntity.BlockDiagram != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.BlockDiagram);
            }
        }

        /// <summary>
        /// Revision version of CopyFromEntity, identical except that no owner is ever assigned.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.UnitNodeSimpleViewData resultViewData, object parentEntity, UnitNodeRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            // Nothing is written for a null revision, even when a parent is passed.
            if (sourceEntity == null)
            {
                return;
            }

            if (sourceEntity.Unit != null)
            {
                resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.Unit.Instance, session);
            }

            var node = sourceEntity.Instance;
            resultViewData.ZIndex = node.ZIndex;
            resultViewData.IsExpanded = node.IsExpanded;
            resultViewData.Width = node.Width;
            resultViewData.X = node.X;
            resultViewData.Y = node.Y;
            resultViewData.Height = node.Height;

            // Requires Instance to implement IElementRevision, or the cast throws.
            var element = (IElementRevision)node;
            if (element.StereoType != null)
            {
                resultViewData.StereoTypeId = EntityService.GetEntityId(session, element.StereoType);
                resultViewData.StereoTypeName = element.StereoType.Name;
            }
        }
    } // The UnitNodeSimpleViewDataService class.
} // The Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices namespace.
