/*
 * Reschedules an unfinished activity by calculation mode, deriving its end date from its start in
 * most paths and keeping Duration in ticks in step with start and end. Fixed duration moves the
 * end, then distributes or recomputes the workload. Fixed workload moves the end and refreshes
 * Duration only under automatic scheduling. Fixed resources either takes the fixed-workload path
 * or recomputes workload against the current end. IsWorkloadConstant, fixed at construction,
 * decides between distributing the workload and recomputing it.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Utils;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Schedulers
{
    internal class SingleEndActivityDateScheduler : BaseActivityDateScheduler
    {
        private bool IsWorkloadConstant { get; set; }
        public SingleEndActivityDateScheduler(SchedulingCoreObjectsHandler schedulingCoreObjectHandler, Activity schedulingBaseActivity, bool isWorkloadConstant)
            : base(schedulingCoreObjectHandler, schedulingBaseActivity)
        {
            IsWorkloadConstant = isWorkloadConstant;
        }
        
        public override bool Schedule()
        {
            // Finished activities are not rescheduled; false reports no change.
            if (ScheduleBaseActivity.IsFinished)
            {
                return false;
            }
            switch (ActivityDateCalculator.GetActivityCalculationMode())
            {
                case ActivityCalculationMode.FixedDuration:
                    ProcessFixedDuration();
                    break;
                case ActivityCalculationMode.FixedResources:
                    ProcessFixedResources();
                    break;
                case ActivityCalculationMode.FixedWorkload:
                    ProcessFixedWorkload();
                    break;
            }

            // Returned for any unfinished activity, whether or not a mode case ran.
            return true;
        }

        private void ProcessNotFixedDuration()
        {
            var startDateTime = ScheduleBaseActivity.StartDate;
            var endDateTime = ActivityDateCalculator.CalculateEndDate(startDateTime);
            ScheduleBaseActivity.EndDate = endDateTime;
            ScheduleBaseActivity.Duration = ActivityDateCalculator.CalculateDurationInTicks(startDateTime, endDateTime);
        }

        private void ProcessFixedDuration()
        {
            var startDateTime = ScheduleBaseActivity.StartDate;
            // The end is set before the workload step, so that step works against the new end
            // date.
            ScheduleBaseActivity.EndDate = ActivityDateCalculator.CalculateEndDate(startDateTime);
            if (IsWorkloadConstant)
            {
                ActivityDateCalculator.DistributeWorkloadToAssignedActivityResources();
            }
            else
            {
                // Automatic scheduling recomputes the workload from the duration; any other kind
                // recalculates the resources' total planned working time.
                if (ScheduleBaseActivity.SchedulingKind == ActivitySchedulingKind.AutomaticScheduling)
                {
                    ScheduleBaseActivity.Workload = ActivityDateCalculator.CalculateWorkloadInResourceTicksWithFixedDuration();
                }
                else
                {
                    ActivityDateCalculator.RecalculateActivityResourcesTotalPlannedWorkingTime();
                }
            }
        }

        private void ProcessFixedWorkload()
        {
            // Only automatic scheduling moves the end and refreshes Duration; other kinds keep
            // both dates and only recalculate resource totals.
            if (ScheduleBaseActivity.SchedulingKind == ActivitySchedulingKind.AutomaticScheduling)
            {
                var startDateTime = ScheduleBaseActivity.StartDate;
                var endDateTime = ActivityDateCalculator.CalculateEndDate(startDateTime);
                ScheduleBaseActivity.EndDate = endDateTime;
                ScheduleBaseActivity.Duration = ActivityDateCalculator.CalculateDurationInTicks(startDateTime, endDateTime);
            }
            else
            {
                ActivityDateCalculator.RecalculateActivityResourcesTotalPlannedWorkingTime();
            }
        }

        private void ProcessFixedResources()
        {
            // Constant workload delegates to the fixed-workload path.
            if (IsWorkloadConstant)
            {
                ProcessFixedWorkload();
            }
            else
            {
                if (ScheduleBaseActivity.SchedulingKind == ActivitySchedulingKind.AutomaticScheduling)
                {
                    ScheduleBaseActivity.Workload = ActivityDateCalculator.CalculateWorkloadInResourceTicksWithFixedEndDate();
                }
                else
                {
                    ActivityDateCalculator.RecalculateActivityResourcesTotalPlannedWorkingTime();
                }
                // Unlike the fixed-duration path, Duration is refreshed here from the start and
                // end already in place.
                ScheduleBaseActivity.Duration = ActivityDateCalculator.CalculateDurationInTicks(ScheduleBaseActivity.StartDate, ScheduleBaseActivity.EndDate);
            }
        }
    }
}
