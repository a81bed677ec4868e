/*
 * Maps a SystemContextElementNode, or a revision of one, onto a
 * SystemContextElementNodeSimpleViewData for display. Both overrides copy the node's box geometry
 * (X, Y, Width, Height), its ZIndex and its IsExpanded flag, plus the stereotype id and name when
 * a stereotype is set. Only CopyFromEntity fills OwnerEntityId. It uses the node's system context
 * diagram, or the parent entity when no node is given.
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
    public class SystemContextElementNodeSimpleViewDataService : EntityAndRevisionViewDataServiceBase<SystemContextElementNodeSimpleViewData, SystemContextElementNode, SystemContextElementNodeRevision>
    {
        /// <summary>
        /// Geometry fields are copied as is, with no scaling or validation. For example, a node at
        /// X 40, Y 20 with Width 120 and Height 60 shows the same four numbers in the view data.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, SystemContextElementNodeSimpleViewData resultViewData, object parentEntity, SystemContextElementNode sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
                resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
                resultViewData.Width = sourceEntity.Instance.Width;
                resultViewData.X = sourceEntity.Instance.X;
                resultViewData.Y = sourceEntity.Instance.Y;
                resultViewData.Height = sourceEntity.Instance.Height;
                // StereoType may be null. Checking it first prevents a null dereference on Name
                // and leaves StereoTypeId and StereoTypeName unchanged.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                // The owner is the system context diagram. If the node has none, OwnerEntityId is
                // left untouched, since the parent fallback applies only to a null node.
                if (sourceEntity.SystemContextDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.SystemContextDiagram);
                }
            }
            else if (parentEntity != null)
            {
                // With no node to copy, only the owner is filled, using the id of parentEntity in
                // this session. Layout and stereotype fields stay unchanged.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Mirrors the geometry and stereotype copy of CopyFromEntity from the revision's Instance.
        /// It sets no owner id and does nothing for a null revision.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, SystemContextElementNodeSimpleViewData resultViewData, object parentEntity, SystemContextElementNodeRevision sourceEntity, int depth, IEnumerable<Filter> filter)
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
