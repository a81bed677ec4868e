/*
 * Turns a ContextRuleApplicationLink, or a revision of it, into a
 * SystemContextRuleApplicationLinkSimpleViewData. Both overrides copy the link's waypoints string
 * and edge join kind, plus the stereotype id and name when a stereotype is present. The
 * live-entity override also fills OwnerEntityId from the link's system context diagram, or from
 * the parent entity when no link is given. The revision override fills no owner.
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
    public class SystemContextRuleApplicationLinkSimpleViewDataService : EntityAndRevisionViewDataServiceBase<SystemContextRuleApplicationLinkSimpleViewData, ContextRuleApplicationLink, ContextRuleApplicationLinkRevision>
    {
        /// <summary>
        /// Each assignment overwrites a view-data field. Branches that do not run leave the
        /// corresponding fields unchanged.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, SystemContextRuleApplicationLinkSimpleViewData resultViewData, object parentEntity, ContextRuleApplicationLink sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
                resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;
                // A missing stereotype is allowed. This guard keeps Name from being read on null
                // and leaves StereoTypeId and StereoTypeName as they were.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                // If SystemContextDiagram is null, OwnerEntityId is not written and parentEntity
                // is ignored, because the else-if tests sourceEntity.
                if (sourceEntity.SystemContextDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.SystemContextDiagram);
                }
            }
            else if (parentEntity != null)
            {
                // Only a null link reaches this line. A diagram passed as parentEntity then
                // becomes the owner.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Copies layout and stereotype from the revision's Instance with no owner id. A null
        /// revision leaves the result as it was.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, SystemContextRuleApplicationLinkSimpleViewData resultViewData, object parentEntity, ContextRuleApplicationLinkRevision sourceEntity, int depth, IEnumerable<Filter> filter)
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
