/*
 * Maps an activity's relationship to a requirement it realizes to board view data and back, and
 * creates such relationships under an activity. Reading copies the workload and the linked
 * requirement's identity, stereotype and current state. It also nests the requirement's associated
 * project users as child view data through the view data factory. Writing updates the
 * requirement's stereotype and state, then resolves the requirement reference with a null,
 * changed, equal or conflict choice, and saves the relationship last.
 */
using System; 
using System.Linq;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas; 
using Ixtevo.Objectif.Components.EntityComponent.Entities; 
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions; 
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers; 
using Ixtevo.RiaFramework.RiaServiceInterface; 
using Ixtevo.RiaFramework.RiaServices; 
using Ixtevo.RiaFramework.RiaViewData; 

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    /// <summary>
    /// The view data service for view data UserStoryBoardRealizeRequirementViewData
    /// </summary>
	public class UserStoryBoardRealizeRequirementViewDataService : EntityViewDataServiceBase<UserStoryBoardRealizeRequirementViewData, ActivityRealizeReqRship>
	{
		protected override void CopyFromEntity(RiaSession session, UserStoryBoardRealizeRequirementViewData resultViewData, object parentEntity, ActivityRealizeReqRship sourceEntity, Type entityType, int depth, IEnumerable<RiaFramework.RiaFilter.Filter> filter) 
		{ 
			// Starts as an empty list, so the nested collection is still built, empty, when the
			// relationship has no requirement.
			IEnumerable<AssociatedProjectUser> associatedProjectUsersQuery = new List<AssociatedProjectUser>();
			if (sourceEntity != null && sourceEntity.Requirement != null) 
			{
					// The identity Select leaves a deferred sequence over the requirement's child
					// associations. It is enumerated only when the factory builds the nested
					// collection below.
					associatedProjectUsersQuery = sourceEntity.Requirement.ChildAssociatedProjectUsers.Select(itemIn_ChildAssociatedProjectUsers => itemIn_ChildAssociatedProjectUsers); 

			} 
			
			 

			if (sourceEntity != null && sourceEntity.Requirement != null)
			{
				resultViewData.StereoTypeHierarchy = sourceEntity.Requirement.StereoType.GetStereoTypeHierarchy(session);
				// The access kind is read from the requirement's entity id, not from the
				// requirement itself.
				resultViewData.RequirementElementAccessKind = session.GetEntityId(sourceEntity.Requirement).ElementAccessKind;
			}
			if (sourceEntity != null)
			{ 
				GrandChildCounts grandChildCounts = null;
				// Grandchild counts are fetched only at depth 1. At any other depth, null is
				// passed to the factory.
				if (depth == 1)
				{
					EntityId id = session.GetEntityId(sourceEntity); 
					grandChildCounts = GetGrandChildCounts(session, id);
				} 
				resultViewData.RelativeWorkload = sourceEntity.RelativeWorkload; 
				if (sourceEntity.Requirement != null) 
				{
					resultViewData.RequirementId = session.GetEntityId(sourceEntity.Requirement); 
					resultViewData.RequirementIdentifier = sourceEntity.Requirement.Identifier; 
					resultViewData.RequirementPlannedWorkload = sourceEntity.Requirement.PlannedWorkload; 
					resultViewData.RequirementName = sourceEntity.Requirement.Instance.Name; 
					if (sourceEntity.Requirement.Instance.StereoType != null) 
					{
						resultViewData.RequirementStereoTypeId = session.GetEntityId(sourceEntity.Requirement.Instance.StereoType); 
						resultViewData.RequirementStereoTypeName = sourceEntity.Requirement.Instance.StereoType.Name; 
					} 
					if (sourceEntity.Requirement.Instance.CurrentState != null) 
					{
						resultViewData.RequirementCurrentStateIcon = sourceEntity.Requirement.Instance.CurrentState.Icon; 
						resultViewData.RequirementCurrentStateId = session.GetEntityId(sourceEntity.Requirement.Instance.CurrentState); 
						resultViewData.RequirementCurrentStatePosition = sourceEntity.Requirement.Instance.CurrentState.Position; 
						resultViewData.RequirementCurrentStateName = sourceEntity.Requirement.Instance.CurrentState.Name; 
					}
				} 
				// The nested project users are queried with this item's depth and filter and the
				// grandchild counts from above.
				resultViewData.AssociatedProjectUsers = ViewDataServiceFactory.QueryViewDataCollection<UserStoryBoardAssociatedProjectUserViewData>(session, associatedProjectUsersQuery, depth, filter, grandChildCounts);
				if (sourceEntity.Parent != null) 
				{
					resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.Parent); 
				} 
				 
			} 
			else 
			{
				if (parentEntity != null)
				{ 
					resultViewData.OwnerEntityId = session.GetEntityId(parentEntity); 
				} 
			} 
			 
		}
		
		protected override void CopyToEntity(RiaSession session, ActivityRealizeReqRship targetEntity, UserStoryBoardRealizeRequirementViewData sourceViewData)
		{ 
			 
			targetEntity.RelativeWorkload = sourceViewData.RelativeWorkload; 
			// Stereotype and current state are written before the requirement reference is
			// updated, and only when the view data still refers to the attached requirement.
			if (targetEntity.Requirement != null && targetEntity.Requirement.Instance != null && sourceViewData.RequirementId != null && sourceViewData.RequirementId.EqualsIgnoreVersion(session.GetEntityId(targetEntity.Requirement))) 
			{
				targetEntity.Requirement.Instance.StereoType = session.QueryEntity<IStereoType>(sourceViewData.RequirementStereoTypeId); 
			} 
			if (targetEntity.Requirement != null && targetEntity.Requirement.Instance != null && sourceViewData.RequirementId != null && sourceViewData.RequirementId.EqualsIgnoreVersion(session.GetEntityId(targetEntity.Requirement)))
			{
				targetEntity.Requirement.Instance.CurrentState = session.QueryEntity<IState>(sourceViewData.RequirementCurrentStateId);
			}
			EntityId targetRequirementEntityId = targetEntity.Requirement == null ? null : session.GetEntityId(targetEntity.Requirement); 
			// Example: if the view data now names another requirement, the stereotype and state
			// writes above are skipped because their id test fails. The new requirement is then
			// loaded, and its name and planned workload are not written.
			if (sourceViewData.RequirementId == null)
			{ 
				targetEntity.Requirement = null; 
			} 
			else if (!sourceViewData.RequirementId.EqualsIgnoreVersion(targetRequirementEntityId)) 
			{
				targetEntity.Requirement = session.QueryEntity<Requirement>(sourceViewData.RequirementId); 
			} 
			else if(targetRequirementEntityId == sourceViewData.RequirementId) 
			{ 
				// Update stuff
				targetEntity.Requirement.PlannedWorkload = sourceViewData.RequirementPlannedWorkload; 
				targetEntity.Requirement.Instance.Name = sourceViewData.RequirementName; 
				// Only on an exact id match are the requirement's planned workload and name
				// overwritten. The requirement is then saved here, before the relationship.
				session.SaveOrUpdate(targetEntity.Requirement);
			} 
			else 
			{ 
				throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
			} 
			 
			// This will save or update target entity and all children.
			session.SaveOrUpdate(targetEntity); 
		}
		
		protected override ActivityRealizeReqRship CreateEntity(RiaSession session, object parentEntity)
        { 
			ActivityRealizeReqRship entity = null; 
			// An Activity parent sets the relationship's Parent, while other elements set
			// Instance.Parent. Wrappers are unwrapped via GetInstance and tried again, and an
			// unmatched parent returns null.
			if (parentEntity is Activity) 
			{
				Activity typedParentEntity = (Activity)parentEntity; 
				 
				entity = new ActivityRealizeReqRship(session); 
				entity.Parent = typedParentEntity; 
			} 
			else if (parentEntity is IElement) 
			{
				IElement typedParentEntity = (IElement)parentEntity; 
				 
				entity = new ActivityRealizeReqRship(session);
				entity.Instance.Parent = typedParentEntity; 
			} 
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return entity; 
		}
		
		
    }
}
