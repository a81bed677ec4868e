/*
 * Builds dialog view data that proposes how much of a project user's or project group's
 * availability is still free for membership in project groups, and loads a project's assignable
 * groups. The three public dialog queries turn input view data into entities through EntityService
 * and pass them to one private builder, which returns one ProjectGroupContextViewData per target
 * group, with a row per candidate user and per candidate group. The plain query targets its input
 * groups; the move and copy queries target the context group. The move query passes calculations
 * that ignore the memberships being moved, while the others use the builder's defaults.
 * BrowseProjectGroups resolves the project from the context entity or the session and hands the
 * groups to CalculateRelativeAvailabilities.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageServices
{
    public partial class UserService : IModelService
    {
        /// <summary>
        /// Every ProjectGroupEntryViewData input becomes a target group and every
        /// ProjectUserEntryViewData input becomes a candidate user; contextEntity and filter are
        /// not read.
        /// </summary>
        public ViewData QueryProjectGroupMemberAvailabilitiesDialog(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // ToList loads the entities once, so the Any check and the builder's loops do not each
            // call QueryEntity again.
            IEnumerable<ProjectGroup> inputProjectGroups = inputViewDatas.OfType<ProjectGroupEntryViewData>().Select((pu) =>
            {
                return EntityService.QueryEntity<ProjectGroup>(session, pu.EntityId);
            }).ToList();
            // Both input kinds are required. Groups are checked first, so when neither is present
            // the message names ProjectGroupEntryViewData.
            if (!inputProjectGroups.Any())
            {
                throw new ArgumentException(string.Format("inputViewDatas of type '{0}' must be present.", typeof(ProjectGroupEntryViewData).Name));
            }

            IEnumerable<ProjectUser> inputProjectUsers = inputViewDatas.OfType<ProjectUserEntryViewData>().Select((pu) =>
            {
                return EntityService.QueryEntity<ProjectUser>(session, pu.EntityId);
            }).ToList();
            if (!inputProjectUsers.Any())
            {
                throw new ArgumentException(string.Format("inputViewDatas of type '{0}' must be present.", typeof(ProjectUserEntryViewData).Name));
            }

            // An empty candidate-group list means each target gets rows for users only.
            return this.QueryProjectGroupMemberAvailabilitiesDialog(session, inputProjectGroups, inputProjectUsers, Enumerable.Empty<ProjectGroup>(), null, null);
        }

        /// <summary>
        /// The context group is the only target, and the candidates are the members of the rows
        /// being moved.
        /// </summary>
        public ViewData QueryProjectGroupMemberAvailabilitiesDialogForMove(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ProjectGroup contextProjectGroup = contextEntity as ProjectGroup;
            if (contextProjectGroup == null)
            {
                throw new ArgumentException(string.Format("contextEntity must be of type '{0}'", typeof(ProjectGroup).Name), "contextEntity");
            }

            // Kept as a list because both calculations search it again for every candidate.
            List<ProjectGroupMemberAvailabilityViewData> inputProjectGroupMembers = inputViewDatas.OfType<ProjectGroupMemberAvailabilityViewData>().ToList();

            IList<ProjectUser> inputProjectUsers = inputProjectGroupMembers.Where(m => m.MemberProjectUser != null).Select(m =>
            {
                return EntityService.QueryEntity<ProjectUser>(session, m.MemberProjectUser.EntityId);
            }).ToList();

            // Groups come from moved rows that have a member group and also from plain
            // ProjectGroupEntryViewData inputs. No input kind is required here, so with no inputs
            // the target gets an empty row list.
            IList<ProjectGroup> inputProjectGroups = inputProjectGroupMembers.Where(m => m.MemberProjectGroup != null).Select(m =>
            {
                return EntityService.QueryEntity<ProjectGroup>(session, m.MemberProjectGroup.EntityId);
            }).Concat(inputViewDatas.OfType<ProjectGroupEntryViewData>().Select(pg =>
            {
                return EntityService.QueryEntity<ProjectGroup>(session, pg.EntityId);
            })).ToList();
            
            // Memberships that belong to the rows being moved do not count against the user.
            // Example: memberships in A at 0.5 and B at 0.3, moving the row owned by A, gives 1 -
            // 0.3 = 0.7; sums above 1 clamp to 0.
            Func<ProjectUser, double> singleProjectUserCalculation = (inputProjectUser) =>
            {
                var associatedGroupMemberIds = this.GetAssociatedGroupMembers(session, inputProjectUser, inputProjectGroupMembers).Select(m => m.Id);
                return Math.Max(0d, 1d - inputProjectUser.MemberOfGroup.Where(m => !associatedGroupMemberIds.Contains(m.Id)).Sum(m => m.RelativeAvailability));
            };

            // Same rule for a candidate group, whose moved rows are matched through
            // MemberProjectGroup instead of MemberProjectUser.
            Func<ProjectGroup, double> singleProjectGroupCalculation = (inputProjectGroup) =>
            {
                var associatedGroupMemberIds = this.GetAssociatedGroupMembers(session, inputProjectGroup, inputProjectGroupMembers).Select(m => m.Id);
                return Math.Max(0d, 1d - inputProjectGroup.MemberOfGroup.Where(m => !associatedGroupMemberIds.Contains(m.Id)).Sum(m => m.RelativeAvailability));
            };

            return this.QueryProjectGroupMemberAvailabilitiesDialog(session, new List<ProjectGroup>() { contextProjectGroup }, inputProjectUsers, inputProjectGroups, singleProjectUserCalculation, singleProjectGroupCalculation);
        }

        /// <summary>
        /// Takes the same inputs as the move query but passes no calculations, so the copied
        /// memberships still count. With the move example's figures the proposal is 1 - 0.8 = 0.2.
        /// </summary>
        public ViewData QueryProjectGroupMemberAvailabilitiesDialogForCopy(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ProjectGroup contextProjectGroup = contextEntity as ProjectGroup;
            if (contextProjectGroup == null)
            {
                throw new ArgumentException(string.Format("contextEntity must be of type '{0}'", typeof(ProjectGroup).Name), "contextEntity");
            }

            List<ProjectGroupMemberAvailabilityViewData> inputProjectGroupMembers = inputViewDatas.OfType<ProjectGroupMemberAvailabilityViewData>().ToList();

            IList<ProjectUser> inputProjectUsers = inputProjectGroupMembers.Where(m => m.MemberProjectUser != null).Select(m =>
            {
                return EntityService.QueryEntity<ProjectUser>(session, m.MemberProjectUser.EntityId);
            }).ToList();

            IList<ProjectGroup> inputProjectGroups = inputProjectGroupMembers.Where(m => m.MemberProjectGroup != null).Select(m =>
            {
                return EntityService.QueryEntity<ProjectGroup>(session, m.MemberProjectGroup.EntityId);
            }).Concat(inputViewDatas.OfType<ProjectGroupEntryViewData>().Select(pg =>
            {
                return EntityService.QueryEntity<ProjectGroup>(session, pg.EntityId);
            })).ToList();

            return this.QueryProjectGroupMemberAvailabilitiesDialog(session, new List<ProjectGroup>() { contextProjectGroup }, inputProjectUsers, inputProjectGroups, null, null);
        }

        /// <summary>
        /// The dialog for giving each target group the users and groups: one row per user and per
        /// group in every target group, proposing the share the member still has free. Without a
        /// calculation every existing membership counts against the member. A member already in
        /// the target group gets the row of that membership, so that its share is updated.
        /// </summary>
        private ViewData QueryProjectGroupMemberAvailabilitiesDialog(RiaSession session, IEnumerable<ProjectGroup> targetProjectGroups, IEnumerable<ProjectUser> projectUsers, IEnumerable<ProjectGroup> projectGroups, Func<ProjectUser, double> singleProjectUserCalculation, Func<ProjectGroup, double> singleProjectGroupCalculation)
        {
            // Fallback when no calculation is given. Example: memberships of 0.6 and 0.7 sum to
            // 1.3, and Math.Max turns the resulting -0.3 into 0.
            Func<ProjectUser, double> calculateUser = singleProjectUserCalculation
                ?? (projectUser => Math.Max(0d, 1d - projectUser.MemberOfGroup.Sum(m => m.RelativeAvailability)));
            Func<ProjectGroup, double> calculateGroup = singleProjectGroupCalculation
                ?? (projectGroup => Math.Max(0d, 1d - projectGroup.MemberOfGroup.Sum(m => m.RelativeAvailability)));

            var result = new ProjectGroupMemberAvailabilitiesDialogData { ProjectGroups = new ViewDataCollection<ProjectGroupContextViewData>() };
            // Within each target, user rows come before group rows, in input order; duplicate
            // inputs produce duplicate rows.
            foreach (ProjectGroup targetProjectGroup in targetProjectGroups)
            {
                var members = new List<ProjectGroupMemberAvailabilityViewData>();
                foreach (ProjectUser projectUser in projectUsers)
                {
                    // The lookup compares entities with ==. A found membership yields a row
                    // queried from that membership; otherwise a new row carries only the member's
                    // view data.
                    ProjectGroupMember membership = targetProjectGroup.ChildProjectGroupMembers.FirstOrDefault(m => m.MemberProjectUser == projectUser);
                    ProjectGroupMemberAvailabilityViewData member = membership != null
                        ? ViewDataServiceFactory.QueryViewData<ProjectGroupMemberAvailabilityViewData>(session, membership, 0)
                        : new ProjectGroupMemberAvailabilityViewData { MemberProjectUser = ViewDataServiceFactory.QueryViewData<ProjectGroupMemberAvailabilityUserViewData>(session, projectUser, 0) };
                    member.MaxAvailableRelativeAvailability = calculateUser(projectUser);
                    // The proposed value replaces whatever share the view data of an existing
                    // membership carried.
                    member.RelativeAvailability = member.MaxAvailableRelativeAvailability;
                    members.Add(member);
                }

                foreach (ProjectGroup projectGroup in projectGroups)
                {
                    ProjectGroupMember membership = targetProjectGroup.ChildProjectGroupMembers.FirstOrDefault(m => m.MemberProjectGroup == projectGroup);
                    ProjectGroupMemberAvailabilityViewData member = membership != null
                        ? ViewDataServiceFactory.QueryViewData<ProjectGroupMemberAvailabilityViewData>(session, membership, 0)
                        : new ProjectGroupMemberAvailabilityViewData { MemberProjectGroup = ViewDataServiceFactory.QueryViewData<ProjectGroupMemberAvailabilityGroupViewData>(session, projectGroup, 0) };
                    member.MaxAvailableRelativeAvailability = calculateGroup(projectGroup);
                    member.RelativeAvailability = member.MaxAvailableRelativeAvailability;
                    members.Add(member);
                }

                // The target's view data is queried at depth 0, and its member collection is then
                // replaced with the rows built above.
                ProjectGroupContextViewData targetViewData = ViewDataServiceFactory.QueryViewData<ProjectGroupContextViewData>(session, targetProjectGroup, 0);
                targetViewData.ProjectGroupMembers = new ViewDataCollection<ProjectGroupMemberAvailabilityViewData>(members);
                result.ProjectGroups.Add(targetViewData);
            }

            return result;
        }

        /// <summary>
        /// Finds the user's memberships that the candidate rows represent. Rows are matched to the
        /// user by entity id with version ignored, and memberships are matched to rows through the
        /// row's owner group.
        /// </summary>
        private IEnumerable<ProjectGroupMember> GetAssociatedGroupMembers(RiaSession session, ProjectUser memberProjectUser, IEnumerable<ProjectGroupMemberAvailabilityViewData> groupMemberCandidates)
        {
            EntityId memberProjectUserId = EntityService.GetEntityId(session, memberProjectUser);

            // Deferred query: it is re-evaluated each time the Any below runs.
            IEnumerable<ProjectGroupMemberAvailabilityViewData> associatedGroupMemberViewDatas =
                groupMemberCandidates.Where(
                    m => m.MemberProjectUser != null && m.MemberProjectUser.EntityId.EqualsIgnoreVersion(memberProjectUserId));

            // Owner ids are compared as strings against ProjectGroup.Id.ToString(). Rows without
            // an owner group never match, so their memberships keep counting.
            return memberProjectUser.MemberOfGroup.Where(
                m => associatedGroupMemberViewDatas.Any(am => am.OwnerProjectGroup != null && am.OwnerProjectGroup.EntityId.Id == m.ProjectGroup.Id.ToString()));
        }

        /// <summary>
        /// Group counterpart of the user overload above, matching rows through MemberProjectGroup.
        /// </summary>
        private IEnumerable<ProjectGroupMember> GetAssociatedGroupMembers(RiaSession session, ProjectGroup memberProjectGroup, IEnumerable<ProjectGroupMemberAvailabilityViewData> groupMemberCandidates)
        {
            EntityId memberProjectGroupId = EntityService.GetEntityId(session, memberProjectGroup);

            IEnumerable<ProjectGroupMemberAvailabilityViewData> associatedGroupMemberViewDatas =
                groupMemberCandidates.Where(
                    m => m.MemberProjectGroup != null && m.MemberProjectGroup.EntityId.EqualsIgnoreVersion(memberProjectGroupId));

            return memberProjectGroup.MemberOfGroup.Where(
                m => associatedGroupMemberViewDatas.Any(am => am.OwnerProjectGroup != null && am.OwnerProjectGroup.EntityId.Id == m.ProjectGroup.Id.ToString()));
        }

        public ViewData BrowseProjectGroups(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // The project is taken from the first source that yields one: a Project context, a
            // ProjectUser's project, a ProjectGroup's project, then the session's context entity
            // id.
            Project project = contextEntity as Project;
            if (project == null)
                project = (contextEntity as ProjectUser)?.Project;
            if (project == null)
                project = (contextEntity as ProjectGroup)?.Project;
            if (project == null) // as last and fallback resort of defining context entity, use session info
                project = session.SessionInfo is ObjectifSessionInfo ? EntityService.QueryEntity<Project>(session, (((ObjectifSessionInfo)session.SessionInfo).ContextEntityId)) : null;
            if (project == null)
                throw new InvalidOperationException("context project is not set");

            // Depth int.MaxValue asks for the whole view data tree, with the caller's filter
            // passed through.
            AssignableGroupsDialogData result = ViewDataServiceFactory.QueryViewData<AssignableGroupsDialogData>(session, project, int.MaxValue, filter);

            // The context group is passed only when contextEntity is a ProjectGroup; for a Project
            // or ProjectUser context it is null.
            this.CalculateRelativeAvailabilities(session, result.AssignableGroups.Items, contextEntity as ProjectGroup);

            return result;
        }
    }
}
