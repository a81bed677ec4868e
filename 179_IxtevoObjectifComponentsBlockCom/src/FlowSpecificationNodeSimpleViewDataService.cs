/*
 * Turns a FlowSpecificationNode, or a revision of one, into a FlowSpecificationNodeSimpleViewData.
 * The entity and revision overrides share one sequence: colour from the linked flow specification,
 * then z-order, expanded flag, position and size from the node, then the stereotype's id and name.
 * The entity path ends by setting OwnerEntityId from the block diagram. Before that, it handles a
 * null node by using the parent's id instead. Values whose source is null are skipped, never
 * cleared.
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
    /// The view data service for EntityAndRevision items of the <see cref="Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowSpecificationNode"/> type, i.e.
    /// items of the <see cref="Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.FlowSpecificationNodeSimpleViewData"/> type.
    /// </summary>
    public class FlowSpecificationNodeSimpleViewDataService : EntityAndRevisionViewDataServiceBase<Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.FlowSpecificationNodeSimpleViewData, FlowSpecificationNode, FlowSpecificationNodeRevision>
    {
        /// <summary>
        /// Copies from a live node, resolving ids and the colour through the given session.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.FlowSpecificationNodeSimpleViewData resultViewData, object parentEntity, FlowSpecificationNode sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Null node: the owner is taken from parentEntity when there is one. In both cases the
            // method returns before any other value is written.
            if (sourceEntity == null)
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                return;
            }

            // The colour is taken from the flow specification behind the node. Without a
            // flow specification the colour is left unset.
            if (sourceEntity.FlowSpecification != null)
            {
                resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.FlowSpecification.Instance, session);
            }

            // No null guard on Instance, so every wrapper reaching this point must have one.
            var node = sourceEntity.Instance;
            resultViewData.ZIndex = node.ZIndex;
            resultViewData.IsExpanded = node.IsExpanded;
            resultViewData.Width = node.Width;
            resultViewData.X = node.X;
            resultViewData.Y = node.Y;
            resultViewData.Height = node.Height;

            // A failed cast to IElement throws InvalidCastException instead of leaving the
            // stereotype unset.
            var element = (IElement)node;
            if (element.StereoType != null)
            {
                // Id and name come from the same stereotype, so they always describe one object.
                resultViewData.StereoTypeId = EntityService.GetEntityId(session, element.StereoType);
                resultViewData.StereoTypeName = element.StereoType.Name;
            }

            // Only BlockDiagram supplies the owner here. Without it the owner id stays as it was,
            // even if a parent was passed.
            if (sourceEntity.BlockDiagram != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.BlockDiagram);
            }
        }

        /// <summary>
        /// Revision counterpart of CopyFromEntity: the same copies, but OwnerEntityId is never
        /// written.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.FlowSpecificationNodeSimpleViewData resultViewData, object parentEntity, FlowSpecificationNodeRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            // Returns with nothing written when there is no revision.
            if (sourceEntity == null)
            {
                return;
            }

            if (sourceEntity.FlowSpecification != null)
            {
                resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.FlowSpecification.Instance, session);
            }

            var node = sourceEntity.Instance;
            resultViewData.ZIndex = node.ZIndex;
            resultViewData.IsExpanded = node.IsExpanded;
            resultViewData.Width = node.Width;
            resultViewData.X = node.X;
            resultViewData.Y = node.Y;
            resultViewData.Height = node.Height;

            // The revision path needs Instance to implement IElementRevision, or the cast throws.
            var element = (IElementRevision)node;
            if (element.StereoType != null)
            {
                resultViewData.StereoTypeId = EntityService.GetEntityId(session, element.StereoType);
                resultViewData.StereoTypeName = element.StereoType.Name;
            }
        }
    } // The FlowSpecificationNodeSimpleViewDataService class.
} // The Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices namespace.
