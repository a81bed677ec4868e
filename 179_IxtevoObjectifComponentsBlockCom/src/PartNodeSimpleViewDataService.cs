/*
 * Fills the simple view data for a part node, a diagram node with position, size, z-order and
 * expanded state, from a live node or from a revision. Both paths first derive a custom colour
 * from the stereotype of the aggregated part through StereoTypeCustomColorHelper, then copy the
 * geometry and the node's own stereotype id and name. The live path also sets the owner, either
 * the node's internal block diagram or parentEntity when there is no source node.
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
    public class PartNodeSimpleViewDataService :
        EntityAndRevisionViewDataServiceBase<PartNodeSimpleViewData, PartNode, PartNodeRevision>
    {
        protected override void CopyFromEntity(RiaSession session,
            PartNodeSimpleViewData resultViewData,
            object parentEntity,
            PartNode sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                // The colour comes from the stereotype of the aggregated part, not of the node
                // itself. When either link of BlockAggregation.Part is missing no colour is set.
                if (sourceEntity.BlockAggregation != null && sourceEntity.BlockAggregation.Part != null)
                {
                    resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.BlockAggregation.Part.Instance, session);
                }
            }

            if (sourceEntity != null)
            {
                // Geometry and display state are copied straight from the instance with no
                // conversion or clamping.
                resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
                resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
                resultViewData.Width = sourceEntity.Instance.Width;
                resultViewData.X = sourceEntity.Instance.X;
                resultViewData.Y = sourceEntity.Instance.Y;
                resultViewData.Height = sourceEntity.Instance.Height;
                // This is the node's own stereotype, separate from the part's stereotype used for
                // the colour, so id and name can come from a different stereotype than the colour.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                // The owner is the node's internal block diagram; when that is null, OwnerEntityId
                // stays unset and parentEntity is not used.
                if (sourceEntity.InternalBlockDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.InternalBlockDiagram);
                }
            }
            else
            {
                // With no source only the owner id is filled from parentEntity; colour, geometry
                // and stereotype keep their defaults.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }

        /// <summary>
        /// Copies colour, geometry and stereotype as the live path does, but sets no OwnerEntityId,
        /// and a null revision leaves the view data untouched.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session,
            PartNodeSimpleViewData resultViewData,
            object parentEntity,
            PartNodeRevision sourceEntity,
            int depth,
            IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                // The same BlockAggregation.Part chain as on the live path.
                if (sourceEntity.BlockAggregation != null && sourceEntity.BlockAggregation.Part != null)
                {
                    resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.BlockAggregation.Part.Instance, session);
                }
            }
            if (sourceEntity != null)
            {
                resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
                resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
                resultViewData.Width = sourceEntity.Instance.Width;
                resultViewData.X = sourceEntity.Instance.X;
                resultViewData.Y = sourceEntity.Instance.Y;
                resultViewData.Height = sourceEntity.Instance.Height;
                // Stereotype id and name are set together and only when the revision's instance
                // has a stereotype.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
            }
        }
    }
}
