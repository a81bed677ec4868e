/*
 * Maps goal-and-relationship entities and their revisions to view data and back. Related entities
 * cross this boundary as ids: EntityService.GetEntityId is used when reading and
 * EntityService.QueryEntity when writing. CopyFromEntity and CopyFromEntityRevision read the name,
 * the stereotype and the source and target goals; only the entity path also fills the owner id.
 * CreateEntity builds a new entity under a Goal or an element. CopyToEntity then writes the view
 * data onto that entity and saves it through the session.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
    public class GoalAndRelationshipViewDataService : EntityAndRevisionViewDataServiceBase<GoalAndRelationshipViewData, GoalAndRelationship, GoalAndRelationshipRevision>
    {
        /// <summary>
        /// A null reference on the entity leaves the matching view data field untouched, so it
        /// keeps its earlier value. When sourceEntity is null (not stored yet), only OwnerEntityId
        /// is set, and it comes from parentEntity. If both are null, nothing is written. The
        /// entityType, depth and filter parameters are not used here.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, GoalAndRelationshipViewData resultViewData, object parentEntity, GoalAndRelationship sourceEntity,
                                               Type entityType, int depth, IEnumerable<Filter> filter) {
            if (sourceEntity != null) {
                resultViewData.Name = sourceEntity.Instance.Name;

                if (sourceEntity.Instance.StereoType != null) {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                if (sourceEntity.TargetGoal != null) {
                    resultViewData.TargetGoalId = EntityService.GetEntityId(session, sourceEntity.TargetGoal);
                }

                if (sourceEntity.SourceGoal != null) {
                    resultViewData.SourceGoalId = EntityService.GetEntityId(session, sourceEntity.SourceGoal);
                }

                if (sourceEntity.Goal != null) {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Goal);
                }

            } else if (parentEntity != null) {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, GoalAndRelationship targetEntity, GoalAndRelationshipViewData sourceViewData) {

            // Query-only view data changes nothing and saves nothing. It returns before the
            // stereotype default below can alter the view data.
            if (sourceViewData.IsQueryOnly == true) {
                return;
            }

            // A missing stereotype id defaults to the global stereotype named
            // "GoalAndRelationship". The id is written back into sourceViewData itself, so the
            // caller sees it after the call.
            if (sourceViewData.StereoTypeId == null) {
                sourceViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("GoalAndRelationship"));
            }
            // The wrapper's own name is cleared. The visible name lives on the instance, which is
            // where CopyFromEntity reads it.
            targetEntity.Name = String.Empty;
            targetEntity.Instance.Name = sourceViewData.Name;
            // Both goal links are reassigned from the view data ids on every save. The ids sent in
            // therefore fully decide the links.
            targetEntity.TargetGoal = EntityService.QueryEntity<Goal>(session, sourceViewData.TargetGoalId);
            targetEntity.SourceGoal = EntityService.QueryEntity<Goal>(session, sourceViewData.SourceGoalId);
            targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);

            // The owning Goal is not touched here; it is only assigned in CreateEntity.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// The checks run in order and the first match wins. A Goal parent becomes the owner that
        /// CopyFromEntity reports as OwnerEntityId. An IElement parent becomes the instance's
        /// Parent.
        /// </summary>
        protected override GoalAndRelationship CreateEntity(RiaSession session, object parentEntity) {
            GoalAndRelationship resultEntity = null;

            if (parentEntity is Goal) {
                var qualifiedParent = (Goal)parentEntity;
                resultEntity = new GoalAndRelationship(session);
                resultEntity.Goal = qualifiedParent;
            } else if (parentEntity is IElement) {
                var qualifiedParent = (IElement)parentEntity;
                resultEntity = new GoalAndRelationship(session);
                resultEntity.Instance.Parent = qualifiedParent;
            } else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) {
                // A wrapper parent is unwrapped and this method is used again with the wrapped
                // instance. Any other parent type gives null.
                resultEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return resultEntity;
        }

        /// <summary>
        /// This follows the same rules as CopyFromEntity, but it never sets OwnerEntityId. A null
        /// revision leaves the view data untouched.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, GoalAndRelationshipViewData resultViewData, object parentEntity, GoalAndRelationshipRevision sourceEntity,
                                                       int depth, IEnumerable<Filter> filter) {
            if (sourceEntity != null) {
                resultViewData.Name = sourceEntity.Instance.Name;

                if (sourceEntity.Instance.StereoType != null) {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                if (sourceEntity.TargetGoal != null) {
                    resultViewData.TargetGoalId = EntityService.GetEntityId(session, sourceEntity.TargetGoal);
                }

                if (sourceEntity.SourceGoal != null) {
                    resultViewData.SourceGoalId = EntityService.GetEntityId(session, sourceEntity.SourceGoal);
                }
            }
        }
    }
}
