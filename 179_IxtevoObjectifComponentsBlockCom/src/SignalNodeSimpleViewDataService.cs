/*
 * Populates a SignalNodeSimpleViewData from a live SignalNode or from a SignalNodeRevision. Both
 * overrides take the custom colour from the linked signal, copy the node's layout values and, when
 * set, the stereotype's id and name. Ownership is resolved only for live nodes, through the block
 * diagram, or through the parent entity when the node is null. Because each assignment sits behind
 * a null check, the view data keeps its prior value for anything whose source is missing.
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
    /// The view data service for EntityAndRevision items of the <see cref="Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.SignalNode"/> type, i.e.
    /// items of the <see cref="Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.SignalNodeSimpleViewData"/> type.
    /// </summary>
    public class SignalNodeSimpleViewDataService : EntityAndRevisionViewDataServiceBase<Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.SignalNodeSimpleViewData, SignalNode, SignalNodeRevision>
    {
        /// <summary>
        /// Copies from a live signal node, using the session for the colour lookup and for each id
        /// lookup.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.SignalNodeSimpleViewData resultViewData, object parentEntity, SignalNode sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Without a node the only possible output is the parent's id as owner. Nothing else is
            // set.
            if (sourceEntity == null)
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                return;
            }

            // The colour is taken from the signal the node shows. Without a signal the colour is
            // left unset.
            if (sourceEntity.Signal != null)
            {
                resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.Signal.Instance, session);
            }

            // The layout values are read straight from Instance, so Instance must not be null.
            var node = sourceEntity.Instance;
            resultViewData.ZIndex = node.ZIndex;
            resultViewData.IsExpanded = node.IsExpanded;
            resultViewData.Width = node.Width;
            resultViewData.X = node.X;
            resultViewData.Y = node.Y;
            resultViewData.Height = node.Height;

            // The cast to IElement throws InvalidCastException for an Instance of another type.
            var element = (IElement)node;
            if (element.StereoType != null)
            {
                // Both stereotype fields are filled from the same non-null stereotype, or neither
                // is.
                resultViewData.StereoTypeId = EntityService.GetEntityId(session, element.StereoType);
                resultViewData.StereoTypeName = element.StereoType.Name;
            }

            // With no BlockDiagram the owner id is not overwritten, and parentEntity does not
            // stand in for it.
            if (sourceEntity.BlockDiagram != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.BlockDiagram);
            }
        }

        /// <summary>
        /// Same colour, layout and stereotype steps for a revision, with no owner assignment on any
        /// path.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.SignalNodeSimpleViewData resultViewData, object parentEntity, SignalNodeRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            // A null revision ends the call with the view data untouched.
            if (sourceEntity == null)
            {
                return;
            }

            if (sourceEntity.Signal != null)
            {
                resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.Signal.Instance, session);
            }

            var node = sourceEntity.Instance;
            resultViewData.ZIndex = node.ZIndex;
            resultViewData.IsExpanded = node.IsExpanded;
            resultViewData.Width = node.Width;
            resultViewData.X = node.X;
            resultViewData.Y = node.Y;
            resultViewData.Height = node.Height;

            // Cast to the revision interface; an Instance not implementing IElementRevision
            // throws.
            var element = (IElementRevision)node;
            if (element.StereoType != null)
            {
                resultViewData.StereoTypeId = EntityService.GetEntityId(session, element.StereoType);
                resultViewData.StereoTypeName = element.StereoType.Name;
            }
        }
    } // The SignalNodeSimpleViewDataService class.
} // The Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices namespace.
