/*
 * Builds a SystemContextElementLinkSimpleViewData from a ContextElementLink or a
 * ContextElementLinkRevision. The base class chooses which of the two overrides to call. Both
 * paths copy the link's waypoints string, its edge join kind and an optional stereotype reference.
 * Owner resolution exists only for live entities, which use the link's system context diagram or,
 * failing a link, the parent entity.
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
    public class SystemContextElementLinkSimpleViewDataService : EntityAndRevisionViewDataServiceBase<SystemContextElementLinkSimpleViewData, ContextElementLink, ContextElementLinkRevision>
    {
        /// <summary>
        /// Fields are copied one to one, and ids are resolved through EntityService within the
        /// given session.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, SystemContextElementLinkSimpleViewData resultViewData, object parentEntity, ContextElementLink sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
                resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;
                // Guards the dereference of StereoType.Name. A link without a stereotype leaves
                // both stereotype fields as they were.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                // A link whose SystemContextDiagram is null gets no owner id at all. The
                // parentEntity branch is an else-if on sourceEntity, not on the diagram.
                if (sourceEntity.SystemContextDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.SystemContextDiagram);
                }
            }
            else if (parentEntity != null)
            {
                // Reached only when sourceEntity is null, so a view data can still be tied to its
                // owner, for example the diagram passed as parent, without a link to copy from.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Revision path: it copies layout and stereotype but no owner id, and it does nothing when
        /// the revision is null.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, SystemContextElementLinkSimpleViewData resultViewData, object parentEntity, ContextElementLinkRevision sourceEntity, int depth, IEnumerable<Filter> filter)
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
