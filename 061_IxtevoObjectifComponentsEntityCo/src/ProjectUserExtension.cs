/*
 * Extension methods for ProjectUser. They format its id and name, filter its working times by
 * activity, and report whether it is active. They also resolve group membership and functional
 * scopes through the group hierarchy. Group membership is expanded recursively in both directions.
 * GetGroupWithParentGroupsRecursive climbs to enclosing groups for scope assignments.
 * GetGroupWithNestedGroupsRecursive descends into nested groups for membership checks.
 * Export/import rights fall back from the project user to its User, whose own extension falls back
 * in turn to the database user.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    public static class ProjectUserExtension
    {
        public static string PID(this ProjectUser entity)
        {
            // With an Id of 42 this produces "ProjectUser_ID= 42".
            return string.Format("ProjectUser_ID= {0}", entity.Id.ToString());
        }

        public static string GetName(this ProjectUser entity)
        {
            var name =  entity.User.DatabaseUser.FullName;

            // The login is used when the full name is null or empty, so a name is available even
            // for users without a full name set.
            if (string.IsNullOrEmpty(name))
            {
                name = entity.User.DatabaseUser.Login;
            }

            return name;
        }


        public static IEnumerable<ActivityWorkingTime> GetActivityWorkingTimes(this ProjectUser entity, Activity pi_oActivity, bool pi_bAllActivityIndependent)
        {
            IEnumerable<ActivityWorkingTime> l_oResult = entity.InternalActivityWorkingTimes;
            
            // The independent flag takes precedence. When it is set, only entries with no activity
            // are kept and pi_oActivity is ignored. When the flag is false and no activity is
            // given, every entry is returned unfiltered. The filters are lazy Where clauses over
            // InternalActivityWorkingTimes.
            if (pi_bAllActivityIndependent)
            {
                l_oResult = l_oResult.Where(r =>
                    {
                        return r.Activity == null;
                    }
                    );
            }
            else if (pi_oActivity != null)
            {
                l_oResult = l_oResult.Where(r => {return r.Activity == pi_oActivity; });
            }

            return l_oResult;
        }

        public static IEnumerable<ActivityWorkingTime> GetActivityWorkingTimes(this ProjectUser entity, Activity pi_oActivity)
        {
            // Passing false means a null activity returns all entries, not just
            // activity-independent ones.
            return entity.GetActivityWorkingTimes(pi_oActivity, false);
        }

        public static IEnumerable<ActivityWorkingTime> GetActivityWorkingTimes(this ProjectUser entity)
        {
            return entity.GetActivityWorkingTimes(null);
        }

        public static bool IsUserActive(this ProjectUser entity)
        {
            // A user counts as active only when it is both enabled and marked active.
            return (!entity.IsDisabled && entity.IsActive);
        }

        public static IEnumerable<FunctionalScope> GetAllFunctionalScopesRecursive(this ProjectUser entity)
        {
            // Each assigned scope is expanded to include the scopes it includes. Distinct then
            // removes scopes reached through more than one assignment or inclusion path.
            var scopes = entity.GetFunctionalScopeAssignments().SelectMany(assignment => assignment.FunctionalScope.GetScopeWithIncludedFunctionalScopesRecursive());

            return scopes.Distinct();
        }

        public static IEnumerable<ProjectGroupFunctionalScopeAssignment> GetFunctionalScopeAssignments(this ProjectUser entity)
        {
            // Groups the user belongs to directly are combined with all groups that contain them.
            // Distinct ensures a group reached by two paths contributes its assignments once.
            IEnumerable<ProjectGroup> allGroups = entity.MemberOfGroup.SelectMany(member => GetGroupWithParentGroupsRecursive(member.ProjectGroup)).Distinct();
            return allGroups.SelectMany(group => group.FunctionalScopeAssignments);
        }

        /// <summary>
        /// Calculate all groups, including the parent group and the parent groups of the parent group. (Recursiv!)
        /// </summary>
        /// <param name="projectGroup"></param>
        /// <returns></returns>
        private static IEnumerable<ProjectGroup> GetGroupWithParentGroupsRecursive(ProjectGroup projectGroup)
        {
            // The starting group is included, so the result is never empty.
            var list = new List<ProjectGroup>(new [] {projectGroup});
            foreach (var parent in projectGroup.MemberOfGroup.Select(member => member.ProjectGroup).ToArray())
            {
                //return a list with the parent and the parent of the parent ... 
                list.AddRange(GetGroupWithParentGroupsRecursive(parent));
            }
            // Distinct removes repeats from diamond-shaped hierarchies. For example, if G is in P1
            // and P2 and both are in R, the list G,P1,R,P2,R becomes G,P1,R,P2.
            return list.Distinct();
        }

        public static bool IsMemberOfGroupRecursive(this ProjectUser projectUser, ProjectGroup projectGroup)
        {
            if (projectGroup == null)
            {
                return false;
            }

            //get all groups (calculate recursive)
            var allGroups = GetGroupWithNestedGroupsRecursive(projectGroup);

            //check if a group is a parent of the member also calculate recursive
            return allGroups.Any(grp => projectUser.MemberOfGroup.Select(memberOf => memberOf.ProjectGroup).Contains(grp));
        }

        /// <summary>
        /// Calculate all groups, including the group and the nested groups recursive!
        /// </summary>
        /// <param name="projectGroup"></param>
        /// <returns></returns>
        private static IEnumerable<ProjectGroup> GetGroupWithNestedGroupsRecursive(ProjectGroup projectGroup)
        {
            var list = new List<ProjectGroup>(new[] { projectGroup });
            // Members that are users have a null MemberProjectGroup and are filtered out, so only
            // nested groups are descended into.
            foreach (var child in projectGroup.ChildProjectGroupMembers.Select(member => member.MemberProjectGroup).Where(grp => grp != null).ToArray())
            {
                list.AddRange(GetGroupWithNestedGroupsRecursive(child));
            }
            return list.Distinct();
        }

        /// <summary>
        /// gets the export/import rights of a projectUser.
        /// If the setting of the user has an override, this setting will be returned.
        /// </summary>
        /// <param name="projectUser"></param>
        /// <returns>rights</returns>
        public static ExportImportRights GetExportImportRights(this ProjectUser projectUser)
        {
            if (projectUser == null)
            {
                throw new ArgumentNullException("projectUser");
            }
            // A project-level override wins. Otherwise the User's rights are used, which follow
            // the same override rule one level up.
            if (projectUser.OverrideExportImportRights)
            {
                return projectUser.ExportImportRights;
            }
            return (projectUser.User.GetExportImportRights());
        }
    }
}
