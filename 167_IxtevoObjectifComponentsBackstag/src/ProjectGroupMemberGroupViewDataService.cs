/*
 * Maps a ProjectGroup acting as a member of another group to its member-group view data. The
 * mapped fields are its name, its owner, its directly assigned functional scope assignments, and
 * every functional scope composition reachable from those assignments. The included compositions
 * come from a depth-first walk over each assigned scope's IncludedFunctionalScopes, with
 * duplicates removed. CopyToEntity writes only the name back before saving the group and its owned
 * assignment list. CreateEntity attaches a new group to a Project, Pattern or IElement parent, or
 * unwraps an IDomainEntityWrapper and retries.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using RiaFilter = Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EntityId = Ixtevo.RiaFramework.RiaViewData.EntityId;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    public class ProjectGroupMemberGroupViewDataService : EntityViewDataServiceBase<ProjectGroupMemberGroupViewData, ProjectGroup>
    {
        protected override void CopyFromEntity(RiaSession session, ProjectGroupMemberGroupViewData resultViewData, object parentEntity, ProjectGroup sourceEntity, Type entityType, int depth, IEnumerable<RiaFilter.Filter> filter)
        {
            // Starts empty so that a null source entity yields an empty included collection.
            var includedFunctionalScopeAssignments = new List<FunctionalScopeComposition>();
            if (sourceEntity != null)
            {
                var functionalScopes = sourceEntity.FunctionalScopeAssignments.Select(a => a.FunctionalScope).Distinct().ToList();
                // Repeated scopes are collapsed before expansion, and repeated compositions after
                // it. For example, if A and B are both assigned and A includes B, then B→…
                // compositions found through both paths appear once.
                includedFunctionalScopeAssignments = functionalScopes.SelectMany(GetFunctionalScopeCompositionsRecursive).Distinct().ToList();
            }

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are fetched only at depth 1. Otherwise null is passed to the
                // assignment query.
                if (depth == 1)
                { //We only get the grandchild counts if we want to copy child viewdata, because otherwise we dont need them.
                    var sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, sourceEntityId);
                }

                resultViewData.Name = sourceEntity.Name;

                //Functional Scope Assignments
                var includedFunctionalScopeAssignmentsSource = GetItems<ProjectGroupFunctionalScopeAssignment>(session, sourceEntity.FunctionalScopeAssignments, "FunctionalScopeAssignments", filter);
                resultViewData.FunctionalScopeAssignments = ViewDataServiceFactory.QueryViewDataCollection<ProjectGroupFunctionalScopeAssignmentViewData>(session, includedFunctionalScopeAssignmentsSource, depth, filter, grandChildCounts);

                // OwnerEntityId comes from the group's owner when it has one. For a new group
                // (null source) it comes from the parent entity.
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }

            // Set outside the null check, so it is populated, possibly empty, in every case.
            resultViewData.IncludedFunctionalScopeAssignments = ViewDataServiceFactory.QueryViewDataCollection<ProjectUsersViewIncludedFunctionalScopeViewData>(session, includedFunctionalScopeAssignments, depth, filter);
        }

        /// <summary>
        /// Returns the scope's direct compositions followed by those of each included scope,
        /// recursively. For example, A includes B and B includes C gives [A→B, B→C].
        /// </summary>
        private IEnumerable<FunctionalScopeComposition> GetFunctionalScopeCompositionsRecursive(FunctionalScope functionalScope)
        {
            var FunctionalScopeCompositions = new List<FunctionalScopeComposition>(functionalScope.IncludedFunctionalScopes);
            foreach (var scope in functionalScope.IncludedFunctionalScopes.Select(scope => scope.IncludedFunctionalScope).ToArray())
            {
                FunctionalScopeCompositions.AddRange(GetFunctionalScopeCompositionsRecursive(scope));
            }
            return FunctionalScopeCompositions.Distinct();
        }

        /// <summary>
        /// Only the name is copied back. The group is saved before its owned assignment list is
        /// synchronised from the view data.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, ProjectGroup targetEntity, ProjectGroupMemberGroupViewData sourceViewData)
        {
            targetEntity.Name = sourceViewData.Name;
            session.SaveOrUpdate(targetEntity);

            //Functional Scopes Assignement
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.FunctionalScopeAssignments, sourceViewData.FunctionalScopeAssignments);
        }

        /// <summary>
        /// The first matching parent type wins. A parent of any type other than the four checked
        /// yields null.
        /// </summary>
        protected override ProjectGroup CreateEntity(RiaSession session, object parentEntity)
        {
            ProjectGroup instance = null;

            if (parentEntity is Project)
            {
                var parentProject = parentEntity as Project;
                instance = new ProjectGroup();
                instance.Project = parentProject;
            }
            else if (parentEntity is Pattern)
            {
                var parentPattern = parentEntity as Pattern;
                instance = new ProjectGroup();
                instance.ParentAsPattern = parentPattern;
            }
            else if (parentEntity is IElement)
            {
                var parentAsElement = (IElement)parentEntity;
                instance = new ProjectGroup();
                //set owner and parent relations
                parentAsElement.AddItemToOwnedElements(instance);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Recurses on the wrapped object so it passes through the same checks.
                instance = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return instance;
        }
    }
}
