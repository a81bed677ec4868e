/*
 * Maps a ProjectGroup entity to and from its entry view data: name, flags, owner, member users,
 * member groups, directly assigned functional scope assignments, and every functional scope
 * composition reachable from those assignments. CopyFromEntity splits the group's
 * ChildProjectGroupMembers into separate user and group lists and builds view-data collections for
 * them. AfterCopyFromEntity then copies each membership's RelativeAvailability onto the matching
 * member view data. CopyToEntity writes the scalar fields back, saves the group, and then saves
 * its owned functional scope assignment list. The CreateEntity overloads attach a new group to a
 * Project, Pattern or IElement parent, unwrapping IDomainEntityWrapper parents first.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using RiaFilter = Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    public class ProjectGroupEntryViewDataService : EntityViewDataServiceBase<ProjectGroupEntryViewData, ProjectGroup>
    {
        protected override void CopyFromEntity(RiaSession session, ProjectGroupEntryViewData resultViewData, object parentEntity, ProjectGroup sourceEntity, Type entityType, int depth, IEnumerable<RiaFilter.Filter> filter)
        {
            // The lists start empty so that, with a null source entity, the three collections
            // built at the end of the method come out empty.
            var projectGroupMemberUsers = new List<ProjectUser>();
            var projectGroupMemberGroups = new List<ProjectGroup>();
            var includedFunctionalScopeAssignments = new List<FunctionalScopeComposition>();
            if (sourceEntity != null)
            {
                // A membership that references a group goes to the group list, and one that
                // references a user goes to the user list.
                projectGroupMemberGroups = sourceEntity.ChildProjectGroupMembers.Where(m => m.MemberProjectGroup != null).Select(m => m.MemberProjectGroup).ToList();
                projectGroupMemberUsers = sourceEntity.ChildProjectGroupMembers.Where(m => m.MemberProjectUser != null).Select(m => m.MemberProjectUser).ToList();
                // Distinct collapses a scope that is assigned more than once, so it is expanded
                // only once.
                var functionalScopes = sourceEntity.FunctionalScopeAssignments.Select(a => a.FunctionalScope).Distinct().ToList();
                // Each scope expands to all its compositions at any depth. Distinct drops
                // compositions reached along two paths. For example, if A and B are both assigned,
                // A includes B and B includes C, then A yields A→B and B→C, B yields B→C again,
                // and the result is A→B, B→C.
                includedFunctionalScopeAssignments = functionalScopes.SelectMany(GetFunctionalScopeCompositionsRecursive).Distinct().ToList();
            }

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // At any other depth grandChildCounts stays null, and that null is what gets
                // passed to the assignment collection query below.
                if (depth == 1)
                { //We only get the grandchild counts if we want to copy child viewdata, because otherwise we dont need them.
                    var sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, sourceEntityId);
                }

                resultViewData.IsDisabled = sourceEntity.IsDisabled;
                resultViewData.IsProjectAdministrator = sourceEntity.IsProjectAdministrator;
                resultViewData.Name = sourceEntity.Name;

                //Functional Scope Assignments
                var includedFunctionalScopeAssignmentsSource = GetItems<ProjectGroupFunctionalScopeAssignment>(session, sourceEntity.FunctionalScopeAssignments, "FunctionalScopeAssignments", filter);
                // Unlike the included compositions, this collection is built from the items
                // GetItems returns for the filter, and it receives the grandchild counts.
                resultViewData.FunctionalScopeAssignments = ViewDataServiceFactory.QueryViewDataCollection<ProjectGroupFunctionalScopeAssignmentViewData>(session, includedFunctionalScopeAssignmentsSource, depth, filter, grandChildCounts);

                // A group without an owner leaves OwnerEntityId unset. A new group (null source)
                // takes its owner id from the parent entity instead.
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
            // These three run outside the null check, so they are set in every case, from the
            // lists prepared at the top.
            resultViewData.ProjectGroupMemberUsers = ViewDataServiceFactory.QueryViewDataCollection<ProjectGroupMemberUserViewData>(session, projectGroupMemberUsers, depth, filter);
            resultViewData.ProjectGroupMemberGroups = ViewDataServiceFactory.QueryViewDataCollection<ProjectGroupMemberGroupViewData>(session, projectGroupMemberGroups, depth, filter);
            resultViewData.IncludedFunctionalScopeAssignments = ViewDataServiceFactory.QueryViewDataCollection<ProjectUsersViewIncludedFunctionalScopeViewData>(session, includedFunctionalScopeAssignments, depth, filter);
        }

        /// <summary>
        /// Relies on the member collections that CopyFromEntity filled. RelativeAvailability is
        /// read from the membership, not from the user or group, so each item is matched back to
        /// ChildProjectGroupMembers by comparing the member's Id text with the view data's
        /// EntityId.Id.
        /// </summary>
        protected override void AfterCopyFromEntity(RiaSession session, ProjectGroupEntryViewData resultViewData, object parentEntity,
            ProjectGroup sourceEntity, Type entityType, int depth, IEnumerable<RiaFilter.Filter> filter)
        {
            foreach (var memberUser in resultViewData.ProjectGroupMemberUsers.Items)
            {
                // When a user appears in several memberships, the first one's availability wins.
                // When none matches, the view data keeps its value.
                var member = sourceEntity.ChildProjectGroupMembers.FirstOrDefault(m => m.MemberProjectUser != null && m.MemberProjectUser.Id.ToString() == memberUser.EntityId.Id);
                if (member != null)
                {
                    memberUser.RelativeAvailability = member.RelativeAvailability;
                }
            }

            foreach (var memberGroup in resultViewData.ProjectGroupMemberGroups.Items)
            {
                var member = sourceEntity.ChildProjectGroupMembers.FirstOrDefault(m => m.MemberProjectGroup != null && m.MemberProjectGroup.Id.ToString() == memberGroup.EntityId.Id);
                if (member != null)
                {
                    memberGroup.RelativeAvailability = member.RelativeAvailability;
                }
            }
        }

        /// <summary>
        /// Works depth-first. It takes the scope's own compositions, then appends those of each
        /// included scope. For example, A includes B and B includes C gives [A→B, B→C].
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
        /// Builds the group through the parent-based overload, then gives it an empty name, the
        /// global stereotype for ProjectGroup, and a fresh random GroupId.
        /// </summary>
        protected override ProjectGroup CreateEntity(RiaSession session, object parentEntity, ProjectGroupEntryViewData sourceViewData)
        {
            var result = CreateEntity(session, parentEntity);
            result.Name = "";
            result.StereoType = session.GetGlobalStereoTypeByType(typeof(ProjectGroup));
            result.GroupId = Guid.NewGuid();
            return result;
        }

        protected override void CopyToEntity(RiaSession session, ProjectGroup targetEntity, ProjectGroupEntryViewData sourceViewData)
        {
            targetEntity.IsDisabled = sourceViewData.IsDisabled;
            targetEntity.IsProjectAdministrator = sourceViewData.IsProjectAdministrator;
            targetEntity.Name = sourceViewData.Name;
            // The group is saved before its owned assignment list is synchronised from the view
            // data.
            session.SaveOrUpdate(targetEntity);

            //Functional Scopes Assignement
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.FunctionalScopeAssignments, sourceViewData.FunctionalScopeAssignments);
        }

        /// <summary>
        /// Branches are tested in order (Project, Pattern, IElement, wrapper) and the first match
        /// wins. A parent of any other type yields null.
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
                // Recurses with the wrapped instance, so the unwrapped object goes through the
                // same type checks.
                instance = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return instance;
        }
    }
}
