/*
 * Extension methods that answer structural questions about an Activity. They cover its stereotype,
 * its direct children by name, its ancestors through the Parent chain and its siblings under a
 * project or parent activity. They also check whether a project user is assigned to it. Assignment
 * is checked in two stages. Direct user resources are tried first, then group resources, through
 * IsUserInGroup, which walks nested groups recursively. No state is kept between calls, and every
 * answer is read from the entity's navigation properties.
 */
using System;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    public static class ActivityExtension
    {
        public static bool IsMilestone(this Activity activityToCheck)
        {
            // The stereotype test is delegated to IsStereotypeOrSubStereotypeOf with the fixed
            // name "Milestone".
            if (activityToCheck.StereoType.IsStereotypeOrSubStereotypeOf("Milestone"))
            {
                return true;
            }
            return false;
        }

        public static Activity GetChildActivityByName(this Activity activity, string name)
        {
            Activity childActivity = null;
            // Only direct children are searched, not grandchildren. The first child whose name
            // matches, compared case-insensitively with the current culture, wins. Null is
            // returned when none matches.
            foreach (var child in activity.ChildActivities)
            {
                if (child.Name.Equals(name, StringComparison.CurrentCultureIgnoreCase))
                {
                    childActivity = child;
                    break;
                }
            }

            return childActivity;
        }
        internal static bool IsUserAssignedToActivity(this Activity entity, ProjectUser projectUser)
        {
            // A null user is never assigned, so neither resource pass runs.
            if (projectUser == null)
            {
                return false;
            }

            var isAssigned = false;
            // The first pass looks only at resources that name the user directly. These are cheap
            // comparisons that can end the check before any group is expanded.
            foreach (var resource in entity.ActivityResources)
            {
                if (resource.ProjectUser == projectUser)
                {

                    isAssigned = true;
                    break;
                }
            }
            if (isAssigned)
            {
                return isAssigned;
            }

            // The second pass runs only if no direct match was found. It tries each group resource
            // in turn and stops at the first group that contains the user at any nesting depth.
            foreach (var resource in entity.ActivityResources)
            {
                if (resource.ProjectGroup != null)
                {
                    if (!IsUserInGroup(entity, projectUser, resource.ProjectGroup))
                    {
                        continue;
                    }
                    isAssigned = true;
                    break;
                }
            }

            return isAssigned;
        }

        internal static bool IsUserInGroup(this Activity entity, ProjectUser projectUser, ProjectGroup projectGroup)
        {
            var isAssigned = false;
            // Each member is either a user or a nested group. User members are compared directly
            // and group members are searched recursively. The loop ends as soon as a match is
            // found at any depth.
            foreach (ProjectGroupMember member in projectGroup.ChildProjectGroupMembers)
            {
                var memberProjectUser = member.MemberProjectUser;
                if (memberProjectUser != null)
                {
                    if (memberProjectUser == projectUser)
                    {
                        isAssigned = true;
                    }
                }
                else
                {
                    var childProjectGroup = member.MemberProjectGroup;
                    if (childProjectGroup != null)
                    {
                        isAssigned = IsUserInGroup(entity, projectUser, childProjectGroup);
                    }
                }
                if (isAssigned)
                {
                    break;
                }
            }

            return isAssigned;
        }

        public static bool IsChildOf(this Activity childActivity, Activity parentActivity)
        {
            bool isChild = false;

            // The walk starts at the parent, so an activity is never reported as its own child.
            // Any ancestor counts, not only the direct parent. For example, in A→B→C,
            // C.IsChildOf(A) is true.
            var currentActivity = childActivity.Parent;
            while (currentActivity != null)
            {
                if (currentActivity == parentActivity)
                {
                    isChild = true;
                    break;
                }

                currentActivity = currentActivity.Parent;
            }

            return isChild;
        }

        public static IEnumerable<Activity> GetSiblings(this Activity activity)
        {
            if (activity.ParentAsProject != null)
            {
                // The parent is a project, so return all root activities in the project otherwise the current activity.
                return activity.ParentAsProject.RootActivities.Where(a => a != activity);
            }

            if (activity.Parent != null)
            {
                // The parent is an activity, so return all child activities of the parent otherwise the current activity.
                return activity.Parent.ChildActivities.Where(a => a != activity);
            }

            // An activity with neither a parent project nor a parent activity has no siblings. A
            // project parent is checked first, so it takes precedence when both are set.
            return Enumerable.Empty<Activity>();
        }
    }
}
