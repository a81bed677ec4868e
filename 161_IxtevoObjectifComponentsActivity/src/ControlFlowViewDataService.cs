/*
 * Maps ControlFlow entities, which link a source activity to a target activity, to
 * ControlFlowViewData and back. CopyFromEntity copies the relationship type, loop-back flag and
 * delay, plus the source activity's id and its project's id and scheduling precision. CopyToEntity
 * writes these back. It resolves changed references by id, uses version-aware id comparison to
 * raise a multi-user conflict, and pushes the precision onto the project only when both references
 * are unchanged. CreateEntity makes a new flow that targets the parent activity.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    public class ControlFlowViewDataService : EntityViewDataServiceBase<ControlFlowViewData, ControlFlow>
    {
        protected override void CopyFromEntity(
          RiaSession session,
          ControlFlowViewData resultViewData,
          object parentEntity,
          ControlFlow sourceEntity,
          Type entityType,
          int depth,
          IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.RelationshipType = sourceEntity.RelationshipType;
                resultViewData.IsLoopBack = sourceEntity.IsLoopBack;
                resultViewData.DelayDuration = sourceEntity.DelayDuration;
                resultViewData.DelayDurationUnit = sourceEntity.DelayDurationUnit;
                // The project fields are filled only when the flow has a source activity and that
                // activity has a project.
                if (sourceEntity.SourceActivity != null)
                {
                    if (sourceEntity.SourceActivity.Project != null)
                    {
                        resultViewData.ProjectId =
                          EntityService.GetEntityId(session, sourceEntity.SourceActivity.Project);
                        resultViewData.ProjectSchedulingPrecision = sourceEntity.SourceActivity.Project
                                                                                .SchedulingPrecision;
                    }

                    resultViewData.SourceActivityId =
                      EntityService.GetEntityId(session, sourceEntity.SourceActivity);
                }

                // Without an Owner, OwnerEntityId stays unset.
                if (sourceEntity.Owner == null)
                    return;
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
            }
            else
            {
                if (parentEntity == null)
                    return;
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(
          RiaSession session,
          ControlFlow targetEntity,
          ControlFlowViewData sourceViewData)
        {
            targetEntity.RelationshipType = sourceViewData.RelationshipType;
            targetEntity.IsLoopBack = sourceViewData.IsLoopBack;
            targetEntity.DelayDuration = sourceViewData.DelayDuration;
            targetEntity.DelayDurationUnit = sourceViewData.DelayDurationUnit;
            // The entity's current source activity id, or null if it has none, is compared with
            // the id sent in the view data.
            EntityId sourceActivityId = targetEntity.SourceActivity == null
                                  ? null
                                  : EntityService.GetEntityId(session, targetEntity.SourceActivity);
            // There are three cases. A null id clears the link. An id for a different entity,
            // ignoring version, loads that activity. The same entity must match in version, and
            // then its project is updated.
            if (sourceViewData.SourceActivityId == null)
            {
                targetEntity.SourceActivity = null;
            }
            else if (!sourceViewData.SourceActivityId.EqualsIgnoreVersion(sourceActivityId))
            {
                targetEntity.SourceActivity =
                  EntityService.QueryEntity<Activity>(session, sourceViewData.SourceActivityId);
            }
            else
            {
                // Same entity but a different version means the activity changed after the view
                // data was read, so an EntityVersionConflict is raised.
                if (!(sourceActivityId == sourceViewData.SourceActivityId))
                    throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
                // The project reference follows the same three-way pattern as the source activity.
                EntityId projectId = targetEntity.SourceActivity.Project == null
                               ? null
                               : EntityService.GetEntityId(session, targetEntity.SourceActivity.Project);
                if (sourceViewData.ProjectId == null)
                {
                    targetEntity.SourceActivity.Project = null;
                }
                else if (!sourceViewData.ProjectId.EqualsIgnoreVersion(projectId))
                {
                    targetEntity.SourceActivity.Project =
                      EntityService.QueryEntity<Project>(session, sourceViewData.ProjectId);
                }
                else
                {
                    if (!(projectId == sourceViewData.ProjectId))
                        throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
                    // Scheduling precision is written only when the project reference is unchanged
                    // and its version matches. When the project is replaced or cleared, the
                    // precision in the view data is ignored.
                    targetEntity.SourceActivity.Project.SchedulingPrecision =
                      sourceViewData.ProjectSchedulingPrecision;
                    session.SaveOrUpdate(targetEntity.SourceActivity.Project);
                }

                // The source activity is saved only in the unchanged-activity case, after any
                // change to its project.
                session.SaveOrUpdate(targetEntity.SourceActivity);
            }

            // The flow itself is saved last in every case.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// A parent Activity becomes the flow's TargetActivity. The source activity is set later
        /// through CopyToEntity. An IElement parent owns the flow, a wrapper is unwrapped and
        /// retried, and any other type yields null.
        /// </summary>
        protected override ControlFlow CreateEntity(RiaSession session, object parentEntity)
        {
            ControlFlow entity = null;
            if (parentEntity is Activity)
            {
                Activity activity = (Activity)parentEntity;
                entity = new ControlFlow();
                entity.TargetActivity = activity;
            }
            else if (parentEntity is IElement)
            {
                IElement element = (IElement)parentEntity;
                entity = new ControlFlow();
                element.AddItemToOwnedElements(entity);
            }
            else if (typeof(Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
                entity = this.CreateEntity(session, ((Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper)parentEntity).GetInstance());
            return entity;
        }
    }
}
