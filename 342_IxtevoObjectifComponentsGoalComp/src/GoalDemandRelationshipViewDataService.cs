using System.Collections.Generic;
using System;

using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
	#region GoalDemandRelationship
	/// <summary>
	/// This is view data service between editable entities and GoalDemandRelationshipViewData class 
/// that have primary key and it is mapped to GoalDemandRelationship
	/// </summary>
	public class GoalDemandRelationshipViewDataService: EntityAndRevisionViewDataServiceBase<GoalDemandRelationshipViewData, GoalDemandRelationship, GoalDemandRelationshipRevision> 
	{
        /// <summary>
		/// This method copies property values from the entity to a view data class
		/// </summary>
        /// <param name="session">DB session</param>
        /// <param name="resultViewData">The transfer class instance</param>
        /// <param name="parentEntity">Parent entity</param>
        /// <param name="sourceEntity">Source entity</param>
		/// <param name = "entityType">Entitytype of the entity</param>
		/// <param name="depth">Query depth, outside this query entities are mapped to null</param>
		/// <param name="filter">Additional filters</param>
        protected override void CopyFromEntity(RiaSession session, GoalDemandRelationshipViewData resultViewData, object parentEntity, GoalDemandRelationship sourceEntity ,Type entityType, int depth, IEnumerable<Filter> filter)
        {
                		// Each reference is copied only when it is set, so a missing goal or
                		// stereotype leaves that view data field at its default value and does not
                		// fail.
                		if (sourceEntity != null)
		{resultViewData.Name = sourceEntity.Instance.Name;
			if (sourceEntity.TargetGoal != null)
			{
				resultViewData.TargetGoalId = EntityService.GetEntityId(session, sourceEntity.TargetGoal);
			}

			if (sourceEntity.Instance.StereoType != null)
			{
				resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
				resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
			}

			if (sourceEntity.SourceGoal != null)
			{
				resultViewData.SourceGoalId = EntityService.GetEntityId(session, sourceEntity.SourceGoal);
			}
			if (sourceEntity.Goal != null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Goal);
			}			
		}
		else if (parentEntity != null)
		{
    			// When there is no entity to copy, only the owner id is filled from the parent, so
    			// the client knows where a new relationship will belong.
    			resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
		}

        }

		/// <summary>
		/// This method copies property values from view data class to entity
		/// </summary>
        /// <param name="session">DB session</param>
        /// <param name="targetEntity">Target entity</param>
        /// <param name="sourceViewData">Source view data instance</param>
		protected override void CopyToEntity(RiaSession session, GoalDemandRelationship targetEntity, GoalDemandRelationshipViewData sourceViewData)
		{
        // View data marked as query-only is never written back, so nothing from it changes the
        // entity or reaches the session.
        if (sourceViewData.IsQueryOnly) 
		{
           return;
        }
		// A relationship sent without a stereotype gets the global "GoalDemandRelationship"
		// stereotype. The id is written back into the view data before it is resolved a few lines
		// below.
		if (sourceViewData.StereoTypeId == null)	
		{
			sourceViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("GoalDemandRelationship"));
		}
		// The wrapper name is cleared and the name supplied by the client is stored on the wrapped
		// element instead, which is where CopyFromEntity reads it from.
		targetEntity.Name = string.Empty;
			targetEntity.Instance.Name = sourceViewData.Name;
			// Both goal references are replaced on every call, so an id the client leaves empty
			// overwrites the stored goal with whatever the lookup returns for it.
			targetEntity.SourceGoal = EntityService.QueryEntity<Goal>(session, sourceViewData.SourceGoalId);	
			targetEntity.TargetGoal = EntityService.QueryEntity<Goal>(session, sourceViewData.TargetGoalId);	
			targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);	
			// The entity is saved only after every field and reference has been assigned.
			session.SaveOrUpdate(targetEntity);
		}

        /// <summary>
        /// Create entity
        /// </summary>
        /// <param name="session">DB session</param>
        /// <param name="parentEntity">Parent entity</param>
        /// <returns>Created entity</returns>
        protected override GoalDemandRelationship CreateEntity(RiaSession session, object parentEntity)
        {
            GoalDemandRelationship result = null;


	// A Goal parent becomes the relationship's owning Goal. Because this test comes before the
	// IElement test, it takes precedence if a type matches both.
	if(parentEntity is Goal)
	{
		Goal goalParent = (Goal) parentEntity;

		result = new GoalDemandRelationship(session); 
		result.Goal = goalParent;
	}

	else
	if(parentEntity is IElement)
	{
			IElement elementParent = (IElement)parentEntity;

		result = new GoalDemandRelationship(session); 
		// A generic element parent is attached through the wrapped instance's Parent and not
		// through the Goal property.
		result.Instance.Parent = elementParent;
	}

	
            // Parent is a wrapper, retry with its wrapped instance
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Unwraps the parent and tries again. A parent that matches none of the three
                // cases leaves the result null, and the caller receives that null.
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return result;
        }
		/// <summary>
		/// This method copies property values from the entity to a view data class as per revision date of view data
		/// </summary>
        /// <param name="session">DB session</param>
        /// <param name="resultViewData">The transfer class instance</param>
        /// <param name="parentEntity">Parent entity</param>
		/// <param name="sourceEntity">Source revision</param>
		/// <param name="depth">Query depth, outside this query entities are mapped to null</param>
		/// <param name="filter">Additional filters</param>
		protected override void CopyFromEntityRevision(RiaSession session, GoalDemandRelationshipViewData resultViewData, object parentEntity, GoalDemandRelationshipRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
        		// The revision mapping fills the same fields as CopyFromEntity, with one
        		// exception: it never sets the owner id and ignores the parent entity.
        		if (sourceEntity != null)
		{resultViewData.Name = sourceEntity.Instance.Name;
			if (sourceEntity.TargetGoal != null)
			{
				resultViewData.TargetGoalId = EntityService.GetEntityId(session, sourceEntity.TargetGoal);
			}

			if (sourceEntity.Instance.StereoType != null)
			{
				resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
				resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
			}

			if (sourceEntity.SourceGoal != null)
			{
				resultViewData.SourceGoalId = EntityService.GetEntityId(session, sourceEntity.SourceGoal);
			}
	}

		}
	}
		#endregion GoalDemandRelationship 


}
