/*
 * Base for schedulers that place one activity's dates within its project. The constructor binds
 * the activity and the shared handler, and it builds a tick-precision date calculator. Subclasses
 * implement Schedule and use the helpers here to work out start or end dates through that
 * calculator, shift dates by working-time delays, and walk the child hierarchy through the branch
 * fetcher. The Change helpers write a date only when it differs and report whether they did, so
 * callers can tell if scheduling changed anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Calculators;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.UtilsComponent.Conversion;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Schedulers
{
	internal abstract class BaseActivityDateScheduler
	{
		protected BaseActivityDateScheduler(SchedulingCoreObjectsHandler schedulingCoreObjectsHandler, Activity schedulingBaseActivity)
		{
			ScheduleBaseActivity = schedulingBaseActivity;
			SchedulingCoreObjectsHandler = schedulingCoreObjectsHandler;
			// A tick-precision calculator is created whatever the project's precision setting is;
			// the protected setter lets subclasses replace it.
			ActivityDateCalculator = new TickPrecisionActivityDateCalculator(schedulingCoreObjectsHandler, schedulingBaseActivity);
		}

		public abstract bool Schedule();

		protected SchedulingDirection SchedulingDirection => 
			ScheduleBaseActivity.Project.SchedulingDirection;

		internal Activity ScheduleBaseActivity { get; private set; }

		protected BaseActivityDateCalculator ActivityDateCalculator { get; set; }
		
		protected SchedulingCoreObjectsHandler SchedulingCoreObjectsHandler { get; set; }

		/// <summary>
		/// Runs only for activities that are not automatically scheduled, and returns true only
		/// when it stored a new workload.
		/// </summary>
		internal bool RecalculateWorkloadForExistingResources()
		{
			if (ScheduleBaseActivity.SchedulingKind != ActivitySchedulingKind.AutomaticScheduling)
			{
				// In fixed-workload mode, set directly or inherited from the project default, the
				// end date is first recomputed from the start date. The workload below is then
				// measured over that refreshed span.
				if((ScheduleBaseActivity.CalculationMode == ActivityCalculationMode.FixedWorkload 
					|| (ScheduleBaseActivity.CalculationMode == ActivityCalculationMode.UseProjectDefault
					&& SchedulingCoreObjectsHandler.SchedulingBaseProject.DefaultActivityCalculationMode == ActivityCalculationMode.FixedWorkload))){
						ChangeActivityEndDate(CalculateEndDate(ScheduleBaseActivity.StartDate));
				}
				
				var workloadBeforeRecalculation = ScheduleBaseActivity.Workload;
				var workloadAfterRecalculation = ActivityDateCalculator.CalculateWorkloadInResourceTicksWithFixedEndDate();

				// Both fields are written when either one disagrees, so afterwards Workload and
				// FixedPlannedWorkload are equal.
				if (workloadAfterRecalculation != workloadBeforeRecalculation ||
					workloadAfterRecalculation != ScheduleBaseActivity.FixedPlannedWorkload)
				{
					ScheduleBaseActivity.Workload = workloadAfterRecalculation;
					ScheduleBaseActivity.FixedPlannedWorkload = workloadAfterRecalculation;

					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Leaves EndDate untouched and returns false when the value is unchanged.
		/// </summary>
		protected bool ChangeActivityEndDate(DateTime endDate)
		{
			if (endDate == ScheduleBaseActivity.EndDate)
				return false;

			ScheduleBaseActivity.EndDate = endDate;
			return true;
		}

		protected bool ChangeActivityStartDate(DateTime startDate)
		{
			if (startDate == ScheduleBaseActivity.StartDate)
				return false;

			ScheduleBaseActivity.StartDate = startDate;
			return true;
		}

		protected DateTime CalculateEndDate(DateTime startDate)
		{
			return ActivityDateCalculator.CalculateEndDate(startDate);
		}

		protected DateTime CalculateStartDate(DateTime endDate)
		{
			return ActivityDateCalculator.CalculateStartDate(endDate);
		}
		
		/// <summary>
		/// The delay is in ticks and is added through the project's working-day calculator, not by
		/// plain calendar arithmetic.
		/// </summary>
		protected DateTime GetDateWithDelay(long delay, DateTime dateTime)
		{
			return SchedulingCoreObjectsHandler.ProjectWorkingDayCalculator.AddDurationInTicks(dateTime, delay);
		}


		protected bool SchedulingPrecisonIsDayPrecision()
		{
			return SchedulingCoreObjectsHandler.SchedulingBaseProject.SchedulingPrecision == SchedulingPrecision.DayPrecision;
		}

		protected bool SchedulingPrecisionIsTickPrecision()
		{
			return SchedulingCoreObjectsHandler.SchedulingBaseProject.SchedulingPrecision == SchedulingPrecision.TickPrecision;
		}

		/// <summary>
		/// Converts the tick Duration into the activity's DurationUnit. Days are counted against
		/// the project's default working time per day. Any fraction rounds up: 2.25 casts to 2,
		/// differs from 2.25, and becomes 3, while 4.0 stays 4.
		/// </summary>
		protected long GetActivityDuration()
		{
			double durationInTimeUnit;

			if(ScheduleBaseActivity.DurationUnit == TimeUnit.Day){
				long workingTime = SchedulingCoreObjectsHandler.SchedulingBaseProject.DefaultWorkingTimePerDay;
				durationInTimeUnit = TickCalculator.ConvertTicksInDays(ScheduleBaseActivity.Duration, workingTime);
			}else{
				durationInTimeUnit = TickCalculator.ConvertTicksInTimeUnit(ScheduleBaseActivity.Duration, ScheduleBaseActivity.DurationUnit);
			}
			
			long roundedDurationInTimeUnit = (long)durationInTimeUnit;

			if (!durationInTimeUnit.Equals(roundedDurationInTimeUnit))
			{
				roundedDurationInTimeUnit++;
			}

			return roundedDurationInTimeUnit;
		}

		/// <summary>
		/// Unlike the duration, this result is not rounded. Automatic activities convert Workload,
		/// and all others convert FixedPlannedWorkload.
		/// </summary>
		protected double GetActivityWorkload()
		{
			double workloadInWorkloadUnit;

			var timeUnit = TimeUnitConverter.ConvertIsWorkloadUnitInTimeUnit(ScheduleBaseActivity.WorkloadUnit);

			if (timeUnit == TimeUnit.Day)
			{
				long workingTime = SchedulingCoreObjectsHandler.SchedulingBaseProject.DefaultWorkingTimePerDay;
				
				var workloadToConvert = ScheduleBaseActivity.SchedulingKind == ActivitySchedulingKind.AutomaticScheduling
					? ScheduleBaseActivity.Workload
					: ScheduleBaseActivity.FixedPlannedWorkload;
				
				workloadInWorkloadUnit = TickCalculator.ConvertTicksInDays(workloadToConvert, workingTime);
			}
			else
			{
				var workloadToConvert = ScheduleBaseActivity.SchedulingKind == ActivitySchedulingKind.AutomaticScheduling
					? ScheduleBaseActivity.Workload
					: ScheduleBaseActivity.FixedPlannedWorkload;
				workloadInWorkloadUnit = TickCalculator.ConvertTicksInTimeUnit(workloadToConvert, timeUnit);
			}

			return workloadInWorkloadUnit;
		}

		/// <summary>
		/// A leaf returns its own EndDate. A parent returns the latest end date among its leaf
		/// descendants, so its own EndDate is not used and IgnoreChildren is not checked.
		/// </summary>
		protected DateTime GetParentActivityFinishDateRecursive(Activity activity)
		{
			IEnumerable<Activity> childActivities = SchedulingCoreObjectsHandler.ProjectPlanBranchFetcher.GetChildActivities(activity);

			if (childActivities.Any())
			{
				return childActivities.Max(child => GetParentActivityFinishDateRecursive(child));
			}
			else
			{
				return activity.EndDate;
			}
		}

		/// <summary>
		/// An activity that has children still counts as a non-parent when IgnoreChildren is set.
		/// </summary>
		protected bool IsParent(Activity activity)
		{
			return GetChildActivities(activity).Count() > 0 &&
			        !activity.IgnoreChildren;
		}

		protected IEnumerable<Activity> GetChildActivities(Activity activity)
		{
			return SchedulingCoreObjectsHandler.ProjectPlanBranchFetcher.GetChildActivities(activity);
		}

		/// <summary>
		/// Searches descendants at any depth, checking direct children before recursing.
		/// FirstOrDefault stops at the first true result and yields false, the bool default, when
		/// no branch matches.
		/// </summary>
		protected bool IsChildOf(Activity parent, Activity child)
		{
			var childrens = SchedulingCoreObjectsHandler.ProjectPlanBranchFetcher.GetChildActivities(parent);

			if (childrens.Any())
			{
				if (childrens.Contains(child))
				{
					return true;
				}

				return childrens.Select(c => IsChildOf(c, child))
								.FirstOrDefault(isChild => isChild);
			}

			return false;
		}
	}
}
