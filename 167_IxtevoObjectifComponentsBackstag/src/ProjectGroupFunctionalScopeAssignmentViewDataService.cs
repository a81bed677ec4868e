/*
 * Maps ProjectGroupFunctionalScopeAssignment entities to
 * ProjectGroupFunctionalScopeAssignmentViewData. It reads the scope's id and name and the owning
 * group's id, creates assignments under a ProjectGroup, and on save replaces the scope with the
 * one whose id the view data holds.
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
	public class ProjectGroupFunctionalScopeAssignmentViewDataService : EntityViewDataServiceBase<ProjectGroupFunctionalScopeAssignmentViewData, ProjectGroupFunctionalScopeAssignment>
	{
		protected override void CopyFromEntity(RiaSession session, ProjectGroupFunctionalScopeAssignmentViewData resultViewData, object parentEntity, ProjectGroupFunctionalScopeAssignment sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// A null source entity means there is no assignment to read, so only OwnerEntityId is
			// taken from the parent.
			if (sourceEntity != null)
			{
				if (sourceEntity.FunctionalScope != null)
				{
					resultViewData.FunctionalScopeId = EntityService.GetEntityId(session, sourceEntity.FunctionalScope);
					resultViewData.FunctionalScopeName = sourceEntity.FunctionalScope.Name;
				}
				// The owner id comes from ParentProjectGroup and stays unset when the assignment
				// has no parent group.
				if (sourceEntity.ParentProjectGroup != null)
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentProjectGroup);
				return;
			}
			if (parentEntity != null)
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
		}
		
		protected override void CopyToEntity(RiaSession session, ProjectGroupFunctionalScopeAssignment targetEntity, ProjectGroupFunctionalScopeAssignmentViewData sourceViewData)
		{
			// FunctionalScopeId is looked up in this session before saving. The parent group is
			// left as CreateEntity or the loaded assignment set it.
			targetEntity.FunctionalScope = EntityService.QueryEntity<FunctionalScope>(session, sourceViewData.FunctionalScopeId);
			session.SaveOrUpdate(targetEntity);
		}
		
		protected override ProjectGroupFunctionalScopeAssignment CreateEntity(RiaSession session, object parentEntity)
		{
			ProjectGroupFunctionalScopeAssignment result = null;
			
			// Parents that are neither a ProjectGroup nor a wrapper return null, and a null
			// parentEntity must not reach the GetType call.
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
