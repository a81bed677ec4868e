/*
 * Converts goal relationship entities and their revisions to and from GoalOrRelationshipViewData,
 * and creates new relationships under a parent. Reading copies the name and stereotype and turns
 * the source goal, target goal and owning goal into ids. Writing is skipped for query-only view
 * datas; otherwise it fills a default stereotype, copies the values and saves the entity. This
 * service is the one ViewDataServiceFactory reaches when a link's nested relationship is queried,
 * inserted or updated.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
	public class GoalOrRelationshipViewDataService : EntityAndRevisionViewDataServiceBase<GoalOrRelationshipViewData, GoalOrRelationship, GoalOrRelationshipRevision>
	{
		protected override void CopyFromEntity(RiaSession session, GoalOrRelationshipViewData resultViewData, object parentEntity, GoalOrRelationship sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// The displayed name is read from Instance.Name, while the entity's own Name is kept
			// empty on write.
			if ((sourceEntity != null))
			{
				resultViewData.Name = sourceEntity.Instance.Name;
				if ((sourceEntity.SourceGoal != null))
				{
					resultViewData.SourceGoalId = EntityService.GetEntityId(session, sourceEntity.SourceGoal);
				}
				
				if ((sourceEntity.TargetGoal != null))
				{
					resultViewData.TargetGoalId = EntityService.GetEntityId(session, sourceEntity.TargetGoal);
				}
				
				if ((sourceEntity.Instance.StereoType != null))
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
				
				if ((sourceEntity.Goal != null))
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Goal);
				}
				
			}
			else
			{
				// For a new view data only the owner id is set, taken from the parent when one is
				// given.
				if ((parentEntity != null))
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
				
			}
			
		}
		
		protected override void CopyToEntity(RiaSession session, GoalOrRelationship targetEntity, GoalOrRelationshipViewData sourceViewData)
		{
			// A query-only view data returns before any change, so the entity is neither modified
			// nor saved.
			if (sourceViewData.IsQueryOnly)
			{
				return;
			}
			
			// Set default value in case empty
			if ((sourceViewData.StereoTypeId == null))
			{
				// The global stereotype named GoalOrRelationship becomes the default and is
				// written back into the view data.
				sourceViewData.StereoTypeId = EntityService.GetEntityId(session, SessionExtension.GetGlobalStereoTypeByName(session, "GoalOrRelationship"));
			}
			
			targetEntity.Name = string.Empty;
			targetEntity.Instance.Name = sourceViewData.Name;
			targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
			// Goal references are reassigned from the view data's ids each time, whether set or
			// not.
			targetEntity.TargetGoal = EntityService.QueryEntity<Goal>(session, sourceViewData.TargetGoalId);
			targetEntity.SourceGoal = EntityService.QueryEntity<Goal>(session, sourceViewData.SourceGoalId);
			session.SaveOrUpdate(targetEntity);
		}
		
		/// <summary>
		/// A Goal parent becomes the relationship's owning goal. An IElement parent becomes the
		/// instance's Parent. Wrappers are unwrapped recursively, and any other parent yields null.
		/// </summary>
		protected override GoalOrRelationship CreateEntity(RiaSession session, object parentEntity)
		{
			// The default created entity type for this view data type is GoalOrRelationship.
			GoalOrRelationship result = null;
			if ((parentEntity is Goal))
			{
				Goal parent = ((Goal)(parentEntity));
				result = new GoalOrRelationship(session);
				result.Goal = parent;
			}
			else
			{
				if ((parentEntity is IElement))
				{
					IElement parent = ((IElement)(parentEntity));
					result = new GoalOrRelationship(session);
					result.Instance.Parent = parent;
				}
				else
				{
					if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
					{
						result = CreateEntity(session, ((IDomainEntityWrapper)(parentEntity)).GetInstance());
					}
					
				}
				
			}
			
			return result;
		}
		
		protected override void CopyFromEntityRevision(RiaSession session, GoalOrRelationshipViewData resultViewData, object parentEntity, GoalOrRelationshipRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			// A revision fills name, goals and stereotype but no owner id, and a null revision
			// changes nothing.
			if ((sourceEntity != null))
			{
				resultViewData.Name = sourceEntity.Instance.Name;
				if ((sourceEntity.SourceGoal != null))
				{
					resultViewData.SourceGoalId = EntityService.GetEntityId(session, sourceEntity.SourceGoal);
				}
				
				if ((sourceEntity.TargetGoal != null))
				{
					resultViewData.TargetGoalId = EntityService.GetEntityId(session, sourceEntity.TargetGoal);
				}
				
				if ((sourceEntity.Instance.StereoType != null))
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
				
			}
			
		}
	}
}
