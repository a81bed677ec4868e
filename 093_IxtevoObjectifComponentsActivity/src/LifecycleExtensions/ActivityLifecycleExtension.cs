/*
 * Runs the lifecycle hooks for Activity entities. Before an activity is created, the code sets its
 * project, then its position among its siblings, then a generated identifier, then its start and
 * end dates and a default duration unit. After a create or update, ScheduleActivity first cleans
 * up the activity's resources. It removes those with no planned working time, adds a default
 * resource if none remain and flushes the session. It then recomputes dates for the property the
 * user last changed and runs the project scheduler for that one activity. After the whole
 * execution, every inserted or updated activity is rescheduled together in one pass.
 */
using log4net;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Calculators;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Extensions;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Schedulers;
using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Converter;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.LifecycleExtension;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.LifecycleExtensions
{
    /// <summary>
    /// Hooks into the create, update and post-execution stages for Activity; the shared work is in
    /// ScheduleActivity, which both post-create and post-update call.
    /// </summary>
    public class ActivityLifecycleExtension : LifecycleExtensionBase<Activity>
    {
        /// <summary>
        /// Used only to log scheduling failures in ExecuteExtensionPostExecutionOperations.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(typeof(ActivityLifecycleExtension));
        public override void ExecutePreCreateOperation(RiaSession session, Activity contextEntity,
            ViewData inputViewData)
        {
            // The project is assigned only when TryGetProject finds one; otherwise the existing
            // value is kept.
            if (contextEntity.TryGetProject(out var project))
                contextEntity.Project = project;

            SetPosition(contextEntity);

            SetIdentifier(session, contextEntity);

            // Query-property input supplies explicit dates from the form; any other input falls
            // back to completing the dates already on the entity.
            if (inputViewData is QueryPropertiesViewData queryPropertiesViewData)
            {
                InitActivityProperties(session, contextEntity, queryPropertiesViewData);
            }
            else
            {
                InitActivityProperties(session, contextEntity);
            }
        }

        private static void SetIdentifier(RiaSession session, Activity contextEntity)
        {
            // An identifier that is already set is kept, and without a stereotype no identifier is
            // generated, since generation takes the stereotype.
            if (contextEntity.Identifier != null || contextEntity.StereoType == null)
                return;

            contextEntity.Identifier = IdentifierGeneration.GenerateIdentifier(session, contextEntity.StereoType,
                contextEntity, true);
        }

        /// <summary>
        /// Gives an unplaced activity (Position 0 or less) the next free position among its
        /// siblings, so it is added at the end.
        /// </summary>
        private void SetPosition(Activity contextEntity)
        {
            if (contextEntity.Position > 0) return;

            // Siblings are the parent activity's children, else the project's root activities;
            // with neither, the empty list yields position 1.
            IList<Activity> parent = new List<Activity>();

            if (contextEntity.Parent != null)
            {
                parent = contextEntity.Parent.ChildActivities;
            }
            else if (contextEntity.ParentAsProject != null)
            {
                parent = contextEntity.ParentAsProject.RootActivities;
            }

            switch (parent.Count)
            {
                // A sibling list with at most one entry gives position 1.
                case <= 1:
                    contextEntity.Position = 1;
                    break;
                default:
                    // The activity itself is excluded from the maximum: for siblings at positions
                    // 1 and 3 plus this new activity at 0, max is 3 and the new position is 4.
                    var max = parent.Where(a => a != contextEntity).Max(a => a.Position);
                    contextEntity.Position = max + 1;
                    break;
            }
        }

        /// <summary>
        /// Takes the dates from the submitted form properties and ignores the entity's current
        /// dates. A missing date is derived from the other using a fixed 8-hour span. Unlike the
        /// other overload, this one neither treats milestones specially nor corrects an end date
        /// that falls before the start.
        /// </summary>
        private void InitActivityProperties(RiaSession session, Activity contextEntity,
            QueryPropertiesViewData? queryPropertiesViewData)
        {
            const int durationInHours = 8;

            var startDate = GetDateTimeProperty(queryPropertiesViewData, nameof(contextEntity.StartDate));
            var endDate = GetDateTimeProperty(queryPropertiesViewData, nameof(contextEntity.EndDate));

            // Example: only StartDate 09:00 gives EndDate 17:00; only EndDate 17:00 gives
            // StartDate 09:00.
            if (startDate != null && endDate != null)
            {
                contextEntity.StartDate = startDate.Value;
                contextEntity.EndDate = endDate.Value;
            }
            else if (startDate != null)
            {
                contextEntity.StartDate = startDate.Value;
                contextEntity.EndDate = contextEntity.StartDate.AddHours(durationInHours);
            }
            else if (endDate != null)
            {
                contextEntity.StartDate = endDate.Value.AddHours(durationInHours * -1);
                contextEntity.EndDate = endDate.Value;
            }
            else
            {
                // With no dates given, the activity runs from today 08:00 to 16:00 local time.
                var now = DateTime.Now;
                contextEntity.StartDate = new DateTime(now.Year, now.Month, now.Day, 8, 0, 0);
                contextEntity.EndDate = contextEntity.StartDate.AddHours(durationInHours);
            }

            // The duration unit is left as it is unless it is unset (Tick) and a TimeUnit converter is
            // registered.
            if (contextEntity.DurationUnit == TimeUnit.Tick &&
                UnitConverterFactory.TryGetConverter(typeof(TimeUnit), out var converter))
            {
                converter.Init(session);
                contextEntity.DurationUnit = (TimeUnit)converter.DefaultUnit();
            }
        }

        /// <summary>
        /// Completes the dates already on the entity; a DateTime equal to default counts as unset.
        /// </summary>
        private void InitActivityProperties(RiaSession session, Activity contextEntity)
        {
            var hasStartDate = contextEntity.StartDate != default;
            var hasEndDate = contextEntity.EndDate != default;
            // Milestones, including sub-stereotypes of "Milestone", get zero-length spans in
            // SetExtensionDateTime.
            var isMilestone = contextEntity.StereoType != null && contextEntity.StereoType.IsStereotypeOrSubStereotypeOf("Milestone");

            SetExtensionDateTime(contextEntity, hasStartDate, hasEndDate, isMilestone);

            // Same rule as the other overload: a duration unit still at Tick is replaced by the
            // converter's default, and Init must run before DefaultUnit.
            if (contextEntity.DurationUnit != TimeUnit.Tick ||
                !UnitConverterFactory.TryGetConverter(typeof(TimeUnit), out var converter)) return;

            converter.Init(session);
            contextEntity.DurationUnit = (TimeUnit)converter.DefaultUnit();
        }

        /// <summary>
        /// Fills in whichever of StartDate and EndDate is missing, using 8 hours for normal
        /// activities and zero length for milestones.
        /// </summary>
        private static void SetExtensionDateTime(Activity contextEntity, bool hasStartDate, bool hasEndDate, bool isMilestone)
        {
            const int durationInHours = 8;

            var now = DateTime.Now;

            // Neither date set: start is today 08:00 and end is 16:00, or also 08:00 for a
            // milestone.
            if (!hasStartDate && !hasEndDate)
            {
                contextEntity.StartDate = new DateTime(now.Year, now.Month, now.Day, 8, 0, 0);
                contextEntity.EndDate = isMilestone ? contextEntity.StartDate : contextEntity.StartDate.AddHours(durationInHours);
            }
            else switch (hasEndDate)
            {
                // Only the start is set, so the end is the start plus 8 hours, or the start itself
                // for a milestone.
                case false:
                    contextEntity.EndDate = isMilestone ? contextEntity.StartDate : contextEntity.StartDate.AddHours(durationInHours);
                    break;
                default:
                {
                    // Only the end is set, so the start is placed 8 hours earlier, or at the end
                    // itself for a milestone.
                    if (!hasStartDate)
                    {
                        contextEntity.StartDate = isMilestone ? contextEntity.EndDate : contextEntity.EndDate.AddHours(durationInHours * -1);
                    }
                    else if (contextEntity.EndDate < contextEntity.StartDate)
                    {
                        contextEntity.EndDate = isMilestone ? contextEntity.StartDate : contextEntity.StartDate.AddHours(durationInHours);
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// Returns null when the property is absent, is not a DateTime, or holds default(DateTime),
        /// so an unfilled form field counts as missing.
        /// </summary>
        private DateTime? GetDateTimeProperty(QueryPropertiesViewData? queryPropertiesViewData, string propertyName)
        {
            var property = GetQueryProperty(queryPropertiesViewData, propertyName);

            switch (property?.Value)
            {
                case DateTime time when time != default:
                    return time;
                case DateTime _:
                    return null;
                default:
                {
                    return property?.Value as DateTime?;
                }
            }
        }

        private QueryPropertyViewData? GetQueryProperty(QueryPropertiesViewData? queryPropertiesViewData,
            string propertyName)
        {
            // Takes the first property whose key matches, and gives null when no view data was
            // passed.
            return queryPropertiesViewData?.Properties.Items.FirstOrDefault(p => p.Key == propertyName);
        }

        public override void ExecutePostCreateOperation(RiaSession session, Activity activity, ViewData inputViewData)
        {
            ScheduleActivity(session, activity, inputViewData);
        }

        public override void ExecutePostUpdateOperation(RiaSession session, Activity activity, ViewData inputViewData)
        {
            ScheduleActivity(session, activity, inputViewData);
        }

        /// <summary>
        /// Deleted or null activities are skipped. Form input is handled by the first branch, which
        /// is driven by LastModifiedProperty; any other input is handled by a simpler branch.
        /// </summary>
        private void ScheduleActivity(RiaSession session, Activity activity, ViewData inputViewData)
        {
            if (activity == null || activity.IsEntityDeleted)
                return;

            switch (inputViewData)
            {
                case QueryPropertiesViewData queryPropertiesViewData:
                {
                    var activityService = new ActivityService(session);
                    var isNewActivityResource = false;
                    var areActivityResourcesChanged = false;
                    // Resources with zero or negative planned working time are removed.
                    if (activity.ActivityResources.Any(ar => ar.PlannedWorkingTime <= 0))
                    {
                        areActivityResourcesChanged = true;
                        activity.ActivityResources.Where(ar => ar.PlannedWorkingTime <= 0).ForEach(ar => ar.Remove());
                    }
                    // When no resources remain, one is created from the project's
                    // DefaultWorkingTimePerDay and flagged as new, which triggers workload
                    // distribution below.
                    if (activity.ActivityResources.Count == 0)
                    {
                        areActivityResourcesChanged = true;
                        isNewActivityResource = true;
                        activityService.CreateActivityResource(activity, activity.Project.DefaultWorkingTimePerDay);
                    }

                    var lastModifiedProperty = queryPropertiesViewData.LastModifiedProperty;

                    // The session is flushed before the scheduling handler is built; see the
                    // comment inside. A resource change with no named property is then handled as
                    // an ActivityResources edit.
                    if (areActivityResourcesChanged)
                    {
                        // Flush is needed because SchedulingCoreObjectsHandler queries DB for ActivityResources
                        session.Flush();
                        if (string.IsNullOrEmpty(lastModifiedProperty))
                        {
                            lastModifiedProperty = nameof(Activity.ActivityResources);
                        }
                    }

                    // Without a changed property nothing is rescheduled; only the percentage done
                    // is refreshed.
                    if (string.IsNullOrEmpty(lastModifiedProperty))
                    {
                        RecalculatePercentageDone(session, activity);
                        return;
                    }

                    // For control-flow-only scheduling, the fixed planned workload is kept equal
                    // to the current workload.
                    if (activity.SchedulingKind == ActivitySchedulingKind.ControlFlowOnlyScheduling)
                    {
                        activity.FixedPlannedWorkload = activity.Workload;
                    }

                    var schedulingCoreObjectsHandler = new SchedulingCoreObjectsHandler(session, activity.Project, activity, isRoadMap: false);
                    var activityDateCalculator = new TickPrecisionActivityDateCalculator(schedulingCoreObjectsHandler, activity);

                    // A freshly created resource needs its planned working time and share of the
                    // workload. The end date is first recomputed from the start, unless the user's
                    // edit was to the end date itself.
                    if (isNewActivityResource)
                    {
                        switch (lastModifiedProperty)
                        {
                            // if user changed end date of the activity that will not have assigned resources, do not update activity end date
                            case nameof(Activity.EndDate):
                                break;
                            default:
                                activity.EndDate = activityDateCalculator.CalculateEndDateWithFixedDuration(activity.StartDate);
                                break;
                        }

                        ProjectPlanService.CalculateActivityResourcePlannedWorkingTimes(activityDateCalculator, activity);

                        activityDateCalculator.DistributeWorkloadToAssignedActivityResources();
                    }

                    // Adjusts the dates for the edited property before the matching scheduler runs
                    // below.
                    switch (lastModifiedProperty)
                    {
                        case nameof(Activity.ActivityResources):
                            activity.EndDate = activityDateCalculator.CalculateEndDateWithoutFixedDuration(activity.StartDate);
                            activity.Duration = activityDateCalculator.CalculateDurationInTicks(activity.StartDate, activity.EndDate);
                            break;
                        // Editing the start pins the activity with a MustStartOn restriction on
                        // that date and moves the end to keep the duration.
                        case nameof(Activity.StartDate):
                            activity.Restriction = ActivityRestrictionKind.MustStartOn;
                            activity.RestrictionDate = activity.StartDate;
                            activity.EndDate = activityDateCalculator.CalculateEndDateWithFixedDuration(activity.StartDate);
                            break;
                        case nameof(Activity.Workload):
                            // In Fixed calculation mode, a workload change is redistributed to the
                            // resources before the end date is recomputed.
                            if (activity.CalculationMode == ActivityCalculationMode.Fixed)
                            {
                                ProjectPlanService.CalculateActivityResourcePlannedWorkingTimes(activityDateCalculator, activity);
                                activityDateCalculator.DistributeWorkloadToAssignedActivityResources();
                            }
                            activity.EndDate = activityDateCalculator.CalculateEndDateWithoutFixedDuration(activity.StartDate);
                            activity.Duration = activityDateCalculator.CalculateDurationInTicks(activity.StartDate, activity.EndDate);
                            break;
                        case nameof(Activity.EndDate):
                            // The restriction date moves to the new end, and the start is
                            // recomputed backwards, in three cases: ASAP with an end after the
                            // restriction date, ALAP with an end before it, or MustFinishOn.
                            // Otherwise only the duration changes.
                            if ((activity.Restriction == ActivityRestrictionKind.AsSoonAsPossible && activity.EndDate > activity.RestrictionDate)
                                || (activity.Restriction == ActivityRestrictionKind.AsLateAsPossible && activity.EndDate < activity.RestrictionDate)
                                || activity.Restriction == ActivityRestrictionKind.MustFinishOn)
                            {
                                activity.RestrictionDate = activity.EndDate;
                                activity.StartDate = activityDateCalculator.CalculateStartDateWithFixedDuration(activity.EndDate);
                            }

                            activity.Duration = activityDateCalculator.CalculateDurationInTicks(activity.StartDate, activity.EndDate);
                            break;
                        case nameof(Activity.Duration):
                            activity.EndDate = activityDateCalculator.CalculateEndDateWithFixedDuration(activity.StartDate);
                            activity.Duration = activityDateCalculator.CalculateDurationInTicks(activity.StartDate, activity.EndDate);
                            break;
                        // Restriction edits change no dates here and are left to the scheduler
                        // below.
                        case nameof(Activity.Restriction):
                        case nameof(Activity.RestrictionDate):
                            break;
                    }

                    BaseActivityDateScheduler activityDateScheduler;
                    // MustFinishOn always uses SingleStartActivityDateScheduler. Otherwise,
                    // end-date and duration edits use SingleDurationActivityDateScheduler and the
                    // rest use SingleEndActivityDateScheduler. The workload is held constant only
                    // in FixedWorkload mode.
                    switch (lastModifiedProperty)
                    {
                        case nameof(Activity.Restriction):
                        case nameof(Activity.RestrictionDate):
                        case nameof(Activity.CalculationMode):
                        case nameof(Activity.ActivityResources):
                        case nameof(Activity.StartDate):
                        case nameof(Activity.Workload):
                            activityDateScheduler = activity.Restriction == ActivityRestrictionKind.MustFinishOn
                                ? new SingleStartActivityDateScheduler(schedulingCoreObjectsHandler, activity, isWorkloadConstant: activity.CalculationMode == ActivityCalculationMode.FixedWorkload)
                                : new SingleEndActivityDateScheduler(schedulingCoreObjectsHandler, activity, isWorkloadConstant: activity.CalculationMode == ActivityCalculationMode.FixedWorkload);
                            break;
                        case nameof(Activity.EndDate):
                            activityDateScheduler = activity.Restriction == ActivityRestrictionKind.MustFinishOn
                                ? new SingleStartActivityDateScheduler(schedulingCoreObjectsHandler, activity, isWorkloadConstant: activity.CalculationMode == ActivityCalculationMode.FixedWorkload)
                                : new SingleDurationActivityDateScheduler(schedulingCoreObjectsHandler, activity, isWorkloadConstant: activity.CalculationMode == ActivityCalculationMode.FixedWorkload);
                            break;
                        case nameof(Activity.Duration):
                            activityDateScheduler = new SingleDurationActivityDateScheduler(schedulingCoreObjectsHandler, activity, isWorkloadConstant: activity.CalculationMode == ActivityCalculationMode.FixedWorkload);
                            break;
                        default:
                            // Any other property name leaves without project scheduling or
                            // percentage recalculation.
                            return;
                    }

                    activityDateScheduler?.Schedule();

                    // After the single-activity scheduler, the project scheduler places this
                    // activity's dates and rolls workload and costs up to its parents.
                    var projectScheduler = new ProjectScheduler(schedulingCoreObjectsHandler);
                    projectScheduler.ScheduleActivityDates(new[] { activity });
                    projectScheduler.AddUpWorkloadAndCostsToParentActivities(activity);

                    RecalculatePercentageDone(session, activity);
                    break;
                }
                default:
                {
                    // Non-form input: the same resource cleanup, but there is no edited property
                    // to react to, so dates are left to the project scheduler.
                    var activityService = new ActivityService(session);
                    var isNewActivityResource = false;
                    var areActivityResourcesChanged = false;
                    if (activity.ActivityResources.Any(ar => ar.PlannedWorkingTime <= 0))
                    {
                        areActivityResourcesChanged = true;
                        activity.ActivityResources.Where(ar => ar.PlannedWorkingTime <= 0).ForEach(ar => ar.Remove());
                    }
                    if (activity.ActivityResources.Count == 0)
                    {
                        areActivityResourcesChanged = true;
                        isNewActivityResource = true;
                        activityService.CreateActivityResource(activity, activity.Project.DefaultWorkingTimePerDay);
                    }

                    if (areActivityResourcesChanged)
                    {
                        // Flush is needed because SchedulingCoreObjectsHandler queries DB for ActivityResources
                        session.Flush();
                    }

                    if (activity.SchedulingKind == ActivitySchedulingKind.ControlFlowOnlyScheduling)
                    {
                        activity.FixedPlannedWorkload = activity.Workload;
                    }

                    var schedulingCoreObjectsHandler = new SchedulingCoreObjectsHandler(session, activity.Project, activity, isRoadMap: false);
                    var activityDateCalculator = new TickPrecisionActivityDateCalculator(schedulingCoreObjectsHandler, activity);

                    // Workload is distributed to a new default resource only when there is a
                    // positive workload to share.
                    if (isNewActivityResource && activity.Workload > 0)
                    {
                        ProjectPlanService.CalculateActivityResourcePlannedWorkingTimes(activityDateCalculator, activity);
                        activityDateCalculator.DistributeWorkloadToAssignedActivityResources();
                    }

                    var projectScheduler = new ProjectScheduler(schedulingCoreObjectsHandler);
                    projectScheduler.ScheduleActivityDates(new[] { activity });
                    projectScheduler.AddUpWorkloadAndCostsToParentActivities(activity);

                    RecalculatePercentageDone(session, activity);
                    break;
                }
            }
        }

        /// <summary>
        /// Clamps progress to the start/finish state. An unstarted activity gets 0 and a finished
        /// one 100; finished is checked last, so it wins if both flags are set. The rest of the
        /// recalculation is then delegated.
        /// </summary>
        private static void RecalculatePercentageDone(RiaSession session, Activity activity)
        {
            if (!activity.IsStarted)
            {
                activity.PercentageDone = 0;
            }

            if (activity.IsFinished)
            {
                activity.PercentageDone = 100;
            }

            RequirementChangedExtension.RecalculatePercentageDone(session, activity);
        }

        /// <summary>
        /// Runs once after all entity changes. It gives each inserted or updated activity that is
        /// not in a pattern a resource and cost updates, then reschedules them together.
        /// </summary>
        public override void ExecuteExtensionPostExecutionOperations(RiaSession session, ICollection<EntityId> insertedEntityIds, ICollection<EntityId> updatedEntityIds, ICollection<EntityId> deletedEntityIds)
        {
            var modifyActivities = new List<Activity>();

            var activityType = typeof(Activity).FullName;
            var activityService = new ActivityService(session);
            // Ids are kept only when their EntityTypeId is the full type name of Activity; ids
            // that resolve to something other than an Activity, and activities inside a pattern,
            // are skipped.
            foreach (var id in insertedEntityIds.Union(updatedEntityIds).Where(id => id.EntityTypeId == activityType))
            {
                if (EntityService.QueryEntity(session, id) is not Activity activity || activity.IsInPattern()) continue;

                if (activity.ActivityResources.Count == 0)
                {
                    activityService.CreateActivityResource(activity, activity.Project.DefaultWorkingTimePerDay);
                }

                // Every collected activity has its fixed planned workload reset to its current
                // workload before rescheduling.
                activity.FixedPlannedWorkload = activity.Workload;

                ActivitySchedulerService.CalculateActualCosts(session, activity);

                ActivitySchedulerService.UpdateBudgetAndAdditionalCostsOfActivity(session, activity, true);

                modifyActivities.Add(activity);
            }

            if (modifyActivities.Any())
            {
                try
                {
                    // Flush is needed because SchedulingCoreObjectsHandler queries DB for ActivityResources
                    session.Flush();

                    // The project and scheduling handler are taken from the first collected
                    // activity.
                    var project = modifyActivities.First().Project;
                    var projectScheduler = new ProjectScheduler(new SchedulingCoreObjectsHandler(session, project, modifyActivities.First()));

                    // Activities are rescheduled in order of their start date.
                    projectScheduler.RescheduleActivityDates(modifyActivities.OrderBy(activity => activity.StartDate));

                    // Progress is recalculated up the hierarchy only for activities that have
                    // children.
                    foreach (var activity in modifyActivities.Where(a => a.IsParent()))
                    {
                        ActivityProgressCalculator.RecalculateActivityProgressForParentHierarchy(activity);
                    }

                    // notify delayed activities
                    var scheduler = new ProjectDelayScheduler(session, project);
                    scheduler.NotifyDelayedActivities();
                }
                catch (Exception e)
                {
                    _logger.Error(e.Message, e);
                }
            }
        }
    }
}
