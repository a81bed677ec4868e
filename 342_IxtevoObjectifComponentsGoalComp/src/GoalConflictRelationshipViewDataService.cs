/*
 * Maps goal conflict relationships, which join a source goal to a target goal, between entities or
 * revisions and view data, and creates new ones under a parent. Reading turns the goals, the
 * stereotype and the owning goal into ids. Writing resolves those ids back to entities and saves
 * the result, unless the view data is marked query only. Revisions are only read.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices;

using System;
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

public class GoalConflictRelationshipViewDataService
: EntityAndRevisionViewDataServiceBase<GoalConflictRelationshipViewData, GoalConflictRelationship, GoalConflictRelationshipRevision>
{
    /// <summary>
    /// A null entity with a parent sets only the owner id. Unlike the link service, this read fills
    /// in no default stereotype.
    /// </summary>
    protected override void CopyFromEntity (RiaSession session, GoalConflictRelationshipViewData resultViewData, object parentEntity, GoalConflictRelationship sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
        if (sourceEntity != null)
        {
            resultViewData.Name = sourceEntity.Instance.Name;

            if (sourceEntity.SourceGoal != null)
            {
                resultViewData.SourceGoalId = EntityService.GetEntityId(session, sourceEntity.SourceGoal);
            }

            if (sourceEntity.TargetGoal != null)
            {
                resultViewData.TargetGoalId = EntityService.GetEntityId(session, sourceEntity.TargetGoal);
            }

            if (sourceEntity.Instance.StereoType != null)
            {
                resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
            }


            // The owner is the Goal the relationship belongs to; a null Goal leaves OwnerEntityId
            // unset.
            if (sourceEntity.Goal != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Goal);
            }
        }
        else if (parentEntity != null)
            resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
    }

    protected override void CopyToEntity (RiaSession session, GoalConflictRelationship targetEntity, GoalConflictRelationshipViewData sourceViewData)
    {
        // Query-only view data is skipped entirely: nothing is copied, no default stereotype is
        // written into the view data and the entity is not saved.
        if(sourceViewData.IsQueryOnly)
            return;
        
                // The default is the global stereotype named GoalConflictRelationship. It is
                // written into the view data itself before the id is resolved further down.
                if (sourceViewData.StereoTypeId == null)
                    sourceViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("GoalConflictRelationship"));
	            
        // The wrapper Name is blanked, while the name from the view data goes onto Instance.Name.
        targetEntity.Name = string.Empty;
        targetEntity.Instance.Name = sourceViewData.Name;
        // Both goals and the stereotype are looked up by id on every write, overwriting the
        // previous references.
        targetEntity.TargetGoal = EntityService.QueryEntity<Goal>(session, sourceViewData.TargetGoalId);
        targetEntity.SourceGoal = EntityService.QueryEntity<Goal>(session, sourceViewData.SourceGoalId);
        targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
        session.SaveOrUpdate(targetEntity);
    }

    /// <summary>
    /// A Goal parent sets the owning goal, and any other IElement becomes the Instance parent. A
    /// domain entity wrapper is unwrapped and tried again, and anything else returns null. Goal is
    /// tested first, so a parent matching both tests takes that branch.
    /// </summary>
    protected override GoalConflictRelationship CreateEntity (RiaSession session, object parentEntity)
    {
        GoalConflictRelationship result = null;

        if (parentEntity is Goal)
        {
            var parentGoal = (Goal)parentEntity;
            result = new GoalConflictRelationship (session);
            result.Goal = parentGoal;
        }
        else if (parentEntity is IElement)
        {
            var parentElement = (IElement)parentEntity;
            result = new GoalConflictRelationship (session);
            result.Instance.Parent = parentElement;
        }
        else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
        {
            result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
        }
        return result;
    }

    /// <summary>
    /// Mirrors CopyFromEntity for a stored revision, but it never sets an owner id and does nothing
    /// when the revision is null.
    /// </summary>
    protected override void CopyFromEntityRevision (RiaSession session, GoalConflictRelationshipViewData resultViewData, object parentEntity, GoalConflictRelationshipRevision sourceEntity, int depth, IEnumerable<Filter> filter)
    {
        if (sourceEntity != null)
        {
            resultViewData.Name = sourceEntity.Instance.Name;

            if (sourceEntity.SourceGoal != null)
            {
                resultViewData.SourceGoalId = EntityService.GetEntityId(session, sourceEntity.SourceGoal);
            }

            if (sourceEntity.TargetGoal != null)
            {
                resultViewData.TargetGoalId = EntityService.GetEntityId(session, sourceEntity.TargetGoal);
            }

            if (sourceEntity.Instance.StereoType != null)
            {
                resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
            }

        }
    }
}
