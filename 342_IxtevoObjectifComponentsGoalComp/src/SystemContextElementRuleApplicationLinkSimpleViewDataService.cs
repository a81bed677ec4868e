/*
 * Copies a ContextElementRuleApplicationLink, or its revision, into a
 * SystemContextElementRuleApplicationLinkSimpleViewData. The base class decides whether the live
 * or revision override runs. Each copies the waypoints string, the edge join kind and, if present,
 * the stereotype id and name. The live path also records the owning system context diagram. When
 * the link itself is absent, it records the parent entity as owner.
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
    public class SystemContextElementRuleApplicationLinkSimpleViewDataService : EntityAndRevisionViewDataServiceBase<SystemContextElementRuleApplicationLinkSimpleViewData, ContextElementRuleApplicationLink, ContextElementRuleApplicationLinkRevision>
    {
        /// <summary>
        /// Only assigns into resultViewData, so values not reached by a branch keep their prior
        /// contents.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, SystemContextElementRuleApplicationLinkSimpleViewData resultViewData, object parentEntity, ContextElementRuleApplicationLink sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
                resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;
                // Skips both stereotype fields when the link has no stereotype, which avoids
                // reading Name from null.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                // A null SystemContextDiagram leaves OwnerEntityId as it was. parentEntity is not
                // used as a substitute in that case.
                if (sourceEntity.SystemContextDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.SystemContextDiagram);
                }
            }
            else if (parentEntity != null)
            {
                // The fallback for a missing link is to use parentEntity's id as owner. A null
                // link with a null parent changes nothing.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Sets the same layout and stereotype fields from the revision as CopyFromEntity does from
        /// the entity. OwnerEntityId is not set here, and a null revision is a no-op.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, SystemContextElementRuleApplicationLinkSimpleViewData resultViewData, object parentEntity, ContextElementRuleApplicationLinkRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
                resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
            }
        }
    }
}
