/*
 * Maps ProjectGroupFunctionalScopeAssignment entities to
 * ProjectUserFunctionalScopeAssignmentViewData, which adds the parent group's id and name to the
 * scope's id and name. CopyToEntity writes both the parent group and the scope from ids in the
 * view data, so the saved assignment's ParentProjectGroup follows the view data. CreateEntity
 * still attaches new assignments only to a ProjectGroup.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
	public class ProjectUserFunctionalScopeAssignmentViewDataService : EntityViewDataServiceBase<ProjectUserFunctionalScopeAssignmentViewData, ProjectGroupFunctionalScopeAssignment>
	{
		protected override void CopyFromEntity(RiaSession session, ProjectUserFunctionalScopeAssignmentViewData resultViewData, object parentEntity, ProjectGroupFunctionalScopeAssignment sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				if (sourceEntity.FunctionalScope != null)
				{
					resultViewData.FunctionalScopeId = EntityService.GetEntityId(session, sourceEntity.FunctionalScope);
					resultViewData.FunctionalScopeName = sourceEntity.FunctionalScope.Name;
				}
				// ParentProjectGroupId and OwnerEntityId receive the same group id, and both stay
				// unset when the assignment has no parent group.
				if (sourceEntity.ParentProjectGroup != null)
				{
					resultViewData.ParentProjectGroupId = EntityService.GetEntityId(session, sourceEntity.ParentProjectGroup);
					resultViewData.ParentProjectGroupName = sourceEntity.ParentProjectGroup.Name;
				}
				if (sourceEntity.ParentProjectGroup != null)
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentProjectGroup);
				return;
			}
			if (parentEntity != null)
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
		}
		
		protected override void CopyToEntity(RiaSession session, ProjectGroupFunctionalScopeAssignment targetEntity, ProjectUserFunctionalScopeAssignmentViewData sourceViewData)
		{
			// Both references are resolved by id in this session. ParentProjectGroup is set here
			// directly, not through AddItemToFunctionalScopeAssignments as in CreateEntity.
			targetEntity.ParentProjectGroup = EntityService.QueryEntity<ProjectGroup>(session, sourceViewData.ParentProjectGroupId);
			targetEntity.FunctionalScope = EntityService.QueryEntity<FunctionalScope>(session, sourceViewData.FunctionalScopeId);
			session.SaveOrUpdate(targetEntity);
		}
		
		protected override ProjectGroupFunctionalScopeAssignment CreateEntity(RiaSession session, object parentEntity)
		{
			ProjectGroupFunctionalScopeAssignment result = null;
			
			// Only a ProjectGroup, directly or inside wrappers, produces an assignment; other
			// parents give null.
			if (parentEntity is ProjectGroup)
			{
				ProjectGroup parent = (ProjectGroup)parentEntity;
				result = new ProjectGroupFunctionalScopeAssignment();
			    parent.AddItemToFunctionalScopeAssignments(result);
			}
			else if (typeof(Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
				result = this.CreateEntity(session, ((Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper)parentEntity).GetInstance());
			return result;
		}
	}
}
