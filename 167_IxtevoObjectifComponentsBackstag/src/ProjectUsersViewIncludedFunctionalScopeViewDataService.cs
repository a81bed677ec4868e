/*
 * Maps a composition that links an including functional scope to an included one for the project
 * users view. Reading copies both scopes' ids and names and uses the including scope as the owner,
 * or the parent entity when there is no composition yet. Writing loads both scopes by their stored
 * ids and saves the composition. Creation adds a new composition to a parent functional scope,
 * unwrapping a wrapped parent first.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using NHibernate;
using NHibernate.Criterion;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    public class ProjectUsersViewIncludedFunctionalScopeViewDataService : EntityViewDataServiceBase<ProjectUsersViewIncludedFunctionalScopeViewData, FunctionalScopeComposition>
    {
        protected override void CopyFromEntity( RiaSession session,
                                                ProjectUsersViewIncludedFunctionalScopeViewData resultViewData,
                                                object parentEntity,
                                                FunctionalScopeComposition sourceEntity,
                                                Type entityType,
                                                int depth,
                                                IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                // Each side is copied only when present, so a composition missing one scope leaves
                // that side's id and name unset.
                if (sourceEntity.IncludedFunctionalScope != null)
                {
                    resultViewData.IncludedFunctionalScopeId = EntityService.GetEntityId(session, sourceEntity.IncludedFunctionalScope);
                    resultViewData.IncludedFunctionalScopeName = sourceEntity.IncludedFunctionalScope.Name;
                }
                if (sourceEntity.IncludingFunctionalScope != null)
                {
                    resultViewData.IncludingFunctionalScopeId = EntityService.GetEntityId(session, sourceEntity.IncludingFunctionalScope);
                    resultViewData.IncludingFunctionalScopeName = sourceEntity.IncludingFunctionalScope.Name;
                }
                // The owner id always equals IncludingFunctionalScopeId, since both come from the
                // same scope.
                if (sourceEntity.IncludingFunctionalScope != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.IncludingFunctionalScope);
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, FunctionalScopeComposition targetEntity, ProjectUsersViewIncludedFunctionalScopeViewData sourceViewData)
        {
            // Both ends are reloaded from the ids in the view data, so a write can move the
            // composition to another including scope, not only change the included one.
            targetEntity.IncludingFunctionalScope = EntityService.QueryEntity<FunctionalScope>(session, sourceViewData.IncludingFunctionalScopeId);
            targetEntity.IncludedFunctionalScope = EntityService.QueryEntity<FunctionalScope>(session, sourceViewData.IncludedFunctionalScopeId);
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// A FunctionalScope parent receives the composition through
        /// AddItemToIncludedFunctionalScopes, and a wrapper is unwrapped and retried. Any other
        /// non-null parent yields null, and a null parent throws at GetType().
        /// </summary>
        protected override FunctionalScopeComposition CreateEntity(RiaSession session, object parentEntity)
        {
            FunctionalScopeComposition result = null;
            if (parentEntity is FunctionalScope functionalScopeOwner)
            {
                result = new FunctionalScopeComposition();
                functionalScopeOwner.AddItemToIncludedFunctionalScopes(result);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }
    }
}
