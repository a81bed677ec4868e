/*
 * Maps goal-derived requirement relationships and their revisions to and from
 * DerivingGoalViewData. CreateEntity builds a new relationship under a Requirement, an IElement or
 * the instance inside an IDomainEntityWrapper. CopyToEntity fills defaults, resolves the client
 * and server elements from the ids in the view data through the session, and saves. CopyFromEntity
 * and CopyFromEntityRevision turn the linked entities back into ids and names.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using Ixtevo.RiaFramework.RiaFilter;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.RiaFramework.RiaServiceInterface;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
	using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions;
	using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
	using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

	public class DerivingGoalViewDataService
		:
		EntityAndRevisionViewDataServiceBase<DerivingGoalViewData, GoalDerivedReqRshp, GoalDerivedReqRshpRevision>
	{
		/// <summary>
		/// Copy Entity to ViewData
		/// </summary>
		/// <param name="session">Session</param>
		/// <param name="resultViewData">Target View Data</param>
		/// <param name="parentEntity">Parent Domain Entity, Not Null for New Entity</param>
		/// <param name="sourceEntity">Source Domain Entity, Null for New Entity</param>
		/// <param name="entityType">Source Entity Type to be Used if <paramref name="sourceEntity"/> is Null</param>
		/// <param name="depth">Collecting Sub Entity Depth</param>
		/// <param name="filter">Filter Used for Query</param>
		protected override void CopyFromEntity(
			RiaSession session,
			DerivingGoalViewData resultViewData,
			object parentEntity,
			GoalDerivedReqRshp sourceEntity,
			Type entityType,
			int depth,
			IEnumerable<Filter> filter)
		{
			// The hierarchy comes from the stereotype of the Goal cast to IElement, while
			// GoalStereoTypeId and GoalStereoTypeName below come from the server element's
			// stereotype; the two are read from different entities.
			if (sourceEntity != null)
			{
				var sourceElementEntity = sourceEntity.Goal.CastToIElement();

				resultViewData.GoalStereoTypeHierarchy = sourceElementEntity.StereoType.GetStereoTypeHierarchy(session);
			}	
			
			if (sourceEntity != null)
			{
				if (sourceEntity.Instance.ClientElement != null)
				{
					resultViewData.ClientElementId =
						session.GetEntityId(sourceEntity.Instance.ClientElement);
				}
				if (sourceEntity.Instance.ServerElement != null)
				{
					resultViewData.ServerElementId =
						session.GetEntityId(sourceEntity.Instance.ServerElement);
					resultViewData.ServerElementName =
						sourceEntity.Instance.ServerElement.Name;
					if (sourceEntity.Instance.ServerElement.StereoType != null)
					{
						resultViewData.GoalStereoTypeId =
							session.GetEntityId(sourceEntity.Instance.ServerElement.StereoType);
						resultViewData.GoalStereoTypeName =
							sourceEntity.Instance.ServerElement.StereoType.Name;
					}
				}			
				// An existing relationship takes its owner from its parent requirement; a new one
				// (sourceEntity null) takes it from parentEntity instead.
				if (sourceEntity.ParentRequirement != null)
				{
					resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.ParentRequirement);
				}	
			}
			else if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
			}			
		}

	
		/// <summary>
		/// Copy ViewData to Entity
		/// </summary>
		/// <param name="session">Session</param>
		/// <param name="targetEntity">Target Domain Entity</param>
		/// <param name="sourceViewData">Source View Data</param>
		protected override void CopyToEntity(
			RiaSession session,
			GoalDerivedReqRshp targetEntity,
			DerivingGoalViewData sourceViewData)
		{
			// Only a relationship not yet persisted gets its Requirement from the owner id, and
			// only when that id names the Requirement type by full name; an existing relationship
			// keeps its requirement.
			if ((sourceViewData.OwnerEntityId != null) && (sourceViewData.OwnerEntityId.EntityTypeId == typeof(Requirement).FullName) && targetEntity.IsEntityTransient)
			{
				targetEntity.Requirement = session.QueryEntity<Requirement>(sourceViewData.OwnerEntityId);
			}
			// A missing client element defaults to the parent requirement. The id is written back
			// into the view data so that the QueryEntity call below resolves it.
			if (sourceViewData.ClientElementId == null)
			{
				sourceViewData.ClientElementId = session.GetEntityId(targetEntity.ParentRequirement);
			}
			if (targetEntity.Name == null)
			{
				targetEntity.Name = string.Empty;
			}
			// A relationship without a stereotype gets the global one registered for its runtime
			// type.
			if (targetEntity.StereoType == null)
			{
				targetEntity.StereoType = session.GetGlobalStereoTypeByType(targetEntity.GetType());
			}
			
			targetEntity.Instance.ClientElement =
				session.QueryEntity<IElement>(sourceViewData.ClientElementId);

			// Read before the server element is replaced below, so the comparison sees the value
			// the entity held on entry.
			var originalServerElementId = targetEntity.Instance.ServerElement == null ? null : session.GetEntityId(targetEntity.Instance.ServerElement);
            
			// A null server id in the view data clears the link.
			if (sourceViewData.ServerElementId == null)
			{				
				targetEntity.Instance.ServerElement = null;
			}
			else
			{
				// Example: the view data points to element B while the entity holds A. The ids
				// differ even ignoring version, so B is loaded and linked. If both point to A and
				// the ids also compare equal with ==, only A's name is updated and saved.
				if (!sourceViewData.ServerElementId.EqualsIgnoreVersion(originalServerElementId))
				{
					targetEntity.Instance.ServerElement =
						session.QueryEntity<IElement>(sourceViewData.ServerElementId);
				}
				else if (originalServerElementId == sourceViewData.ServerElementId)
				{
					targetEntity.Instance.ServerElement.Name = sourceViewData.ServerElementName;
					session.SaveOrUpdate(targetEntity.Instance.ServerElement);
				}
				else
				{
					// Same element ignoring version but unequal under ==: the exception is thrown,
					// ClientElement has already been assigned above, and the final SaveOrUpdate is
					// skipped.
					throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
				}
			}

			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// Create New Entity
		/// </summary>
		/// <param name="session">Session</param>
		/// <param name="parentEntity">Parent Domain Entity</param>
		/// <returns>New Entity</returns>
		protected override GoalDerivedReqRshp CreateEntity(
			RiaSession session,
			object parentEntity)
		{
			GoalDerivedReqRshp result = null;

			// The Requirement test runs first, so a Requirement parent sets ParentRequirement
			// rather than Instance.Parent. A wrapper is unwrapped and passed back through this
			// method, and a parent matching none of the tests yields null.
			if (parentEntity is Requirement)
			{
				var parentReqEntity = (Requirement)parentEntity;

				result = new GoalDerivedReqRshp(session);
				result.ParentRequirement = parentReqEntity;
			}
			else if (parentEntity is IElement)
			{
				var parent = (IElement)parentEntity;

				result = new GoalDerivedReqRshp(session);
				result.Instance.Parent = parent;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				result = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return result;
		}
		
		
		/// <summary>
		/// Copy Entity to ViewData
		/// </summary>
		/// <param name="session">Session</param>
		/// <param name="resultViewData">Target View Data</param>
		/// <param name="parentEntity">Parent Domain Entity, Not Null for New Entity</param>
		/// <param name="sourceEntity">Source Domain Entity, Null for New Entity</param>
		/// <param name="depth">Collecting Sub Entity Depth</param>
		/// <param name="filter">Filter Used for Query</param>
		protected override void CopyFromEntityRevision(
			RiaSession session,
			DerivingGoalViewData resultViewData,
			object parentEntity,
			GoalDerivedReqRshpRevision sourceEntity,
			int depth,
			IEnumerable<Filter> filter)
		{
			// Unlike CopyFromEntity, the hierarchy comes from the revision's own StereoType, and
			// no OwnerEntityId is set, so view data built from a revision carries no owner.
			if (sourceEntity != null)
			{
				resultViewData.GoalStereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
			}

			if (sourceEntity != null)
			{
				if (sourceEntity.Instance.ClientElement != null)
				{
					resultViewData.ClientElementId =
						session.GetEntityId(sourceEntity.Instance.ClientElement);
				}
				if (sourceEntity.Instance.ServerElement != null)
				{
					resultViewData.ServerElementId =
						session.GetEntityId(sourceEntity.Instance.ServerElement);
					resultViewData.ServerElementName =
						sourceEntity.Instance.ServerElement.Name;
					if (sourceEntity.Instance.ServerElement.StereoType != null)
					{
						resultViewData.GoalStereoTypeId =
							session.GetEntityId(sourceEntity.Instance.ServerElement.StereoType);
						resultViewData.GoalStereoTypeName =
							sourceEntity.Instance.ServerElement.StereoType.Name;
					}
				}
			}
		}
	}
}
