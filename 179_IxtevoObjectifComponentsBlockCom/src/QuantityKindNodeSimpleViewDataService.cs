/*
 * Fills the simple view data for a quantity kind node, a diagram node with position, size, z-order
 * and expanded state, from a live node or from a revision. Both paths take a custom colour from
 * the node's QuantityKind through StereoTypeCustomColorHelper, then copy the geometry and the
 * node's own stereotype id and name. The live path also sets the owner to the node's block
 * diagram, or to parentEntity when there is no source node.
 */
#region

using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

#endregion

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
    public class QuantityKindNodeSimpleViewDataService :
        EntityAndRevisionViewDataServiceBase<QuantityKindNodeSimpleViewData, QuantityKindNode, QuantityKindNodeRevision>
    {
        protected override void CopyFromEntity(RiaSession session,
            QuantityKindNodeSimpleViewData resultViewData,
            object parentEntity,
            QuantityKindNode sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            if (sourceEntity != null && sourceEntity.QuantityKind != null)
            {
                // The custom colour is read only when the node has a QuantityKind; otherwise
                // it keeps the view data's default.
                resultViewData.StereoTypeCustomColor =
                    StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.QuantityKind.Instance, session);
            }

            if (sourceEntity != null)
            {
                // Geometry is copied even when QuantityKind is null, so a node without one still
                // gets its position and size but no custom colour.
                resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
                resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
                resultViewData.Width = sourceEntity.Instance.Width;
                resultViewData.X = sourceEntity.Instance.X;
                resultViewData.Y = sourceEntity.Instance.Y;
                resultViewData.Height = sourceEntity.Instance.Height;
                // The node's own stereotype supplies id and name; it need not be the one that gave
                // the colour, which comes from the QuantityKind.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                // The owner is the node's block diagram; when that is null, OwnerEntityId stays
                // unset and parentEntity is not used as a fallback.
                if (sourceEntity.BlockDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.BlockDiagram);
                }
            }
            else
            {
                // With no source only the owner id is filled from parentEntity; all other fields
                // keep their defaults.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }

        /// <summary>
        /// Copies colour, geometry and stereotype as the live path does, but never sets
        /// OwnerEntityId, and a null revision changes nothing.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session,
            QuantityKindNodeSimpleViewData resultViewData,
            object parentEntity,
            QuantityKindNodeRevision sourceEntity,
            int depth,
            IEnumerable<Filter> filter)
        {
            if (sourceEntity != null && sourceEntity.QuantityKind != null)
            {
                // As on the live path, this is skipped if the revision's QuantityKind is null.
                resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.QuantityKind.Instance, session);
            }
            // Geometry and stereotype are copied for any non-null revision, whether or not it has
            // a QuantityKind.
            if (sourceEntity != null)
            {
                resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
                resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
                resultViewData.Width = sourceEntity.Instance.Width;
                resultViewData.X = sourceEntity.Instance.X;
                resultViewData.Y = sourceEntity.Instance.Y;
                resultViewData.Height = sourceEntity.Instance.Height;
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
            }
        }
    }
}
