/*
 * Carries out named user and project-group operations for a client session, with ExecuteCommand
 * choosing the handler from an operation id string. The group handlers shown here add users or
 * groups as members of a context ProjectGroup, skipping existing members and storing each member's
 * relative availability. They also list users and groups that could still be assigned, with their
 * unused availability, and delete groups or member users. Every handler gets the same RiaSession,
 * context entity, input view data and filters, and most throw unless the context entity is a
 * ProjectGroup. Entities are loaded through the session by EntityId and written back with
 * SaveOrUpdate or Remove.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using System.DirectoryServices;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageServices;
using System.Collections.ObjectModel;


namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageServices
{
    public partial class UserService : IModelService
    {
        /// <summary>
        /// The id clients reach this service by: the full name of the class.
        /// </summary>
        public const string ModelServiceId = "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.UserService";

        /// <summary>
        /// Compares users by Id, not by reference, so a user loaded again through the session still
        /// counts as a member; memberships that hold a group instead of a user are ignored.
        /// </summary>
        private static bool HasMemberUser(ProjectGroup group, ProjectUser userToAdd)
        {
            return group.ChildProjectGroupMembers.Any(
                m => m.MemberProjectUser != null && m.MemberProjectUser.Id == userToAdd.Id);
        }

        /// <summary>
        /// Returns true if groupToAdd is already a direct member of group, or if group is a direct
        /// member of groupToAdd, so a two-group loop is refused; it looks only one level deep in
        /// each direction.
        /// </summary>
        private static bool HasMemberGroup(ProjectGroup group, ProjectGroup groupToAdd)
        {
            if (group.ChildProjectGroupMembers.Any(
                    m => m.MemberProjectGroup != null && m.MemberProjectGroup.Id == groupToAdd.Id))
            {
                return true;
            }
            if (groupToAdd.ChildProjectGroupMembers.Any(
                    m => m.MemberProjectGroup != null && m.MemberProjectGroup.Id == group.Id))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Each input item names a ProjectUser by EntityId, and one ProjectGroupMember is created
        /// per user that is not yet in the group. Users already in the group are skipped without
        /// error, so sending the same list twice adds nothing the second time.
        /// </summary>
        public ViewData AssignUsersToGroup(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (!(contextEntity is ProjectGroup))
            {
                throw new InvalidOperationException("Context Entity must be ProjectGroup");
            }
            var contextGroup = (ProjectGroup) contextEntity;
            foreach (var memberUserViewData in inputViewDatas)
            {
                // The user is loaded again by EntityId because the input only carries view data,
                // and the duplicate check needs the user's Id.
                var userToAdd = session.QueryEntity<ProjectUser>(memberUserViewData.EntityId);
                if (HasMemberUser(contextGroup, userToAdd))
                {
                    continue;
                }
                // The share comes from the dialog row when the item is an AssignableUserViewData
                // (for example 0.5, as filled in by BrowseAssignableUsersOfGroup); any other
                // ViewData gets 0.0.
                var projectGroupMember = new ProjectGroupMember
                    {
                        MemberProjectUser = userToAdd,
                        RelativeAvailability = (memberUserViewData is AssignableUserViewData)
                                                   ? ((AssignableUserViewData)memberUserViewData).RelativeAvailability
                                                   : 0.0
                    };
                // The member is linked to the group before it is saved, and the group is touched
                // once for each member added.
                contextGroup.AddItemToChildProjectGroupMembers(projectGroupMember);
                contextGroup.Touch();
                session.SaveOrUpdate(projectGroupMember);
            }
            // No view data is returned; the caller only sees the stored changes.
            return null;
        }

        /// <summary>
        /// Matches operationId by exact, case-sensitive string comparison and passes the arguments
        /// through unchanged; an id with no case throws, naming the id.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData resultViewData = null;
            switch (operationId)
            {
                case "AssignUsersToGroup":
                    resultViewData = AssignUsersToGroup(session, contextEntity, inputViewDatas, filter);
                    break;
                case "BrowseAssignableUsersOfGroup":
                    resultViewData = BrowseAssignableUsersOfGroup(session, contextEntity, inputViewDatas, filter);
                    break;
                case "BrowseAssignableGroupsOfGroup":
                    resultViewData = BrowseAssignableGroupsOfGroup(session, contextEntity, inputViewDatas, filter);
                    break;
                case "AssignGroupsToGroup":
                    resultViewData = AssignGroupsToGroup(session, contextEntity, inputViewDatas, filter);
                    break;
                case "DeleteMemberUser":
                    resultViewData = DeleteMemberUser(session, contextEntity, inputViewDatas, filter);
                    break;
                case "DeleteMemberGroup":
                    resultViewData = DeleteMemberGroup(session, contextEntity, inputViewDatas, filter);
                    break;
                case "BrowseAssignableProfiles":
                    resultViewData = BrowseAssignableProfiles(session, contextEntity, inputViewDatas, filter);
                    break;
                case "AddProjectUsers":
                    resultViewData = AddProjectUsers(session, contextEntity, inputViewDatas, filter);
                    break;
                case "DeleteProjectUser":
                    resultViewData = DeleteProjectUser(session, contextEntity, inputViewDatas, filter);
                    break;
                case "AddProjectUsersToGroup":
                    // Only the first input item is passed on: with empty input the handler gets
                    // null, and an item of another type makes the cast throw InvalidCastException.
                    resultViewData = AddProjectUsersToGroup(session, contextEntity, (ProjectGroupMemberAvailabilitiesDialogData)inputViewDatas.FirstOrDefault(), filter);
                    break;
                case "UpdateProjectUser":
                    resultViewData = UpdateProjectUser(session, contextEntity, inputViewDatas, filter);
                    break;
                case "DeleteProjectGroup":
                    resultViewData = DeleteProjectGroup(session, contextEntity, inputViewDatas, filter);
                    break;
                case "QueryActiveUser":
                    resultViewData = QueryActiveUser(session, contextEntity, inputViewDatas, filter);
                    break;
                case "MoveUserToOrganization":
                    resultViewData = MoveUserToOrganization(session, contextEntity, inputViewDatas, filter);
                    break;
                case "CanMoveUserToOrganization":
                    resultViewData = CanMoveUserToOrganization(session, contextEntity, inputViewDatas, filter);
                    break;
                case "DeleteProjectUsers":
                    resultViewData = DeleteProjectUsers(session, contextEntity, inputViewDatas, filter);
                    break;
                case "GetExistingOrganizationUsers":
                    resultViewData = GetExistingOrganizationUsers(session, contextEntity, inputViewDatas, filter);
                    break;
                case "AssignUserToProjects":
                    resultViewData = AssignUserToProjects(session, contextEntity, inputViewDatas, filter);
                    break;
                case "BrowseProjectGroups":
                    resultViewData = BrowseProjectGroups(session, contextEntity, inputViewDatas, filter);
                    break;
                case "BrowseProjectUsers":
                    resultViewData = BrowseProjectUsers(session, contextEntity, inputViewDatas, filter);
                    break;
                case "QueryProjectGroupMemberAvailabilitiesDialog":
                    resultViewData = QueryProjectGroupMemberAvailabilitiesDialog(session, contextEntity, inputViewDatas, filter);
                    break;
                case "QueryProjectGroupMemberAvailabilitiesDialogForMove":
                    resultViewData = QueryProjectGroupMemberAvailabilitiesDialogForMove(session, contextEntity, inputViewDatas, filter);
                    break;
                case "QueryProjectGroupMemberAvailabilitiesDialogForCopy":
                    resultViewData = QueryProjectGroupMemberAvailabilitiesDialogForCopy(session, contextEntity, inputViewDatas, filter);
                    break;
                case "DropMembersOnGroupForMove":
                    resultViewData = DropMembersOnGroupForMove(session, contextEntity, inputViewDatas, filter);
                    break;
                case "DropMembersOnGroupForCopy":
                    resultViewData = DropMembersOnGroupForCopy(session, contextEntity, inputViewDatas, filter);
                    break;
                case "AddCurrentDatabaseUserToCurrentProject":
                    resultViewData = AddCurrentDatabaseUserToCurrentProject(session, contextEntity, inputViewDatas, filter);
                    break;
                case "BrowseAssignableFunctionalScopes":
                    resultViewData = BrowseAssignableFunctionalScopes(session, contextEntity, inputViewDatas, filter);
                    break;
                case "AddActiveDirectoryUsersToProjectGroup":
                    resultViewData = AddActiveDirectoryUsersToProjectGroup(session, contextEntity, inputViewDatas, filter);
                    break;
                default:
                    throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }
            return resultViewData;
        }

        /// <summary>
        /// Removes a ProjectGroup together with the records that point to it, deleting those
        /// records first and the group last.
        /// </summary>
        public ViewData DeleteProjectGroup(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (!(contextEntity is ProjectGroup))
            {
                throw new InvalidOperationException("Context Entity must be ProjectGroup");
            }
            var group = (ProjectGroup)contextEntity;

            //Entfernt ViewGroupProjectGroups, weil die Assoziation nicht cascaded oder rekursiv ist
            foreach (var viewGroupProjectGroup in group.ViewGroupProjectGroups)
            {
                viewGroupProjectGroup.Remove();
            }

            //Entfernt ProjectGroupMembers, weil die Assoziation nicht cascaded ist
            foreach (var projectGroupMember in group.MemberOfGroup)
            {
                projectGroupMember.Remove();
            }

            // Removed only after its dependent records, so nothing still refers to it when it
            // goes.
            group.Remove();

            // Always returns null.
            return null;
        }

        /// <summary>
        /// Lists the project's users who are not yet members of the context group, each with how
        /// much availability they have left outside this group.
        /// </summary>
        public ViewData BrowseAssignableUsersOfGroup(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (!(contextEntity is ProjectGroup))
            {
                throw new InvalidOperationException("Context Entity must be ProjectGroup");
            }
            var contextGroup = (ProjectGroup) contextEntity;

            var assignedUsers = contextGroup.ChildProjectGroupMembers
                                                    .Where(m => m.MemberProjectUser != null)
                                                    .Select(m => m.MemberProjectUser);
            // Except drops users who are already direct members and yields each remaining user
            // once.
            var assignableProjectUsers = contextGroup.Project.ProjectUsers.Except(assignedUsers);
            var dialogData = new AssignableUsersDialogData
                                 {
                                     AssignableUsers = new ViewDataCollection<AssignableUserViewData>()
                                 };
            foreach (var assignableProjectUser in assignableProjectUsers)
            {
                var assignableUserViewData = session.QueryViewData<AssignableUserViewData>(assignableProjectUser);
                // The share left is 1 minus what the user already gives to other groups. Example:
                // 0.3 in group A and 0.5 in group B gives 1 - 0.8 = 0.2 when browsing for group C.
                assignableUserViewData.MaxAvailableRelativeAvailability = (1.0 -
                   assignableProjectUser.MemberOfGroup
                   .Where(m => m.ProjectGroup != contextGroup)
                   .Sum(m => m.RelativeAvailability));
                // The suggested share starts at the maximum, and AssignUsersToGroup later stores
                // whatever value comes back in this field.
                assignableUserViewData.RelativeAvailability = assignableUserViewData.MaxAvailableRelativeAvailability;
                dialogData.AssignableUsers.Add(assignableUserViewData);
            }
            return dialogData;
        }

        /// <summary>
        /// Returns the groups that are direct members of the given group, leaving out user members.
        /// </summary>
        private IEnumerable<ProjectGroup> GetAssignedSystemGroups(ProjectGroup group)
        {
            return group.ChildProjectGroupMembers.Where(m => m.MemberProjectGroup != null).Select(m => m.MemberProjectGroup);
        }

        /// <summary>
        /// Unlike the other handlers, a missing or non-group context entity is accepted:
        /// contextGroup is then null, no group is excluded as the target, and every membership
        /// counts when working out the availability left.
        /// </summary>
        public ViewData BrowseAssignableGroupsOfGroup(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var contextGroup = (contextEntity as ProjectGroup);

            IEnumerable<ProjectGroup> alreadyAssignedGroups = new List<ProjectGroup>();
            var groupInputData = inputViewDatas.OfType<ProjectGroupDialogData>().FirstOrDefault();

            // Dialog data, when sent, takes priority over the stored members, so groups added in
            // the dialog but not yet saved are also left out of the list.
            if (groupInputData != null)
            {
                // The query is lazy: each group is loaded by EntityId only when the list is
                // enumerated later in GetAssignableProjectGroupsForGroup.
                alreadyAssignedGroups = groupInputData.ProjectGroupMembers.Items
                    .Where(m => m.MemberProjectGroup != null)
                    .Select(m => m.MemberProjectGroup)
                    .Select(g => session.QueryEntity<ProjectGroup>(g.EntityId));
            }
            else if (contextGroup != null)
            {
                alreadyAssignedGroups = GetAssignedSystemGroups(contextGroup);
            }

            // Candidates come from the session's current project, not from contextGroup.Project,
            // so this also works when contextGroup is null.
            IEnumerable<ProjectGroup> assignableProjectGroups = GetAssignableProjectGroupsForGroup(session.GetProject(), contextGroup, alreadyAssignedGroups);

            var dialogData = new AssignableGroupsDialogData
                                 {
                                     AssignableGroups = new ViewDataCollection<AssignableGroupViewData>()
                                 };
            foreach (var assignableProjectGroup in assignableProjectGroups)
            {
                var assignableGroupViewData = session.QueryViewData<AssignableGroupViewData>(assignableProjectGroup);
                // Same rule as for users: 1 minus the shares the group already gives to parent
                // groups other than the context group.
                assignableGroupViewData.MaxAvailableRelativeAvailability = (1.0 -
                                                                            assignableProjectGroup.MemberOfGroup
                                                                            .Where(m => contextGroup == null || m.ProjectGroup != contextGroup)
                                                                            .Sum(m => m.RelativeAvailability));
                assignableGroupViewData.RelativeAvailability = assignableGroupViewData.MaxAvailableRelativeAvailability;
                dialogData.AssignableGroups.Add(assignableGroupViewData);
            }
            return dialogData;
        }

        /// <summary>
        /// Returns the project's groups that may become members of contextProjectGroup. The group
        /// itself, every group that contains it at any depth, and the groups already added are left
        /// out, because adding an ancestor as a member would make a loop.
        /// </summary>
        private IEnumerable<ProjectGroup> GetAssignableProjectGroupsForGroup(Project project, ProjectGroup contextProjectGroup, IEnumerable<ProjectGroup> alreadyAddedProjectGroups)
        {
            ReadOnlyCollection<ProjectGroup> projectGroups = project.ProjectGroups;

            var invalidProjectGroups = new List<ProjectGroup>();

            if (contextProjectGroup != null)
            {
                invalidProjectGroups.Add(contextProjectGroup); 
            }

            bool invalidProjectGroupsChanged;
            // Repeats passes over all groups until one pass adds nothing. Example: C is the
            // context, B contains C and A contains B. If A comes before B in the list, the first
            // pass adds only B, the second adds A, and the third adds nothing, so the loop stops.
            do
            {
                invalidProjectGroupsChanged = false;
                foreach (var pg in projectGroups)
                {
                    // The check for groups already in the list keeps it free of duplicates, and it
                    // ends the loop: each further pass must add a new group, and there are only as
                    // many passes as groups.
                    if (pg.ChildProjectGroupMembers.Any(gm => gm.MemberProjectGroup != null && invalidProjectGroups.Contains(gm.MemberProjectGroup)) && !invalidProjectGroups.Contains(pg))
                    {
                        invalidProjectGroups.Add(pg);
                        invalidProjectGroupsChanged = true;
                    }
                }
            } while (invalidProjectGroupsChanged);

            // Already-added groups join the list only after the search, so they are left out
            // themselves but their parent groups are not.
            invalidProjectGroups.AddRange(alreadyAddedProjectGroups);

            return projectGroups.Except(invalidProjectGroups);
        }

        /// <summary>
        /// Works like AssignUsersToGroup, with group members: each input EntityId is loaded as a
        /// ProjectGroup, and groups that HasMemberGroup reports are skipped. The share comes from
        /// AssignableGroupViewData, otherwise 0.0.
        /// </summary>
        public ViewData AssignGroupsToGroup(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (!(contextEntity is ProjectGroup))
            {
                throw new InvalidOperationException("Context Entity must be ProjectGroup");
            }
            var contextGroup = (ProjectGroup) contextEntity;
            foreach (var groupViewData in inputViewDatas)
            {
                var groupToAdd = session.QueryEntity<ProjectGroup>(groupViewData.EntityId);
                if (HasMemberGroup(contextGroup, groupToAdd))
                {
                    continue;
                }
                var projectGroupMember = new ProjectGroupMember
                    {
                        MemberProjectGroup = groupToAdd,
                        RelativeAvailability = (groupViewData is AssignableGroupViewData)
                                                   ? ((AssignableGroupViewData)groupViewData).RelativeAvailability 
                                                   : 0.0
                    };
                contextGroup.AddItemToChildProjectGroupMembers(projectGroupMember);
                contextGroup.Touch();
                session.SaveOrUpdate(projectGroupMember);
            }
            return null;
        }

        /// <summary>
        /// Removes the memberships of the input users from the context group. Unlike the other
        /// handlers, a context entity of the wrong type throws ArgumentException here.
        /// </summary>
        public ViewData DeleteMemberUser(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (!(contextEntity is ProjectGroup))
            {
                throw new ArgumentException("ContextEntity must be ProjectGroup");
            }
            var contextGroup = (ProjectGroup) contextEntity;
            foreach (var memberViewData in inputViewDatas)
            {
                var assignedUser = session.QueryEntity<ProjectUser>(memberViewData.EntityId);
                // Only the first membership found for the user is removed; a user with no
                // membership in this group is skipped without error.
                var projectGroupMember = contextGroup.ChildProjectGroupMembers.FirstOrDefault(
                    m => m.MemberProjectUser != null && m.MemberProjectUser.Id == assignedUser.Id);
                if (projectGroupMember != null)
                {
                    projectGroupMember.Remove();
                }
            }
            // The group is saved once, after all removals, not once per user.
            session.SaveOrUpdate(contextGroup);
            return null;
        }
    }
}
