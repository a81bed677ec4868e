/*
 * Reschedules an unfinished activity according to its calculation mode, keeping its start date and
 * deriving the end date, the workload, or both. Fixed-duration and fixed-workload modes move the
 * end from the start through the date calculator. Fixed-resources mode either follows the
 * fixed-workload path or recomputes workload or resource time against the existing end.
 * IsWorkloadConstant, set at construction, chooses between distributing an unchanged workload and
 * recomputing it.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Utils;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Schedulers
{
    internal class SingleDurationActivityDateScheduler : BaseActivityDateScheduler
    {
        private bool IsWorkloadConstant { get; set; }
        public SingleDurationActivityDateScheduler(SchedulingCoreObjectsHandler schedulingCoreObjectHandler, Activity schedulingBaseActivity, bool isWorkloadConstant)
            : base(schedulingCoreObjectHandler, schedulingBaseActivity)
        {
            IsWorkloadConstant = isWorkloadConstant;
        }

        public override bool Schedule()
        {
            // A finished activity is left alone and reported as unchanged.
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

            // True for any unfinished activity, even when the mode matched none of the cases.
            return true;
        }

        private void ProcessNotFixedDuration()
        {
            ScheduleBaseActivity.Workload = ActivityDateCalculator.CalculateWorkloadInResourceTicksWithFixedDuration();
            var startDateTime = ScheduleBaseActivity.StartDate;
            var endDateTime = ActivityDateCalculator.CalculateEndDate(startDateTime);
            ScheduleBaseActivity.EndDate = endDateTime;
        }

        private void ProcessFixedDuration()
        {
            // The end date is written before the workload step, so anything that step reads from
            // the activity already holds the new end.
            var startDateTime = ScheduleBaseActivity.StartDate;
            var endDateTime = ActivityDateCalculator.CalculateEndDate(startDateTime);
            ScheduleBaseActivity.EndDate = endDateTime;

            if (IsWorkloadConstant)
            {
                ActivityDateCalculator.DistributeWorkloadToAssignedActivityResources();
            }
            else
            {
                // Only automatic scheduling recomputes the activity's workload; any other kind
                // recalculates the resources' total planned working time instead.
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
            // The workload is recomputed first, then the end date is derived from the start.
            ScheduleBaseActivity.Workload = ActivityDateCalculator.CalculateWorkloadInResourceTicksWithFixedDuration();
            var startDateTime = ScheduleBaseActivity.StartDate;
            var endDateTime = ActivityDateCalculator.CalculateEndDate(startDateTime);
            ScheduleBaseActivity.EndDate = endDateTime;
        }

        private void ProcessFixedResources()
        {
            // With constant workload this takes the fixed-workload path, which also moves the end
            // date. Otherwise the end date stays where it is.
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
            }
        }
    }
}
