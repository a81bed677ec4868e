/*
 * Maps ProjectGroupFunctionalScopeAssignment entities to ProjectGroupDialogFunctionalScopeViewData
 * for a project group dialog. CopyFromEntity exposes the assigned scope's id and name plus the
 * owning group's id. CreateEntity registers a new assignment with its ProjectGroup. CopyToEntity
 * looks the scope up by the id the view data holds and saves the assignment.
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
    public class ProjectGroupDialogFunctionalScopeViewDataService : EntityViewDataServiceBase<ProjectGroupDialogFunctionalScopeViewData, ProjectGroupFunctionalScopeAssignment>
    {
        protected override void CopyFromEntity(RiaSession session, ProjectGroupDialogFunctionalScopeViewData resultViewData, object parentEntity, ProjectGroupFunctionalScopeAssignment sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                // The scope's id and name are set together, so both stay unset when no scope is
                // assigned.
                if (sourceEntity.FunctionalScope != null)
                {
                    resultViewData.FunctionalScopeId = EntityService.GetEntityId(session, sourceEntity.FunctionalScope);
                    resultViewData.FunctionalScopeName = sourceEntity.FunctionalScope.Name;
                }
                if (sourceEntity.ParentProjectGroup != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentProjectGroup);
                return;
            }
            // For a missing assignment, only OwnerEntityId is filled, from parentEntity.
            if (parentEntity != null)
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
        }
        
        protected override void CopyToEntity(RiaSession session, ProjectGroupFunctionalScopeAssignment targetEntity, ProjectGroupDialogFunctionalScopeViewData sourceViewData)
        {
            // The scope is resolved again from FunctionalScopeId, so the view data needs to carry
            // only the id. It is assigned before SaveOrUpdate so that the saved assignment holds
            // the chosen scope.
            targetEntity.FunctionalScope = EntityService.QueryEntity<FunctionalScope>(session, sourceViewData.FunctionalScopeId);
            session.SaveOrUpdate(targetEntity);
        }
        
        protected override ProjectGroupFunctionalScopeAssignment CreateEntity(RiaSession session, object parentEntity)
        {
            ProjectGroupFunctionalScopeAssignment result = null;
            
            // Only a ProjectGroup, directly or inside wrappers that are unwrapped and retried,
            // yields an assignment, and anything else gives null. parentEntity must not be null,
            // because the wrapper test calls its GetType.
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
