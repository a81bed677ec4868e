/*
 * Fills a SystemContextRuleNodeSimpleViewData from a SystemContextRuleNode or its revision, with
 * the base class choosing which override to call. Both copy X, Y, Width, Height, ZIndex and
 * IsExpanded, and both copy the stereotype id and name when a stereotype is set. OwnerEntityId is
 * set only on the live path. It comes from the node's system context diagram, or from the parent
 * entity when the node is null.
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
    public class SystemContextRuleNodeSimpleViewDataService : EntityAndRevisionViewDataServiceBase<SystemContextRuleNodeSimpleViewData, SystemContextRuleNode, SystemContextRuleNodeRevision>
    {
        /// <summary>
        /// Copies one to one from sourceEntity.Instance. For example, Width 200 and Height 80 on
        /// the node become Width 200 and Height 80 in the view data.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, SystemContextRuleNodeSimpleViewData resultViewData, object parentEntity, SystemContextRuleNode sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
                resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
                resultViewData.Width = sourceEntity.Instance.Width;
                resultViewData.X = sourceEntity.Instance.X;
                resultViewData.Y = sourceEntity.Instance.Y;
                resultViewData.Height = sourceEntity.Instance.Height;
                // The null check on StereoType avoids a null dereference. Nodes without a
                // stereotype leave both stereotype fields unchanged.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                // A node with no diagram leaves OwnerEntityId untouched. The parentEntity branch
                // does not run, because sourceEntity is not null.
                if (sourceEntity.SystemContextDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.SystemContextDiagram);
                }
            }
            else if (parentEntity != null)
            {
                // With no node given, the owner id is taken from parentEntity. A null node and a
                // null parent leave resultViewData unchanged.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Same geometry and stereotype copy as CopyFromEntity, applied to the revision's Instance.
        /// It writes no owner id, and a null revision leaves everything unchanged.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, SystemContextRuleNodeSimpleViewData resultViewData, object parentEntity, SystemContextRuleNodeRevision sourceEntity, int depth, IEnumerable<Filter> filter)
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
