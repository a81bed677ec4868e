/*
 * Fills the simple view data of an activity flow final node, which has a position, a size and a
 * z-order, from either the live node or one of its revisions. Both overrides copy ZIndex,
 * IsExpanded, Width, Height, X, Y and the stereotype from the wrapped Instance. Only the
 * live-entity path assigns OwnerEntityId, from the node's activity diagram or, when no node is
 * given, from the parent entity. Each path lists its fields separately, so a field added to one
 * copy block has to be added to the other as well.
 */
namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDataServices
{
    using System;
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers;
    using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions;
    using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
    using Ixtevo.RiaFramework.RiaServices;

    public class ActivityFlowFinalNodeSimpleViewDataService : EntityAndRevisionViewDataServiceBase<ActivityFlowFinalNodeSimpleViewData, ActivityFlowFinalNode, ActivityFlowFinalNodeRevision>
    {
        /// <param name="session">Current session.</param>
        /// <param name="resultViewData">View data to fill.</param>
        /// <param name="parentEntity">Parent entity of the processed view data instance.</param>
        /// <param name="sourceEntity">Entity.</param>
        /// <param name="entityType">Type of entity.</param>
        /// <param name="depth">Recursion depth.</param>
        /// <param name="filter">Filter entities (not revisions) by this filter.</param>
        protected override void CopyFromEntity(RiaSession session, ActivityFlowFinalNodeSimpleViewData resultViewData, object parentEntity, ActivityFlowFinalNode sourceEntity, System.Type entityType, int depth, System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
        {
            // A null node skips all geometry copying, so position, size, z-order and the expanded
            // flag keep the view data's defaults.
            if (sourceEntity != null)
            {
                resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
                resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
                resultViewData.Width = sourceEntity.Instance.Width;
                resultViewData.X = sourceEntity.Instance.X;
                resultViewData.Y = sourceEntity.Instance.Y;
                resultViewData.Height = sourceEntity.Instance.Height;
                // The stereotype id and name are set together or not at all; a node without a
                // stereotype leaves both untouched.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                // The owner comes from the wrapper's ActivityDiagram, so a node attached to no
                // diagram yields no OwnerEntityId.
                if (sourceEntity.ActivityDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ActivityDiagram);
                }
            }
            else if (parentEntity != null)
            {
                // Only reached when sourceEntity is null; the parent's id is used as the owner
                // instead.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyFromEntityRevision(RiaSession session, ActivityFlowFinalNodeSimpleViewData resultViewData, object parentEntity, ActivityFlowFinalNodeRevision sourceEntity, int depth, System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
        {
            // This block mirrors the geometry and stereotype copy of the live path, but it never
            // assigns OwnerEntityId, so parentEntity has no effect for revisions.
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
