/*
 * Produces a SystemContextPlannedSystemNodeSimpleViewData from a PlannedSystemNode or a
 * PlannedSystemNodeRevision. The base class calls one of the two overrides. Both copy position (X,
 * Y), size (Width, Height), stacking order (ZIndex) and the IsExpanded flag, and both copy the
 * stereotype id and name when a stereotype exists. Only the live-entity override sets
 * OwnerEntityId. It uses the node's system context diagram, or the parent entity if no node was
 * supplied.
 */
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
    public class SystemContextPlannedSystemNodeSimpleViewDataService : EntityAndRevisionViewDataServiceBase<SystemContextPlannedSystemNodeSimpleViewData, PlannedSystemNode, PlannedSystemNodeRevision>
    {
        /// <summary>
        /// Values move across unchanged. A node with ZIndex 3 and IsExpanded false gives view data
        /// with ZIndex 3 and IsExpanded false.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, SystemContextPlannedSystemNodeSimpleViewData resultViewData, object parentEntity, PlannedSystemNode sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
                resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
                resultViewData.Width = sourceEntity.Instance.Width;
                resultViewData.X = sourceEntity.Instance.X;
                resultViewData.Y = sourceEntity.Instance.Y;
                resultViewData.Height = sourceEntity.Instance.Height;
                // Without this check, a node lacking a stereotype would fail on StereoType.Name.
                // With the check, the stereotype fields simply keep their earlier values.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                // When the node has no diagram, no owner id is written. The parent branch below is
                // not a fallback for this case.
                if (sourceEntity.SystemContextDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.SystemContextDiagram);
                }
            }
            else if (parentEntity != null)
            {
                // Used when sourceEntity is null: the owner becomes parentEntity's id, and no
                // geometry or stereotype is copied.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Reads the same fields from the revision's Instance. It leaves OwnerEntityId alone, and
        /// it leaves resultViewData unchanged when the revision is null.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, SystemContextPlannedSystemNodeSimpleViewData resultViewData, object parentEntity, PlannedSystemNodeRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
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
