/*
 * Abstract base for calculators that derive an activity's start or end date, duration and
 * workload; subclasses supply the actual date, duration and workload arithmetic.
 * CalculateStartDate and CalculateEndDate choose which pair of abstract methods to call from the
 * activity's effective calculation mode, then write either Workload or Duration back onto the
 * activity. Shared state is the activity's resource set, loaded through the handler's
 * ActivityResourcesFetcher, and a per-resource accumulator of planned working time keyed by
 * resource Id. The helpers expect this order: a Fetch method, then InitializeTotalWorkingTime,
 * then filling the accumulator, then AssignWorkingTimesToResources.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Schedulers;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Calculators
{
    internal abstract class BaseActivityDateCalculator
    {
        /// <summary>
        /// The activity every calculation reads from and writes Workload or Duration back to; it is
        /// set only in the constructor.
        /// </summary>
        protected Activity CalculationBaseActivity { get; private set; }
        /// <summary>
        /// Stays null until FetchActivityResources or FetchCalculationBaseActivityResources runs.
        /// </summary>
        protected ISet<ActivityResource> ActivityResources { get; set; }
        /// <summary>
        /// Holds one accumulator per ActivityResource.Id and stays null until
        /// InitializeTotalWorkingTime runs.
        /// </summary>
        protected IDictionary<long, ActivityResourcePlannedWorkingTime> ActivityTotalWorkingTime { get; private set; }

        protected SchedulingCoreObjectsHandler SchedulingCoreObjectsHandler { get; set; }

        /// <summary>
        /// Only stores both arguments; no resources are fetched and no totals are created here.
        /// </summary>
        protected BaseActivityDateCalculator(SchedulingCoreObjectsHandler schedulingCoreObjectHandler, Activity calculationBaseActivity)
        {
            CalculationBaseActivity = calculationBaseActivity;
            SchedulingCoreObjectsHandler = schedulingCoreObjectHandler;
        }

        internal abstract long CalculateDurationInTicks(DateTime startDate, DateTime endDate);
        internal abstract DateTime CalculateStartDateWithoutFixedDuration(DateTime endDate);
        internal abstract DateTime CalculateStartDateWithFixedDuration(DateTime endDate);
        internal abstract DateTime CalculateEndDateWithoutFixedDuration(DateTime startDate);
        internal abstract DateTime CalculateEndDateWithFixedDuration(DateTime startDate);
        internal abstract long CalculateWorkloadInResourceTicksWithFixedDuration();
        internal abstract long CalculateWorkloadInResourceTicksWithFixedEndDate();
        internal abstract void DistributeWorkloadToAssignedActivityResources();
        internal abstract void RecalculateActivityResourcesTotalPlannedWorkingTime();
        internal abstract void CalculateActivityResourceWorkingTimes();
        internal abstract long CalculatePossibleWorkloadInResourceTicks(DateTime startDateTime, DateTime finishDateTime);

        /// <summary>
        /// Resolves UseProjectDefault to the project's DefaultActivityCalculationMode, and returns
        /// any other mode unchanged.
        /// </summary>
        internal ActivityCalculationMode GetActivityCalculationMode()
        {
            ActivityCalculationMode calculationMode = CalculationBaseActivity.CalculationMode;
            // Alapértelmezett(UseProjectDefault) esetben mf. projekt alapértelmezés.
            if (calculationMode == ActivityCalculationMode.UseProjectDefault)
            {
                calculationMode = GetProjectDefaultActivityCalculationMode();
            }
            return calculationMode;
        }

        private ActivityCalculationMode GetProjectDefaultActivityCalculationMode()
        {
            return SchedulingCoreObjectsHandler.SchedulingBaseProject.DefaultActivityCalculationMode;
        }

        /// <summary>
        /// Loads resources in one batch only when the base activity is not yet fetched: the batch
        /// holds every activity the branch fetcher already has, plus the base activity.
        /// </summary>
        protected void FetchActivityResources()
        {
            if (!SchedulingCoreObjectsHandler.ActivityResourcesFetcher.IsFetched(CalculationBaseActivity))
            {
                var activities = new List<Activity>(SchedulingCoreObjectsHandler.ProjectPlanBranchFetcher.GetFetchedActivities());

                // Keeps the base activity from appearing twice in the batch passed to Fetch.
                if (!activities.Contains(CalculationBaseActivity))
                {
                    activities.Add(CalculationBaseActivity);
                }

                SchedulingCoreObjectsHandler.ActivityResourcesFetcher.Fetch(activities);
            }

            ActivityResources = SchedulingCoreObjectsHandler.ActivityResourcesFetcher.GetFetchedActivityResources(CalculationBaseActivity);
        }

        /// <summary>
        /// Narrower variant of FetchActivityResources that loads resources for the base activity
        /// alone when it is missing.
        /// </summary>
        protected void FetchCalculationBaseActivityResources()
        {
            if (!SchedulingCoreObjectsHandler.ActivityResourcesFetcher.IsFetched(CalculationBaseActivity))
            {
                SchedulingCoreObjectsHandler.ActivityResourcesFetcher.Fetch(new[] {CalculationBaseActivity});
            }

            ActivityResources = SchedulingCoreObjectsHandler.ActivityResourcesFetcher.GetFetchedActivityResources(CalculationBaseActivity);
        }

        /// <summary>
        /// Requires ActivityResources to be set. Every resource gets a fresh, empty accumulator,
        /// and a duplicate Id would make Add throw.
        /// </summary>
        protected void InitializeTotalWorkingTime()
        {
            ActivityTotalWorkingTime = new Dictionary<long, ActivityResourcePlannedWorkingTime>();

            foreach (var activityResource in ActivityResources)
            {
                ActivityTotalWorkingTime.Add(activityResource.Id, new ActivityResourcePlannedWorkingTime());
            }
        }

        /// <summary>
        /// Copies the accumulated totals onto each resource, writing a property only when its value
        /// differs. A resource whose Id has no accumulator makes the indexer throw, so
        /// InitializeTotalWorkingTime must run first on the same resource set.
        /// </summary>
        protected void AssignWorkingTimesToResources()
        {
            foreach (var activityResource in ActivityResources)
            {
                var plannedWorkingTime = ActivityTotalWorkingTime[activityResource.Id];

                if (activityResource.TotalPlannedWorkingTime != plannedWorkingTime.TotalPlannedWorkingTime)
                {
                    activityResource.TotalPlannedWorkingTime = plannedWorkingTime.TotalPlannedWorkingTime;
                }

                if (activityResource.TotalInternalPersonalPlannedCosts != plannedWorkingTime.TotalInternalPersonalPlannedCosts)
                {
                    activityResource.TotalInternalPersonalPlannedCosts = plannedWorkingTime.TotalInternalPersonalPlannedCosts;
                }

                if (activityResource.TotalExternalPersonalPlannedCosts != plannedWorkingTime.TotalExternalPersonalPlannedCosts)
                {
                    activityResource.TotalExternalPersonalPlannedCosts = plannedWorkingTime.TotalExternalPersonalPlannedCosts;
                }

                if (activityResource.PlannedWorkingTimeOnFirstDay != plannedWorkingTime.PlannedWorkingTimeOnFirstDay)
                {
                    activityResource.PlannedWorkingTimeOnFirstDay = plannedWorkingTime.PlannedWorkingTimeOnFirstDay;
                }

                if (activityResource.PlannedWorkingTimeOnLastDay != plannedWorkingTime.PlannedWorkingTimeOnLastDay)
                {
                    activityResource.PlannedWorkingTimeOnLastDay = plannedWorkingTime.PlannedWorkingTimeOnLastDay;
                }
            }
        }

        /// <summary>
        /// Works backward from endDate. FixedDuration gets the start from the subclass and
        /// recalculates Workload, while FixedWorkload and FixedResources get the start and store
        /// Duration as the ticks from that start to endDate. Any other mode returns endDate and
        /// changes nothing.
        /// </summary>
        internal DateTime CalculateStartDate(DateTime endDate)
        {
            DateTime calculateStartDate = endDate;

            switch (GetActivityCalculationMode())
            {
                case ActivityCalculationMode.FixedDuration:
                    calculateStartDate = CalculateStartDateWithFixedDuration(endDate);
                    // Only Workload is stored; the computed start date is returned to the caller
                    // and not written to the activity here.
                    CalculationBaseActivity.Workload = CalculateWorkloadInResourceTicksWithFixedDuration();
                    break;
                
                case ActivityCalculationMode.FixedWorkload:
                case ActivityCalculationMode.FixedResources:               
                    calculateStartDate = CalculateStartDateWithoutFixedDuration(endDate);
                    // The new start is computed first because Duration is measured from it to the
                    // given endDate.
                    CalculationBaseActivity.Duration = CalculateDurationInTicks(calculateStartDate, endDate);
                    break;
            }

            return calculateStartDate;
        }

        /// <summary>
        /// Mirror of CalculateStartDate working forward from startDate. With FixedWorkload, for
        /// example, the subclass returns an end date and Duration becomes the ticks from startDate
        /// to it.
        /// </summary>
        internal DateTime CalculateEndDate(DateTime startDate)
        {          
            var calculatedEndDate = startDate;

            switch (GetActivityCalculationMode())
            {
                case ActivityCalculationMode.FixedDuration:
                    calculatedEndDate = CalculateEndDateWithFixedDuration(startDate);
                    CalculationBaseActivity.Workload = CalculateWorkloadInResourceTicksWithFixedDuration();
                    break;
                
                case ActivityCalculationMode.FixedWorkload:
                case ActivityCalculationMode.FixedResources:
                    calculatedEndDate = CalculateEndDateWithoutFixedDuration(startDate);                
                    CalculationBaseActivity.Duration = CalculateDurationInTicks(startDate, calculatedEndDate);
                    break;
            }

            return calculatedEndDate;
        }

        /// <summary>
        /// Picks the working-time entry whose offset matches this resource's offset and returns its
        /// PlannedWorkingTime. For example, offsetsFromStart {7: 2} with resource Id 7 selects the
        /// first entry with OffsetFromStart 2. When offsetsFromStart is non-null, offsetsFromFinish
        /// is ignored, even if the resource has no entry in offsetsFromStart.
        /// </summary>
        protected long CalculateActivityResourcePlannedWorkingTime(ActivityResource activityResource, Dictionary<long, long> offsetsFromStart, Dictionary<long, long> offsetsFromFinish)
        {
            ActivityResourceWorkingTime resourceWorkingTime = null;

            if (offsetsFromStart != null)
            {
                if (offsetsFromStart.TryGetValue(activityResource.Id, out var resourceOffsetFromStart))
                {
                    resourceWorkingTime = SchedulingCoreObjectsHandler.ActivityResourcesFetcher.GetFetchedActivityResourceWorkingTimes(activityResource).FirstOrDefault(t => t.OffsetFromStart == resourceOffsetFromStart);
                }
            }
            else if (offsetsFromFinish != null)
            {
                if (offsetsFromFinish.TryGetValue(activityResource.Id, out var resourceOffsetFromFinish))
                {
                    resourceWorkingTime = SchedulingCoreObjectsHandler.ActivityResourcesFetcher.GetFetchedActivityResourceWorkingTimes(activityResource).FirstOrDefault(t => t.OffsetFromFinish == offsetsFromFinish[activityResource.Id]);
                }
            }

            // Falls back to the resource's own PlannedWorkingTime when no dictionary is given, the
            // Id is missing, or no entry matches the offset.
            return resourceWorkingTime != null ? resourceWorkingTime.PlannedWorkingTime : activityResource.PlannedWorkingTime;
        }

        /// <summary>
        /// By default the start date is not shifted; subclasses may override this.
        /// </summary>
        internal virtual DateTime CalculateShiftedStartDate(DateTime startDate)
        {
            return startDate;
        }

        /// <summary>
        /// By default the end date is not shifted; subclasses may override this.
        /// </summary>
        internal virtual DateTime CalculateShiftedEndDate(DateTime endDate)
        {
            return endDate;
        }
    }
}
