/*
 * Fills a view-data record for an activity diagram node from either a live activity diagram or one
 * of its revisions. Both paths copy the name, plus the stereotype id and name when a stereotype is
 * set, with ids looked up through EntityService.GetEntityId for the given session. Only the live
 * path sets the owner id, from the diagram's activity or, when there is no source entity, from the
 * parent entity.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDataServices
{
    public class ActivityDiagramNodeActivityDiagramViewDataService : Ixtevo.RiaFramework.RiaServices.EntityAndRevisionViewDataServiceBase<Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas.ActivityDiagramNodeActivityDiagramViewData, Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram, Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityDiagramRevision>
    {
        /// <summary>
        /// Copies entity to view data (<see cref="ActivityDiagramNodeActivityDiagramViewData" />, <see cref="ActivityDiagram" />).
        /// </summary>
        protected override void CopyFromEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas.ActivityDiagramNodeActivityDiagramViewData resultViewData, System.Object parentEntity, Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram sourceEntity, System.Type entityType, Int32 depth, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
        {
            // With no source entity, only the owner id can be filled, from parentEntity; name and
            // stereotype fields keep whatever values resultViewData already holds.
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Instance.Name;
                // Both stereotype fields are set together or not at all, so a diagram without a
                // stereotype leaves them untouched rather than cleared.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                // If Activity is null the owner id stays unset; parentEntity is not used, since
                // the else branch runs only when sourceEntity is null.
                if (sourceEntity.Activity != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Activity);
            }
            else if (parentEntity != null)
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
        }

        /// <summary>
        /// Copies entity revision to view data (<see cref="ActivityDiagramNodeActivityDiagramViewData" />, <see cref="ActivityDiagramRevision" />).
        /// </summary>
        protected override void CopyFromEntityRevision(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas.ActivityDiagramNodeActivityDiagramViewData resultViewData, System.Object parentEntity, Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityDiagramRevision sourceEntity, Int32 depth, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
        {
            // Unlike CopyFromEntity, a null revision leaves resultViewData untouched, and the
            // owner id is never set here, whatever parentEntity holds.
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Instance.Name;
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
            }
        }
    }
}
