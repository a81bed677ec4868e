/*
 * Reschedules an activity that has not started while keeping both its start and end dates,
 * recomputing Duration, workload and resource times to fit them. Milestones get zero workload,
 * fixed planned workload and duration in every mode, and that zero is distributed to their
 * resources. For other activities, the calculation mode and IsWorkloadConstant decide whether an
 * existing workload is kept, derived from the fixed end date, or derived from the fixed duration.
 * Under automatic scheduling, the fixed-workload and constant-workload paths fill in a zero
 * workload but never overwrite a non-zero one.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Utils;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Activity = Ixtevo.Objectif.Components.EntityComponent.Entities.Activity;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Schedulers
{
    internal class SingleStartActivityDateScheduler : BaseActivityDateScheduler
    {
        private bool IsWorkloadConstant { get; set; }
        public SingleStartActivityDateScheduler(SchedulingCoreObjectsHandler schedulingCoreObjectHandler, Activity schedulingBaseActivity, bool isWorkloadConstant)
            : base(schedulingCoreObjectHandler, schedulingBaseActivity)
        {
            IsWorkloadConstant = isWorkloadConstant;
        }

        public override bool Schedule()
        {
            // Once started, the activity is not rescheduled; false reports no change.
            if (ScheduleBaseActivity.IsStarted)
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

            // Returned for any unstarted activity, whether or not a mode case ran.
            return true;
        }

        private void ProcessFixedWorkload()
        {
            // The dates are only read here; nothing in this class writes StartDate or EndDate.
            var startDateTime = ScheduleBaseActivity.StartDate;
            var endDateTime = ScheduleBaseActivity.EndDate;
            // A milestone carries no work, so every workload figure and the duration are zeroed
            // before distribution.
            if (ScheduleBaseActivity.IsMilestone())
            {
                ScheduleBaseActivity.Workload = 0;
                ScheduleBaseActivity.FixedPlannedWorkload = 0;
                ScheduleBaseActivity.Duration = 0;
                ActivityDateCalculator.DistributeWorkloadToAssignedActivityResources();
            }
            else
            {
                if (ScheduleBaseActivity.SchedulingKind == ActivitySchedulingKind.AutomaticScheduling)
                {
                    // A non-zero workload is kept; only a zero workload is derived from the fixed
                    // end date.
                    if (ScheduleBaseActivity.Workload == 0)
                    {
                        ScheduleBaseActivity.Workload = ActivityDateCalculator.CalculateWorkloadInResourceTicksWithFixedEndDate();
                    }
                }
                // Resource working times are recalculated for every scheduling kind, after any
                // workload change.
                ActivityDateCalculator.CalculateActivityResourceWorkingTimes();
                ScheduleBaseActivity.Duration = ActivityDateCalculator.CalculateDurationInTicks(startDateTime, endDateTime);
            }
        }

        private void ProcessFixedResources()
        {
            var startDateTime = ScheduleBaseActivity.StartDate;
            var endDateTime = ScheduleBaseActivity.EndDate;
            if (ScheduleBaseActivity.IsMilestone())
            {
                ScheduleBaseActivity.Workload = 0;
                ScheduleBaseActivity.FixedPlannedWorkload = 0;
                ScheduleBaseActivity.Duration = 0;
                ActivityDateCalculator.DistributeWorkloadToAssignedActivityResources();
            }
            else
            {
                // Unlike the fixed-workload path, automatic scheduling always replaces the
                // workload here.
                if (ScheduleBaseActivity.SchedulingKind == ActivitySchedulingKind.AutomaticScheduling)
                {
                    ScheduleBaseActivity.Workload = ActivityDateCalculator.CalculateWorkloadInResourceTicksWithFixedEndDate();
                }
                else
                {
                    ActivityDateCalculator.CalculateActivityResourceWorkingTimes();
                }
                ScheduleBaseActivity.Duration = ActivityDateCalculator.CalculateDurationInTicks(startDateTime, endDateTime);
            }
        }

        private void ProcessFixedDuration()
        {
            var startDateTime = ScheduleBaseActivity.StartDate;
            var endDateTime = ScheduleBaseActivity.EndDate;
            if (ScheduleBaseActivity.IsMilestone())
            {
                ScheduleBaseActivity.Workload = 0;
                ScheduleBaseActivity.FixedPlannedWorkload = 0;
                ScheduleBaseActivity.Duration = 0;
                ActivityDateCalculator.DistributeWorkloadToAssignedActivityResources();
            }
            else
            {
                // Duration is recomputed first from the unchanged start and end, before any
                // workload step.
                ScheduleBaseActivity.Duration = ActivityDateCalculator.CalculateDurationInTicks(startDateTime, endDateTime);
                if (IsWorkloadConstant)
                {
                    if (ScheduleBaseActivity.SchedulingKind == ActivitySchedulingKind.AutomaticScheduling)
                    {
                        // Same rule as in fixed workload: only a zero workload is filled in.
                        if (ScheduleBaseActivity.Workload == 0)
                        {
                            ScheduleBaseActivity.Workload = ActivityDateCalculator.CalculateWorkloadInResourceTicksWithFixedEndDate();
                        }
                    }
                    // Distributes the kept or newly derived workload to the assigned resources.
                    ActivityDateCalculator.DistributeWorkloadToAssignedActivityResources();
                }
                else
                {
                    if (ScheduleBaseActivity.SchedulingKind == ActivitySchedulingKind.AutomaticScheduling)
                    {
                        // Without constant workload, automatic scheduling derives the workload
                        // from the duration rather than from the end date.
                        ScheduleBaseActivity.Workload = ActivityDateCalculator.CalculateWorkloadInResourceTicksWithFixedDuration();
                    }
                    else
                    {
                        ActivityDateCalculator.CalculateActivityResourceWorkingTimes();
                    }
                }
            }
        }
    }
}
