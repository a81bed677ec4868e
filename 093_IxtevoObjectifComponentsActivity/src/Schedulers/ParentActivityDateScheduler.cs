/*
 * Recomputes a parent activity's rolled-up costs, dates, duration, workload and single project
 * resource from its child activities, writing the results back to the activity held by the base
 * scheduler. Schedule first sums child costs and refreshes budget data; an activity whose kind is
 * not NoScheduling only gets its costs updated from its own resources and returns. Otherwise
 * dates, duration and workload are derived from the children and applied through change helpers
 * that each report whether a stored value differed. It then rescales the resource tied to the
 * project and recalculates progress. The returned flag is true if any step changed the activity.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Schedulers
{
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Calculators;
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Utils;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Scheduler for activities that own child activities, rolling child values up into the parent.
    /// </summary>
    internal class ParentActivityDateScheduler : BaseActivityDateScheduler
    {
        internal ParentActivityDateScheduler(SchedulingCoreObjectsHandler schedulingCoreObjectHandler, Activity schedulingBaseActivity)
            : base(schedulingCoreObjectHandler, schedulingBaseActivity)
        { }

        /// <summary>
        /// Returns true when any cost, date, duration, workload, resource or progress value on the
        /// activity was changed.
        /// </summary>
        public override bool Schedule()
        {
            // These two values are replaced on both paths below, so the zero start values are
            // never stored.
            double activityRecalculatedInternalPersonalPlannedCosts = 0.0;
            double activityRecalculatedExternalPersonalPlannedCosts = 0.0;
            // Calculate cost from child activities and set them as rolled up cost.
            double activityRecalculatedInternalPersonalPlannedCumulatedCosts =
                this.ScheduleBaseActivity.ChildActivities.Sum(ca => ca.InternalPersonalPlannedCosts);
            double activityRecalculatedExternalPersonalPlannedCumulatedCosts =
                this.ScheduleBaseActivity.ChildActivities.Sum(ca => ca.ExternalPersonalPlannedCosts);
            // Actual cumulated costs add the activity's own actual costs to the children's
            // cumulated totals, while the planned cumulated sums use the children only; e.g.
            // children at 100 and 50 with own actual costs of 20 give 170.
            double activityRecalculatedInternalPersonalActualCumulatedCosts =
                this.ScheduleBaseActivity.ChildActivities.Sum(ca => ca.InternalPersonalActualCumulatedCosts) +
                this.ScheduleBaseActivity.InternalPersonalActualCosts;
            double activityRecalculatedExternalPersonalActualCumulatedCosts =
                this.ScheduleBaseActivity.ChildActivities.Sum(ca => ca.ExternalPersonalActualCumulatedCosts) +
                this.ScheduleBaseActivity.ExternalPersonalActualCosts;

            ActivitySchedulerService.UpdateBudgetAndAdditionalCostsOfActivity(
                this.SchedulingCoreObjectsHandler.RiaSession,
                this.ScheduleBaseActivity, false);

            // Scheduled activities keep their dates and workload; their own planned costs come
            // from their resources, and the cumulated costs still come from the children.
            if (this.ScheduleBaseActivity.SchedulingKind != ActivitySchedulingKind.NoScheduling)
            {
                activityRecalculatedInternalPersonalPlannedCosts = this.ScheduleBaseActivity.ActivityResources.Sum(ar => ar.TotalInternalPersonalPlannedCosts);
                activityRecalculatedExternalPersonalPlannedCosts = this.ScheduleBaseActivity.ActivityResources.Sum(ar => ar.TotalExternalPersonalPlannedCosts);
                return this.ChangeCosts(
                    activityRecalculatedInternalPersonalPlannedCosts,
                    activityRecalculatedInternalPersonalPlannedCumulatedCosts,
                    activityRecalculatedExternalPersonalPlannedCosts,
                    activityRecalculatedExternalPersonalPlannedCumulatedCosts,
                    activityRecalculatedInternalPersonalActualCumulatedCosts,
                    activityRecalculatedExternalPersonalActualCumulatedCosts);
            }

            // For an unscheduled parent, its own planned costs equal the cumulated child totals.
            activityRecalculatedInternalPersonalPlannedCosts = activityRecalculatedInternalPersonalPlannedCumulatedCosts;
            activityRecalculatedExternalPersonalPlannedCosts = activityRecalculatedExternalPersonalPlannedCumulatedCosts;

            // Extreme seeds make the first child's dates win the earliest and latest comparisons
            // in the date calculation.
            DateTime activityStartDate = DateTime.MaxValue;
            DateTime activityEndDate = DateTime.MinValue;
            this.CalculateStartAndEndDates(ref activityStartDate, ref activityEndDate);

            long durationInTicks = this.CalculateDuration(activityStartDate, activityEndDate);

            // Calculate workload from child activities and set them as rolled up workload.
            long workloadInResourceTicks = this.ScheduleBaseActivity.ChildActivities.Count == 0
                ? this.ScheduleBaseActivity.Workload
                : this.ScheduleBaseActivity.ChildActivities.Sum(ca => ca.SchedulingKind == ActivitySchedulingKind.NoScheduling ? ca.Workload : ca.FixedPlannedWorkload);

            // Changes dates, duration, workload and costs.
            bool hasActivityBeenModified = this.ChangeActivityStartDate(activityStartDate) |
                this.ChangeActivityEndDate(activityEndDate) |
                this.ChangeActivityDuration(durationInTicks) |
                this.ChangeActivityWorkload(workloadInResourceTicks) |
                this.ChangeCosts(
                    activityRecalculatedInternalPersonalPlannedCosts,
                    activityRecalculatedInternalPersonalPlannedCumulatedCosts,
                    activityRecalculatedExternalPersonalPlannedCosts,
                    activityRecalculatedExternalPersonalPlannedCumulatedCosts,
                    activityRecalculatedInternalPersonalActualCumulatedCosts,
                    activityRecalculatedExternalPersonalActualCumulatedCosts);

            // The preceding statement joins the helpers with the non-short-circuit | so every
            // helper runs even after one reports a change; || would skip the later updates. The
            // resource step runs after dates and workload are stored because it reads them from
            // the activity.
            hasActivityBeenModified |= this.RecalculateActivityResourcesForUnspecifiedResource();

            // Progress is recalculated last, once the activity's values have been updated.
            hasActivityBeenModified |= ActivityProgressCalculator.RecalculateActivityProgressForParentHierarchy(this.ScheduleBaseActivity);
            return hasActivityBeenModified;
        }

        private bool ChangeActivityWorkload(long workloadInResourceTicks)
        {
            if (this.ScheduleBaseActivity.Workload != workloadInResourceTicks)
            {
                this.ScheduleBaseActivity.Workload = workloadInResourceTicks;
                return true;
            }

            return false;
        }

        /// <summary>
        /// With a tolerance of zero, only exact equality of all six values counts as unchanged; any
        /// difference writes all six together.
        /// </summary>
        private bool ChangeCosts(double internalPersonalPlannedCosts, double internalPersonalPlannedCumulatedCosts, double externalPersonalPlannedCosts, double externalPersonalPlannedCumulatedCosts,
            double internalPersonalActualCumulatedCosts, double externalPersonalActualCumulatedCosts)
        {
            if (Math.Abs(this.ScheduleBaseActivity.InternalPersonalPlannedCosts - internalPersonalPlannedCosts) <= 0.00000
                && Math.Abs(this.ScheduleBaseActivity.InternalPersonalPlannedCumulatedCosts - internalPersonalPlannedCumulatedCosts) <= 0.00000
                && Math.Abs(this.ScheduleBaseActivity.ExternalPersonalPlannedCosts - externalPersonalPlannedCosts) <= 0.00000
                && Math.Abs(this.ScheduleBaseActivity.ExternalPersonalPlannedCumulatedCosts - externalPersonalPlannedCumulatedCosts) <= 0.00000
                && Math.Abs(this.ScheduleBaseActivity.InternalPersonalActualCumulatedCosts - internalPersonalActualCumulatedCosts) <= 0.00000
                && Math.Abs(this.ScheduleBaseActivity.ExternalPersonalActualCumulatedCosts - externalPersonalActualCumulatedCosts) <= 0.00000)
            {
                return false;
            }

            this.ScheduleBaseActivity.InternalPersonalPlannedCosts = internalPersonalPlannedCosts;
            this.ScheduleBaseActivity.InternalPersonalPlannedCumulatedCosts = internalPersonalPlannedCumulatedCosts;
            this.ScheduleBaseActivity.ExternalPersonalPlannedCosts = externalPersonalPlannedCosts;
            this.ScheduleBaseActivity.ExternalPersonalPlannedCumulatedCosts = externalPersonalPlannedCumulatedCosts;
            this.ScheduleBaseActivity.InternalPersonalActualCumulatedCosts = internalPersonalActualCumulatedCosts;
            this.ScheduleBaseActivity.ExternalPersonalActualCumulatedCosts = externalPersonalActualCumulatedCosts;
            return true;
        }

        private bool ChangeActivityDuration(long durationInTicks)
        {
            if (this.ScheduleBaseActivity.Duration != durationInTicks)
            {
                this.ScheduleBaseActivity.Duration = durationInTicks;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Keeps one resource on an unscheduled parent, the one whose Project matches the
        /// activity's project, and scales its daily working time so it covers the rolled-up
        /// workload over the activity's dates.
        /// </summary>
        private bool RecalculateActivityResourcesForUnspecifiedResource()
        {
            if (this.ScheduleBaseActivity.SchedulingKind != ActivitySchedulingKind.NoScheduling)
            {
                return false;
            }

            // Without children there is nothing rolled up, so the resources are left alone.
            if (this.ScheduleBaseActivity.ChildActivities.Count == 0)
            {
                return false;
            }

            bool hasActivityBeenModified = false;
            // If several resources match the project, the first one is kept.
            ActivityResource unspecifiedResource = this.ScheduleBaseActivity.ActivityResources.FirstOrDefault(
                        ar => ar.Project == this.ScheduleBaseActivity.Project);
            // Every other resource is deleted, including further project matches; when no match
            // exists, all resources are deleted.
            List<ActivityResource> resourcesToDelete = this.ScheduleBaseActivity.ActivityResources.Where(ar => ar != unspecifiedResource).ToList();

            if (resourcesToDelete.Any())
            {
                hasActivityBeenModified = true;
                resourcesToDelete.ForEach(ar => this.SchedulingCoreObjectsHandler.NHibernateSession.Delete(ar));
            }

            // A missing resource is created with the project's default daily time in day units,
            // then saved and flushed through the RIA session.
            if (unspecifiedResource == null)
            {
                hasActivityBeenModified = true;
                unspecifiedResource = ActivityService.CreateActivityResource(
                    this.SchedulingCoreObjectsHandler.RiaSession, this.ScheduleBaseActivity, this.ScheduleBaseActivity.Project.DefaultWorkingTimePerDay, TimeUnit.Day);
                this.SchedulingCoreObjectsHandler.RiaSession.SaveOrUpdate(unspecifiedResource);
                this.SchedulingCoreObjectsHandler.RiaSession.Flush();
            }

            // A non-positive daily time is reset to the project default so the scaling below has a
            // base.
            if (unspecifiedResource.PlannedWorkingTime <= 0)
            {
                unspecifiedResource.PlannedWorkingTime = this.ScheduleBaseActivity.Project.DefaultWorkingTimePerDay;
            }

            // The original values are kept to detect whether the recalculation changed anything.
            long originWorkingTimePerDay = unspecifiedResource.PlannedWorkingTime;
            long originWorkingTimeOnFirstDay = unspecifiedResource.PlannedWorkingTimeOnFirstDay;
            long originWorkingTimeOnLastDay = unspecifiedResource.PlannedWorkingTimeOnLastDay;
            long totalWorkingTime = ActivityDateCalculator.CalculatePossibleWorkloadInResourceTicks(
                this.ScheduleBaseActivity.StartDate, this.ScheduleBaseActivity.EndDate);

            // A date span with no possible working time yields a daily time of zero.
            if (totalWorkingTime <= 0)
            {
                unspecifiedResource.PlannedWorkingTime = 0;
            }
            else
            {
                // Scales the daily time by workload over possible working time; e.g. 8 hours per
                // day with 20 hours of workload over 40 possible hours gives 4 hours.
                // Convert.ToInt64 rounds to the nearest integer, and halves go to the even value.
                unspecifiedResource.PlannedWorkingTime = Convert.ToInt64(
              unspecifiedResource.PlannedWorkingTime * (ScheduleBaseActivity.Workload / (double)totalWorkingTime));
            }

            // The first-day and last-day values are compared after this call, so any change it
            // makes to them counts as a modification.
            ActivityDateCalculator.CalculateActivityResourceWorkingTimes();
            // A modification already flagged by deletion or creation is kept regardless of the
            // comparison.
            hasActivityBeenModified = hasActivityBeenModified || (
                (originWorkingTimePerDay != unspecifiedResource.PlannedWorkingTime
                || originWorkingTimeOnFirstDay != unspecifiedResource.PlannedWorkingTimeOnFirstDay
                || originWorkingTimeOnLastDay != unspecifiedResource.PlannedWorkingTimeOnLastDay));
            return hasActivityBeenModified;
        }

        private long CalculateDuration(DateTime startDate, DateTime endDate)
        {
            return ActivityDateCalculator.CalculateDurationInTicks(startDate, endDate);
        }

        /// <summary>
        /// The ref parameters arrive holding the seed values from Schedule and return the computed
        /// dates.
        /// </summary>
        private void CalculateStartAndEndDates(ref DateTime startDate, ref DateTime endDate)
        {
            IEnumerable<Activity> childActivitiesSource;
            // Children are read directly from the activity when it has no parent, and through the
            // branch fetcher otherwise.
            if (this.SchedulingCoreObjectsHandler.ProjectPlanBranchFetcher.GetParentActivity(this.ScheduleBaseActivity) == null)
            {
                // This activity is a main activity. Calculate date from child activities.
                childActivitiesSource = this.ScheduleBaseActivity.ChildActivities;
            }
            else
            {
                // This activity is a recurring activity. Calculate date from recurring activities.
                childActivitiesSource = this.GetChildActivities(this.ScheduleBaseActivity);
            }

            if (this.ScheduleBaseActivity.SchedulingKind == ActivitySchedulingKind.NoScheduling
                && childActivitiesSource.Any())
            {
                foreach (Activity childActivity in childActivitiesSource)
                {
                    // The activity with earliest start date defines the start date.
                    startDate = DateTimeComparer.GetEarliestDate(startDate, childActivity.StartDate);

                    // The activity with latest finish date defines the end date.
                    endDate = DateTimeComparer.GetLatestDate(endDate, childActivity.EndDate);
                }
            }
            else if (this.ScheduleBaseActivity.SchedulingKind == ActivitySchedulingKind.AutomaticScheduling
                && childActivitiesSource.Any())
            {
                foreach (Activity childActivity in childActivitiesSource)
                {
                    // The activity with earliest start date defines the start date.
                    startDate = DateTimeComparer.GetEarliestDate(startDate, childActivity.StartDate);
                    // The end date is derived from the current earliest start on each pass, so
                    // only the value computed on the last child remains.
                    endDate = ActivityDateCalculator.CalculateEndDate(startDate);
                }
            }
            else
            {
                // Without matching children or kind, the activity's current dates are returned, so
                // the later date updates report no change.
                startDate = this.ScheduleBaseActivity.StartDate;
                endDate = this.ScheduleBaseActivity.EndDate;
            }
        }

        private IEnumerable<Activity> GetChildActivities(Activity activity)
        {
            return this.SchedulingCoreObjectsHandler.ProjectPlanBranchFetcher.GetChildActivities(activity);
        }
    }
}
