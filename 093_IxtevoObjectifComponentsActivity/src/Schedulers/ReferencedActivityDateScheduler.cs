/*
 * Reduces an activity's resources to the one belonging to the activity's own project, creating it
 * if absent. It then scales that resource's planned working time by the ratio of the activity's
 * workload to the workload possible between its start and end dates. Schedule reports whether
 * deletion, creation or the scaled and recalculated times changed anything.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Utils;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaServices;

using System;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Schedulers
{
    internal class ReferencedActivityDateScheduler : BaseActivityDateScheduler
    {
        internal ReferencedActivityDateScheduler(SchedulingCoreObjectsHandler schedulingCoreObjectHandler, Activity schedulingBaseActivity)
            : base(schedulingCoreObjectHandler, schedulingBaseActivity)
        {
        }

        public override bool Schedule()
        {
            return RecalculateActivityResourcesForUnspecifiedResource();
        }

        private bool RecalculateActivityResourcesForUnspecifiedResource()
        {
            bool changed = false;
            // The resource whose Project matches the activity's project is kept; every other
            // resource is deleted through the NHibernate session.
            var unspecifiedResource = ScheduleBaseActivity.ActivityResources.FirstOrDefault(ar => ar.Project == ScheduleBaseActivity.Project);
            var otherResources = ScheduleBaseActivity.ActivityResources.Where(ar => ar != unspecifiedResource).ToList();
            if (otherResources.Any())
            {
                changed = true;
                otherResources.ForEach(ar => SchedulingCoreObjectsHandler.NHibernateSession.Delete(ar));
            }
            // Per-day working time comes from the referenced activity's project if there is one,
            // otherwise from the activity's own project. It seeds a new resource and replaces a
            // non-positive planned time.
            var referencedActivityField = ScheduleBaseActivity.ReferencedActivity != null ? ScheduleBaseActivity.ReferencedActivity.Project.DefaultWorkingTimePerDay : ScheduleBaseActivity.Project.DefaultWorkingTimePerDay;
            if (unspecifiedResource == null)
            {
                changed = true;
                unspecifiedResource = ActivityService.CreateActivityResource(SchedulingCoreObjectsHandler.RiaSession, ScheduleBaseActivity, referencedActivityField, TimeUnit.Hour);
                SchedulingCoreObjectsHandler.RiaSession.SaveOrUpdate(unspecifiedResource);
                // The new resource is saved and flushed at once, before its times are adjusted.
                SchedulingCoreObjectsHandler.RiaSession.Flush();
            }
            
            if (unspecifiedResource.PlannedWorkingTime <= 0L)
            {
                unspecifiedResource.PlannedWorkingTime = referencedActivityField;
            }
            // These snapshots, taken before scaling, let the final comparison detect any change.
            var pwt = unspecifiedResource.PlannedWorkingTime;
            var pwtFirst = unspecifiedResource.PlannedWorkingTimeOnFirstDay;
            var pwtLast = unspecifiedResource.PlannedWorkingTimeOnLastDay;
            var possibleWork = ActivityDateCalculator.CalculatePossibleWorkloadInResourceTicks(ScheduleBaseActivity.StartDate, ScheduleBaseActivity.EndDate);
            // With no possible work there is nothing to scale, and the ratio would divide by
            // zero.
            if (possibleWork == 0)
            {
                return changed;
            }
            // Example: planned time 8, workload 20, possible work 40 gives 8 × 0.5 = 4.
            // Convert.ToInt64 rounds the double to nearest, ties to even.
            unspecifiedResource.PlannedWorkingTime = Convert.ToInt64(unspecifiedResource.PlannedWorkingTime * ((double)(ScheduleBaseActivity.Workload) / (possibleWork)));
            ActivityDateCalculator.CalculateActivityResourceWorkingTimes();
            // If no value moved, the result stays as set by deletion or creation above.
            changed = changed || (pwt != unspecifiedResource.PlannedWorkingTime) || (pwtFirst != unspecifiedResource.PlannedWorkingTimeOnFirstDay) || (pwtLast != unspecifiedResource.PlannedWorkingTimeOnLastDay);
            return changed;
        }
    }
}
