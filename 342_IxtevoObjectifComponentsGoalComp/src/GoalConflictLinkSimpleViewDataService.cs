/*
 * Fills a GoalConflictLinkSimpleViewData from either a live GoalConflictLink or a
 * GoalConflictLinkRevision, through two overrides of the generic base class. Both copy the link's
 * drawing state, its waypoints string and edge join kind, and the id and name of its stereotype.
 * Only the live-entity path sets OwnerEntityId, taking it from the goal diagram. When there is no
 * source link, it takes the owner from the parent entity instead.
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
    public class GoalConflictLinkSimpleViewDataService : EntityAndRevisionViewDataServiceBase<GoalConflictLinkSimpleViewData, GoalConflictLink, GoalConflictLinkRevision>
    {
        /// <summary>
        /// Writes only into resultViewData, and any field whose source value is missing is left
        /// unchanged rather than cleared.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, GoalConflictLinkSimpleViewData resultViewData, object parentEntity, GoalConflictLink sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
                resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;
                // The stereotype is optional, so this check avoids reading Name from null. Without
                // a stereotype, StereoTypeId and StereoTypeName keep whatever they held.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                // If the link has no goal diagram, OwnerEntityId stays unchanged. parentEntity is
                // not consulted here, because the fallback below runs only when sourceEntity is
                // null.
                if (sourceEntity.GoalDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.GoalDiagram);
                }
            }
            else if (parentEntity != null)
            {
                // Example: a null link passed with a diagram as parentEntity yields that diagram's
                // id as OwnerEntityId.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Copies the same link fields as CopyFromEntity but never sets OwnerEntityId. A null
        /// revision returns with resultViewData untouched.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, GoalConflictLinkSimpleViewData resultViewData, object parentEntity, GoalConflictLinkRevision sourceEntity, int depth, IEnumerable<Filter> filter)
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
