/*
 * Maps the assignment of a functional scope to a project group in the pattern dialog. Reading
 * copies the scope's id and name and takes the owner id from the parent project group, or from the
 * parent entity when there is no assignment yet. Writing loads the scope by the stored id and
 * saves the assignment. Creation adds a new assignment to a project group, unwrapping a wrapped
 * parent first.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using NHibernate;
using NHibernate.Criterion;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    public class PatternProjectGroupDialogFunctionalScopeDataService : EntityViewDataServiceBase<PatternProjectGroupDialogFunctionalScopeData, ProjectGroupFunctionalScopeAssignment>
    {
        protected override void CopyFromEntity( RiaSession session,
                                                PatternProjectGroupDialogFunctionalScopeData resultViewData,
                                                object parentEntity,
                                                ProjectGroupFunctionalScopeAssignment sourceEntity,
                                                Type entityType,
                                                int depth,
                                                IEnumerable<Filter> filter)
        {
            // Each field is set only when its related entity exists, so an assignment without a
            // scope leaves the id and name unset.
            if (sourceEntity != null)
            {
                if (sourceEntity.FunctionalScope != null)
                {
                    resultViewData.FunctionalScopeId = EntityService.GetEntityId(session, sourceEntity.FunctionalScope);
                    resultViewData.FunctionalScopeName = sourceEntity.FunctionalScope.Name;
                }
                if (sourceEntity.ParentProjectGroup != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentProjectGroup);
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, ProjectGroupFunctionalScopeAssignment targetEntity, PatternProjectGroupDialogFunctionalScopeData sourceViewData)
        {
            // Only the scope is written here; the parent project group is fixed when the entity is
            // created.
            targetEntity.FunctionalScope = EntityService.QueryEntity<FunctionalScope>(session, sourceViewData.FunctionalScopeId);
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// A ProjectGroup parent receives the new assignment through
        /// AddItemToFunctionalScopeAssignments, and a wrapper is unwrapped and retried. Any other
        /// non-null parent yields null, and a null parent throws at GetType().
        /// </summary>
        protected override ProjectGroupFunctionalScopeAssignment CreateEntity(RiaSession session, object parentEntity)
        {
            ProjectGroupFunctionalScopeAssignment result = null;
            if (parentEntity is ProjectGroup projectGroupOwner)
            {
                result = new ProjectGroupFunctionalScopeAssignment();
                projectGroupOwner.AddItemToFunctionalScopeAssignments(result);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }
    }
}
