/*
 * Fills the simple view data of an activity object link from either a live link or one of its
 * revisions. Both overrides copy the waypoint string, the edge join kind and the stereotype id and
 * name from the wrapped Instance. Only the live-entity path resolves an owner: the link's activity
 * diagram when present, or the parent entity when no link is supplied.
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

    public class ActivityObjectLinkSimpleViewDataService : EntityAndRevisionViewDataServiceBase<ActivityObjectLinkSimpleViewData, ActivityObjectLink, ActivityObjectLinkRevision>
    {
        /// <param name="session">Current session.</param>
        /// <param name="resultViewData">View data to fill.</param>
        /// <param name="parentEntity">Parent entity of the processed view data instance.</param>
        /// <param name="sourceEntity">Entity.</param>
        /// <param name="entityType">Type of entity.</param>
        /// <param name="depth">Recursion depth.</param>
        /// <param name="filter">Filter entities (not revisions) by this filter.</param>
        protected override void CopyFromEntity(RiaSession session, ActivityObjectLinkSimpleViewData resultViewData, object parentEntity, ActivityObjectLink sourceEntity, System.Type entityType, int depth, System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
        {
            // A null link copies nothing of its own; the only possible assignment is the owner id
            // from parentEntity in the else branch.
            if (sourceEntity != null)
            {
                resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
                resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;
                // Without a stereotype both stereotype fields stay at their defaults instead of
                // being cleared.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                // The owner is taken from the wrapper's ActivityDiagram; if it is null,
                // OwnerEntityId is left unset.
                if (sourceEntity.ActivityDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ActivityDiagram);
                }
            }
            else if (parentEntity != null)
            {
                // With no link but a parent present, the parent's id fills OwnerEntityId.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyFromEntityRevision(RiaSession session, ActivityObjectLinkSimpleViewData resultViewData, object parentEntity, ActivityObjectLinkRevision sourceEntity, int depth, System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
        {
            // Revisions get the waypoint, join kind and stereotype values only; no owner id is set
            // on this path.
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
