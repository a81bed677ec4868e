/*
 * Supplies the workload views: a project-wide list of per-resource workloads, each with per-day
 * entries, and a users list, each user with resources and per-day entries. Every service passes an
 * empty list to the view data factory, so each collection comes out empty, and the two per-day
 * services leave their view data at its defaults. All are registered with Activity as entity type
 * while typed on object, so the source arrives as a plain object.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    /// <summary>
    /// Top level of the project workload view, holding one ProjectResourceWorkloadViewData per
    /// resource.
    /// </summary>
    [ViewDataService(typeof(IRiaSession), EntityType = typeof(Activity), ViewDataType = typeof(ProjectResourcesWorkloadViewData))]
    public class ProjectResourcesWorkloadViewDataService : EntityViewDataServiceBase<ProjectResourcesWorkloadViewData, object>
    {
        protected override void CopyFromEntity(RiaSession session, ProjectResourcesWorkloadViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int childDepth = Math.Max(0, depth - 1);

            IEnumerable<object> projectResources = new List<object>();

            // The full depth, not childDepth, is passed, so nested items are queried at this
            // level's depth.
            resultViewData.ProjectResourceWorkloads = ViewDataServiceFactory.QueryViewDataCollection<ProjectResourceWorkloadViewData>(session, projectResources, depth, filter);
        }
    }

    /// <summary>
    /// Per-resource entry whose day list is built from ResourceWorkloadPerDayViewData.
    /// </summary>
    [ViewDataService(typeof(IRiaSession), EntityType = typeof(Activity), ViewDataType = typeof(ProjectResourceWorkloadViewData))]
    public class ProjectResourceWorkloadViewDataService : EntityViewDataServiceBase<ProjectResourceWorkloadViewData, object>
    {
        protected override void CopyFromEntity(RiaSession session, ProjectResourceWorkloadViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int childDepth = Math.Max(0, depth - 1);

            IEnumerable<object> workloadDates = new List<object>();

            resultViewData.ResourceWorkloadsPerDay = ViewDataServiceFactory.QueryViewDataCollection<ResourceWorkloadPerDayViewData>(session, workloadDates, depth, filter);
        }
    }

    /// <summary>
    /// Per-day entry; the empty body leaves every field at its default.
    /// </summary>
    [ViewDataService(typeof(IRiaSession), EntityType = typeof(Activity), ViewDataType = typeof(ResourceWorkloadPerDayViewData))]
    public class ResourceWorkloadPerDayViewDataService : EntityViewDataServiceBase<ResourceWorkloadPerDayViewData, object>
    {
        protected override void CopyFromEntity(RiaSession session, ResourceWorkloadPerDayViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {

        }
    }


    /// <summary>
    /// Per-day entry for an activity resource; like the one above, nothing is copied.
    /// </summary>
    [ViewDataService(typeof(IRiaSession), EntityType = typeof(Activity), ViewDataType = typeof(ActivityResourceWorkloadPerDayViewData))]
    public class ActivityResourceWorkloadPerDayViewDataService : EntityViewDataServiceBase<ActivityResourceWorkloadPerDayViewData, object>
    {
        protected override void CopyFromEntity(RiaSession session, ActivityResourceWorkloadPerDayViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {

        }
    }

    /// <summary>
    /// Top level of the users view, one UserWorkloadViewData per user.
    /// </summary>
    [ViewDataService(typeof(IRiaSession), EntityType = typeof(Activity), ViewDataType = typeof(UsersWorkloadViewData))]
    public class UsersWorkloadViewDataService : EntityViewDataServiceBase<UsersWorkloadViewData, object>
    {
        protected override void CopyFromEntity(RiaSession session, UsersWorkloadViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int childDepth = Math.Max(0, depth - 1);

            IEnumerable<object> allUsers = new List<object>();

            resultViewData.Users = ViewDataServiceFactory.QueryViewDataCollection<UserWorkloadViewData>(session, allUsers, depth, filter);
        }
    }

    /// <summary>
    /// Per-user entry combining the resources list and the per-day list, both from empty sources.
    /// </summary>
    [ViewDataService(typeof(IRiaSession), EntityType = typeof(Activity), ViewDataType = typeof(UserWorkloadViewData))]
    public class UserWorkloadViewDataService : EntityViewDataServiceBase<UserWorkloadViewData, object>
    {
        protected override void CopyFromEntity(RiaSession session, UserWorkloadViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int childDepth = Math.Max(0, depth - 1);

            IEnumerable<object> projectResources = new List<object>();
            IEnumerable<object> workloadDates = new List<object>();

            resultViewData.ProjectUsers = ViewDataServiceFactory.QueryViewDataCollection<ProjectResourceWorkloadViewData>(session, projectResources, depth, filter);
            resultViewData.ResourceWorkloadsPerDay = ViewDataServiceFactory.QueryViewDataCollection<ResourceWorkloadPerDayViewData>(session, workloadDates, depth, filter);
        }
    }
}
