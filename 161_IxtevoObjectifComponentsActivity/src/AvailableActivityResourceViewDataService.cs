/*
 * Turns one resource candidate for an activity into AvailableActivityResourceViewData. The
 * candidate is a project user, a project group, a resource request or the project itself.
 * CopyFromEntity picks a branch by runtime type and fills the matching id, a display name from the
 * GetResourceName overloads and the working time available per day. It then hands the collected
 * group memberships to the factory as child view data. Any other type raises
 * InvalidOperationException, and for revisions only the membership collection is assigned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Calculators;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    public class AvailableActivityResourceViewDataService : EntityAndRevisionViewDataServiceBase<AvailableActivityResourceViewData, object, object>
    {
        protected override void CopyFromEntity(RiaSession session, AvailableActivityResourceViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int childrenDepth = Math.Max(0, depth - 1);

            IEnumerable<ProjectGroupMember> projectGroupMembers = new List<ProjectGroupMember>();

            // Each branch assigns exactly one of ProjectUserId, ProjectGroupId, ResourceRequestId
            // or ProjectId, so the id that is set matches the branch taken.
            if (sourceEntity is ProjectUser)
            {
                ProjectUser projectUser = (ProjectUser)sourceEntity;

                resultViewData.Name = GetResourceName(projectUser);
                resultViewData.ProjectUserId = EntityService.GetEntityId(session, projectUser);
                resultViewData.IsInactive = !ProjectUserExtension.IsUserActive(projectUser);
                // Both range bounds are the current moment, so the calculator is asked only about
                // now; the two DateTime.Now reads may differ by a few ticks.
                resultViewData.AvailableWorkingTimePerDay = ActivityResourceAvailableTimeCalculator.CalculateProjectUserWorkingTimePerDay(projectUser, DateTime.Now, DateTime.Now);

                projectGroupMembers = projectUser.MemberOfGroup;

                // Only requests of the user's own project are examined. A request counts when the
                // user's User appears among the users of its resource pool, compared with
                // Contains, which uses the default equality of that type.
                var memberResourceRequests = projectUser.Project.ResourceRequests.Where(r => r.ResourcePool.ResourcePoolUsers.Select(rpu => rpu.User).Contains(projectUser.User));

                resultViewData.MemberOfResourceRequestIds = memberResourceRequests.Select(i => EntityService.GetEntityId(session, i)).ToList();
            }
            else if (sourceEntity is ProjectGroup)
            {
                ProjectGroup projectGroup = (ProjectGroup)sourceEntity;

                resultViewData.Name = GetResourceName(projectGroup);
                resultViewData.ProjectGroupId = EntityService.GetEntityId(session, projectGroup);

                // Groups that belong to a pattern take the session project's default day length
                // and are flagged as pattern resources. Their memberships are not collected, so
                // their MemberOfProjectGroups is built from the empty list.
                if (projectGroup.ParentAsPattern != null)
                {
                    Project project = session.GetProject();

                    resultViewData.AvailableWorkingTimePerDay = project.DefaultWorkingTimePerDay;
                    resultViewData.IsPatternResource = true;
                }
                else
                {
                    // The share already given to parent groups is subtracted from 1.0. Memberships
                    // of 0.25 and 0.5 leave 0.25, and a group with no memberships keeps 1.0. A sum
                    // above 1.0 gives a negative factor.
                    double relativeAvailability = 1.0 - projectGroup.MemberOfGroup.Sum(m => m.RelativeAvailability);
                    // Convert.ToInt64 rounds the product to the nearest integer, ties to even, so
                    // a calculated 28800 times 0.25 gives 7200.
                    resultViewData.AvailableWorkingTimePerDay = Convert.ToInt64(ActivityResourceAvailableTimeCalculator.CalculateProjectGroupWorkingTimePerDay(projectGroup, DateTime.Now, DateTime.Now) * relativeAvailability);
                    projectGroupMembers = projectGroup.MemberOfGroup;
                }
            }
            else if (sourceEntity is ResourceRequest)
            {
                ResourceRequest resourceRequest = (ResourceRequest)sourceEntity;

                resultViewData.Name = GetResourceName(resourceRequest);
                resultViewData.ResourceRequestId = EntityService.GetEntityId(session, resourceRequest);
                resultViewData.AvailableWorkingTimePerDay = resourceRequest.WorkTime;
            }
            else if (sourceEntity is Project)
            {
                Project project = (Project)sourceEntity;

                resultViewData.Name = GetResourceName(project);
                resultViewData.ProjectId = EntityService.GetEntityId(session, project);
                resultViewData.AvailableWorkingTimePerDay = project.DefaultWorkingTimePerDay;
            }
            else
            {
                // A null sourceEntity also ends here, because every is check is false for null.
                throw new InvalidOperationException("Unknown resource-type.");
            }

            // Only the user branch and the non-pattern group branch replace the empty list, so
            // requests, projects and pattern groups get an empty membership collection.
            resultViewData.MemberOfProjectGroups = ViewDataServiceFactory.QueryViewDataCollection<AvailableActivityResourceProjectGroupMemberViewData>(session, projectGroupMembers, depth, filter);
        }

        /// <summary>
        /// Formatting with "{0}" yields an empty string rather than null when FullName is null.
        /// </summary>
        internal static string GetResourceName(ProjectUser projectUser)
        {
            string fullName = projectUser.User.DatabaseUser.FullName;
            return string.Format("{0}", fullName);
        }

        internal static string GetResourceName(ProjectUserRevision projectUser)
        {
            string fullName = projectUser.User.DatabaseUser.FullName;
            return string.Format("{0}", fullName);
        }

        private static bool IsUserActive(ProjectUserRevision entity)
        {
            return !entity.IsDisabled && entity.IsActive;
        }

        internal static string GetResourceName(ProjectGroup projectGroup)
        {
            return string.Format("{0}", projectGroup.Name);
        }

        /// <summary>
        /// With neither date set, the pool name alone is returned. Otherwise both bounds are shown
        /// in the current culture's short date format, with "*" for a missing bound, as in "Pool
        /// (&lt;date&gt; - *)".
        /// </summary>
        internal static string GetResourceName(ResourceRequest resourceRequest)
        {
            if (!resourceRequest.DateFrom.HasValue && !resourceRequest.DateTo.HasValue)
                return resourceRequest.ResourcePool.Name;

            string dateFromStr = resourceRequest.DateFrom.HasValue ? resourceRequest.DateFrom.Value.ToShortDateString() : "*";
            string dateToStr = resourceRequest.DateTo.HasValue ? resourceRequest.DateTo.Value.ToShortDateString() : "*";

            return string.Format("{0} ({1} - {2})", resourceRequest.ResourcePool.Name, dateFromStr, dateToStr);
        }

        internal static string GetResourceName(ResourceRequestRevision resourceRequest)
        {
            if (!resourceRequest.DateFrom.HasValue && !resourceRequest.DateTo.HasValue)
                return resourceRequest.ResourcePool.Name;

            string dateFromStr = resourceRequest.DateFrom.HasValue ? resourceRequest.DateFrom.Value.ToShortDateString() : "*";
            string dateToStr = resourceRequest.DateTo.HasValue ? resourceRequest.DateTo.Value.ToShortDateString() : "*";

            return string.Format("{0} ({1} - {2})", resourceRequest.ResourcePool.Name, dateFromStr, dateToStr);
        }

        /// <summary>
        /// Every project gets the same fixed string; the argument is not read.
        /// </summary>
        internal static string GetResourceName(Project project)
        {
            return "_LOCALIZE_|AvailableActivityResourceViewDataService_UnspecifiedResource";
        }

        internal static string GetResourceName(ProjectRevision project)
        {
            return "_LOCALIZE_|AvailableActivityResourceViewDataService_UnspecifiedResource";
        }

        /// <summary>
        /// Only MemberOfProjectGroups is assigned, from an empty list of membership revisions;
        /// name, ids and working time keep whatever values they already had.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, AvailableActivityResourceViewData resultViewData, object parentEntity, object sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            int childrenDepth = Math.Max(0, depth - 1);

            IEnumerable<ProjectGroupMemberRevision> projectGroupMembers = new List<ProjectGroupMemberRevision>();

            resultViewData.MemberOfProjectGroups = ViewDataServiceFactory.QueryViewDataCollection<AvailableActivityResourceProjectGroupMemberViewData>(session, projectGroupMembers, depth, filter);
        }
    }
}
