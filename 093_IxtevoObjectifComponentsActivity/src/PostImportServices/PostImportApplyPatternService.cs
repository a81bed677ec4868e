/*
 * Post-processes activities after an import or merge into the session's active project.
 * CanExecutePostSystemMergeOperation limits the step to certain import and conflict modes.
 * ExecutePostSystemMergeOperation then visits inserted activities: it may reset their states,
 * recalculate resource allocation, adjust stub leaves, shift positions and dates, and recalculate
 * costs and progress. Updated activities get only the cost and progress recalculation.
 * CalculateActivityOffsets must fill the offset dictionary before SetActivityDates reads it.
 * AddActivityToSchedule groups every touched activity by root activity, and each group is handed
 * to a ProjectScheduler at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Calculators;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Extensions;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Schedulers;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.DataObjects;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using ActivityExtensions = Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Extensions.ActivityExtensions;
using EntityEnums = Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.PostImportServices
{
    /// <summary>
    /// Post-merge service that adjusts activities from an import; ExecutionOrder reports 10.
    /// </summary>
    public class PostImportApplyPatternService : PostImportServiceBase
    {
        #region private fields
        /// <summary>
        ///     Used to fetch logger instance.
        /// </summary>
        private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(PostImportApplyPatternService));
        #endregion

        #region public methods
        /// <summary>
        /// Returns true only when the import is not a migrate merge and not a variant merge, and
        /// its mode is one of five listed modes, or ReplaceSelectedProject combined with
        /// ReplaceSelectedElement conflict resolution.
        /// </summary>
        public override bool CanExecutePostSystemMergeOperation(RiaSession session, ImportContextBase importContextBase)
        {
            if (IsMigrateMerge(importContextBase))
            {
                return false;
            }
            if (importContextBase.Configuration.MergeContext == Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Enumerations.VariantMergeContext.Variant)
            {
                return false;
            }
            // Any mode outside these five is rejected unless the replace exception below applies.
            if (importContextBase.Configuration.ImportMode != ImportMode.CreateNewProject
                && importContextBase.Configuration.ImportMode != ImportMode.MergeWithSelectedProject
                && importContextBase.Configuration.ImportMode != ImportMode.CreateNewTopProject
                && importContextBase.Configuration.ImportMode != ImportMode.CreateNewProjectFromSelectedElement
                && importContextBase.Configuration.ImportMode != ImportMode.SimpleMerge)
            {
                // ReplaceSelectedProject alone is not enough; it qualifies only when the conflict
                // resolution mode is also ReplaceSelectedElement.
                if (importContextBase.Configuration.ImportMode != ImportMode.ReplaceSelectedProject || importContextBase.Configuration.ConflictResolutionMode != ConflictResolutionMode.ReplaceSelectedElement)
                {
                    return false;
                }
            }
            return true;
        }
        #endregion

        #region public methods
        /// <summary>
        /// Processes inserted activities in one pass and updated ones in a second pass, collecting
        /// both per root activity, then schedules each collected group after a single flush.
        /// </summary>
        public override void ExecutePostSystemMergeOperation(RiaSession session, ImportContextBase importContextBase, IEnumerable<EntityId> insertedEntities, IEnumerable<EntityId> updatedEntities, IEnumerable<EntityId> deletedEntities)
        {
            // If any Project entity was inserted, the whole step is skipped.
            if (insertedEntities.Where(id => id.EntityTypeId == typeof(Project).FullName).ToList().Count > 0)
            {
                return;
            }
            // Entity ids are matched by comparing EntityTypeId with the full type name.
            var activityType = typeof(Activity).FullName;
            var controlFlowType = typeof(ControlFlow).FullName;
            var insertedActivities = insertedEntities.Where(id => id.EntityTypeId == activityType).ToList();
            var updatedActivities = updatedEntities.Where(id => id.EntityTypeId == activityType).ToList();
            var insertedControlflows = insertedEntities.Where(id => id.EntityTypeId == controlFlowType).ToList();
           
            // Inserted control flows alone do not trigger processing; at least one inserted or
            // updated activity is required.
            if (insertedActivities.Count == 0 && updatedActivities.Count == 0)
            {
                return;
            }
            var activeProject = session.GetProject();
            if (activeProject == null)
            {
                return;
            }
            // Defaults used when this is not a copy or no duplication info exists: no resource
            // recalculation, current-date adjustment enabled, and states kept.
            var activityIdsToRecalcResources = new HashSet<string>();
            var setCurrentDateForActivitiesStartedInPast = true;
            var resetStatesOnDuplicate = false;
            if (importContextBase.Configuration.IsCopyOperation)
            {
                // Copy settings are read only when the context is an ImportContext carrying
                // EntityDuplicationExportInfo.
                var projectImportContext = importContextBase as ImportContext;
                if (projectImportContext != null && projectImportContext.EntityDuplicationExportInfo != null)
                {
                    resetStatesOnDuplicate = projectImportContext.EntityDuplicationExportInfo.HasElementsWithResetOfCurrentState();
                    activityIdsToRecalcResources = projectImportContext.EntityDuplicationExportInfo.GetActivitiesToRecalculateResourceAllocation();
                    setCurrentDateForActivitiesStartedInPast = projectImportContext.EntityDuplicationExportInfo.SetCurrentDateForActivitiesStartedInPast;
                }
            }
            var createdActivities = new List<Activity>();
            // Ids that no longer resolve to an activity are dropped, and the rest are ordered by
            // HierarchicalOwnerId.
            createdActivities = insertedActivities.Select(id => session.QueryEntity<Activity>(id)).Where(a => a != null)
                .OrderBy(a => a.HierarchicalOwnerId).ToList();
            var createdControlFlows = new List<ControlFlow>();
            createdControlFlows = insertedControlflows.Select(id => session.QueryEntity<ControlFlow>(id)).Where(a => a != null)
                .OrderBy(a => a.HierarchicalOwnerId).ToList();
            if (importContextBase.Configuration.IsCopyOperation)
            {
                // On a copy, activities owned directly by the pattern whose Uuid equals the
                // context's PatternUuid are left out of all further inserted-activity processing.
                createdActivities = createdActivities.Where(a => !(a.Owner is Pattern) || a.Owner.Uuid != importContextBase.PatternUuid).ToList();
            }
            var activitiesToSchedule = new Dictionary<long, List<Activity>>();
            // Keyed by each created activity directly under an existing parent; SetActivityDates
            // looks up the offset via the topmost created ancestor.
            var offSetByTopMostCreatedActivities = new Dictionary<Activity, long>();
            if (setCurrentDateForActivitiesStartedInPast)
            {
                // Offsets are computed only when current-date adjustment is enabled; otherwise the
                // dictionary stays empty and every shift is zero.
                CalculateActivityOffsets(importContextBase, createdActivities, offSetByTopMostCreatedActivities);
            }
            foreach (var activity in createdActivities)
            {
                // Only activities with a recorded source entity can have states reset or resources
                // recalculated.
                if (importContextBase.EntityIdToSourceEntityInfoMapping.TryGetValue(activity.ID.ToString(), out var xmiEntityInfo))
                {
                    if (resetStatesOnDuplicate)
                    {
                        activity.IsStarted = false;
                        activity.IsFinished = false;
                        activity.PercentageDone = 0;
                    }

                    // Resource recalculation applies only to activities whose source XmiUuid is in
                    // the duplication info's set.
                    if (activityIdsToRecalcResources.Contains(xmiEntityInfo.XmiUuid))
                    {
                        long realWorkingTimeValue = 0;
                        ActivityResource activityResource;
                        try
                        {
                            // The source activity is looked up by its XmiUuid; any exception in
                            // this block falls back to the estimate in the catch.
                            var originalActivity = session.QueryElement<Activity>(new Guid(xmiEntityInfo.XmiUuid));
                            if (originalActivity != null)
                            {
                                var totalActivityResourceWT = originalActivity.ActivityResources.Sum(ar => ar.PlannedWorkingTime);
                                var otherProjectsActivityResourcesWT = originalActivity.ActivityResources.Where(ar => ar.Project != null).Sum(ar => ar.PlannedWorkingTime);
                                var currentProjectsActivityResourcesWT = activity.ActivityResources.Sum(ar => ar.PlannedWorkingTime);
                                var currentProjectsActivityResourcesWTOnImportedAct = activity.ActivityResources.Where(ar => ar.Project != null).Sum(ar => ar.PlannedWorkingTime);
                                // Working time for the active project is the original's total,
                                // minus the copy's current total, plus the original's
                                // project-bound share. Example: original 40h with 16h
                                // project-bound, copy 24h, gives 40 - 24 + 16 = 32h. Negative
                                // results are clamped to zero.
                                var projectWT = totalActivityResourceWT - currentProjectsActivityResourcesWT + otherProjectsActivityResourcesWT;
                                realWorkingTimeValue = Math.Max(0, projectWT);
                            }
                        }
                        catch
                        {
                            // Fallback estimate: with resources and positive Workload and
                            // Duration, it takes 8h times Workload / Duration, minus the copy's
                            // existing planned time. Example: a quotient of 2 gives 16h, and 10h
                            // existing leaves 6h.
                            if (activity.ActivityResources.Any() && activity.Workload > 0 && activity.Duration > 0L)
                            {
                                long replacingActivityResourceWT = activity.ActivityResources.Sum(ar => ar.PlannedWorkingTime);
                                long ticksPerDay = TimeSpan.FromHours(8).Ticks;
                                var realWT = ticksPerDay * (activity.Workload / activity.Duration);
                                realWorkingTimeValue = Math.Max(0, realWT - replacingActivityResourceWT);
                            }
                            else
                            {
                                // Without resources or with non-positive workload or duration, a
                                // flat 8 hours (288,000,000,000 ticks) is used.
                                realWorkingTimeValue = TimeSpan.FromHours(8).Ticks;
                            }
                        }
                        // The active project's resource on the activity is reused if present;
                        // otherwise one is created with unit Day. Either way it is saved and
                        // flushed immediately.
                        activityResource = activity.ActivityResources.FirstOrDefault(ar => ar.Project == activeProject);
                        if (activityResource == null)
                        {
                            activityResource = new ActivityResource();
                            activityResource.Name = $"{nameof(ActivityResource)}";
                            activityResource.StereoType = session.GetGlobalStereoTypeByType(typeof(ActivityResource));
                            activityResource.Project = activeProject;
                            activityResource.PlannedWorkingTimeUnit = EntityEnums.TimeUnit.Day;
                            activityResource.PlannedWorkingTime = realWorkingTimeValue;
                            activityResource.Activity = activity;
                            session.SaveOrUpdate(activityResource);
                            session.Flush();
                        }
                        else
                        {
                            activityResource.PlannedWorkingTime = realWorkingTimeValue;
                            session.SaveOrUpdate(activityResource);
                            session.Flush();
                        }
                    }
                }

                // Inserted stub activities that are leaves get defaults: ASAP becomes ALAP with
                // user calculation mode, and requirement workload is cleared when no realize
                // relationships exist.
                if (importContextBase.InsertedStubEntities.Contains(activity.Id.ToString()) && !activity.IsParent())
                {
                    if (activity.SchedulingKind == EntityEnums.ActivitySchedulingKind.ASAP)
                    {
                        activity.SchedulingKind = EntityEnums.ActivitySchedulingKind.ALAP;
                        activity.CalculationMode = EntityEnums.ActivityCalculationMode.User;
                    }
                    var realizedRequirementsRShips = activity.GetChildActivityRealizeReqRships(session);
                    if (!realizedRequirementsRShips.Any()) 
                    {
                        activity.WorkloadFromRequirements = 0;
                    }
                    // A stub leaf without resources gets its workloads zeroed and one resource set
                    // to the project's DefaultWorkingTimePerDay. It is saved without a flush here.
                    if (!activity.ActivityResources.Any())
                    {
                        activity.Workload = 0;
                        activity.FixedPlannedWorkload = 0;
                        var ar = new ActivityResource();
                        ar.Name = $"{nameof(ActivityResource)}";
                        ar.StereoType = session.GetGlobalStereoTypeByType(typeof(ActivityResource));
                        ar.Project = activeProject;
                        ar.PlannedWorkingTimeUnit = EntityEnums.TimeUnit.Day;
                        ar.PlannedWorkingTime = activeProject.DefaultWorkingTimePerDay;
                        ar.Activity = activity;
                        session.SaveOrUpdate(ar);
                    }
                }

                // Siblings come from the parent activity, else from the project's root activities,
                // else none.
                IEnumerable<Activity> siblings;
                if (activity.Parent != null)
                {
                    siblings = activity.Parent.ChildActivities;
                }
                else if (activity.ParentAsProject is Project)
                {
                    siblings = activity.ParentAsProject.RootActivities;
                }
                else
                {
                    siblings = new List<Activity>();
                }
                // Only siblings that already existed, not those created in this import, count for
                // positioning.
                var siblingsOnExistingProject = siblings.Where(sibling => sibling != activity && !createdActivities.Contains(sibling));
                if (siblingsOnExistingProject.Any())
                {
                    // Imported positions are moved past existing siblings. Example: existing max
                    // position 5 and imported position 2 give 7.
                    activity.Position += siblingsOnExistingProject.Select(a => a.Position).Max();
                }
                // Pattern activities skip date handling and have their progress reset to zero.
                if (!activity.IsInPattern())
                {
                    // Placeholder dates come from extended session data under this key; the
                    // dictionary may stay null, which SetActivityDates tolerates.
                    session.TryGetExtendedSessionData<IDictionary<long, ActivityDatePlaceholderInfo>>("ApplyPatternActivityDatePlaceholderInfo", out var activityIdToDatePlaceholders);
                    SetActivityDates(session, importContextBase, activity, createdActivities, createdControlFlows, offSetByTopMostCreatedActivities, activityIdToDatePlaceholders, setCurrentDateForActivitiesStartedInPast);
                }
                else
                {
                    activity.PercentageDone = 0;
                }
                // Costs, budget and parent-hierarchy progress are recalculated per activity before
                // it is queued for scheduling.
                ActivitySchedulerService.CalculateActualCosts(session, activity);
                ActivitySchedulerService.UpdateBudgetAndAdditionalCostsOfActivity(session, activity, true);
                ActivityProgressCalculator.RecalculateActivityProgressForParentHierarchy(activity);
                AddActivityToSchedule(activeProject, activitiesToSchedule, activity);
            }

            // Updated activities that are missing or in a pattern are skipped; the others get no
            // date, position or resource changes, only recalculation and scheduling.
            foreach (var updatedActivityId in updatedActivities)
            {
                var updatedActivity = session.QueryEntity<Activity>(updatedActivityId);
                if (updatedActivity == null || updatedActivity.IsInPattern())
                {
                    continue;
                }
                ActivitySchedulerService.CalculateActualCosts(session, updatedActivity);
                ActivitySchedulerService.UpdateBudgetAndAdditionalCostsOfActivity(session, updatedActivity, true);
                ActivityProgressCalculator.RecalculateActivityProgressForParentHierarchy(updatedActivity);
                AddActivityToSchedule(activeProject, activitiesToSchedule, updatedActivity);
            }
            
            // Pending saves are flushed once before any scheduler run.
            if (activitiesToSchedule.Count > 0)
            {
                session.Flush();
                foreach (var activities in activitiesToSchedule.Select(kvp => kvp.Value))
                {
                    try
                    {
                        if (!activities.Any())
                        {
                            continue;
                        }
                        // One scheduler per root group, built from the project and first activity
                        // of that group.
                        new ProjectScheduler(new SchedulingCoreObjectsHandler(session, activities.First().Project, activities.First()))
                            .ScheduleActivityDates(activities);
                    }
                    catch (Exception ex)
                    {
                        // Scheduling failures abort TopProject and SubProject imports. For other
                        // import types they are logged, and the remaining groups are still
                        // scheduled.
                        switch (importContextBase.Configuration.ImportType)
                        {
                            case ImportType.TopProject:
                            case ImportType.SubProject:
                                throw;

                            default:
                                _logger.Error(ex.Message, ex);
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Computes one tick offset per group of created activities that share an existing parent.
        /// Only CreateNewProject and MergeWithSelectedProject imports get offsets.
        /// </summary>
        private static void CalculateActivityOffsets(ImportContextBase importContextBase, IEnumerable<Activity> createdActivities, Dictionary<Activity, long> offSetByTopMostCreatedActivities)
        {
            if (importContextBase.Configuration.ImportMode != ImportMode.CreateNewProject
                && importContextBase.Configuration.ImportMode != ImportMode.MergeWithSelectedProject)
            {
                return;
            }
            // Selects created activities whose parent exists but was not created here, grouped by
            // that parent; created root activities get no entry.
            foreach (var topActivity in createdActivities.Where(act => act.Parent != null &&
                                                                       !createdActivities.Contains(act.Parent)).ToList().GroupBy(act => act.Parent))
            {
                var topMostActivity = topActivity.Min(child => child.StartDate);
                // Offset moves the group's earliest start to the later of the parent's start and
                // today at 08:00 local time. Example: earliest child starts three days before
                // today 08:00, and the parent starts earlier still, so the offset is +3 days.
                var offset = Math.Max(topActivity.Key.StartDate.Ticks, DateTime.Now.Date.AddHours(8).Ticks) - topMostActivity.Ticks;
                foreach (var activity in topActivity)
                {
                    offSetByTopMostCreatedActivities.Add(activity, offset);
                }
            }
        }

        /// <summary>
        /// Shifts dates of a created activity by its offset, applies placeholder dates, and may
        /// clamp a start restriction to today. It acts only in CreateNewProject and
        /// MergeWithSelectedProject modes.
        /// </summary>
        private static void SetActivityDates(RiaSession session, ImportContextBase importContextBase, Activity activity, IEnumerable<Activity> createdActivities, IEnumerable<ControlFlow> createdControlFlows,
            Dictionary<Activity, long> offSetByTopMostCreatedActivities, IDictionary<long, ActivityDatePlaceholderInfo> activityIdToDatePlaceholders, bool setCurrentDateForActivitiesStartedInPast)
        {
            if (importContextBase.Configuration.ImportMode != ImportMode.CreateNewProject
                && importContextBase.Configuration.ImportMode != ImportMode.MergeWithSelectedProject)
            {
                return;
            }
            // Climbs to the topmost created ancestor, since offsets are stored only for those
            // activities.
            var currentActivity = activity;
            while (currentActivity.Parent != null && createdActivities.Contains(currentActivity.Parent))
            {
                currentActivity = currentActivity.Parent;
            }
            // A missing entry leaves the offset at zero, so dates stay unchanged.
            offSetByTopMostCreatedActivities.TryGetValue(currentActivity, out var offSet);
            if (activity.RestrictionDate != null)
            {
                activity.RestrictionDate = activity.RestrictionDate.Value.AddTicks(offSet);
            }
            activity.StartDate = activity.StartDate.AddTicks(offSet);
            activity.EndDate = activity.EndDate.AddTicks(offSet);
            // Placeholder dates replace the shifted dates; activities without an entry keep the
            // shift.
            if (activityIdToDatePlaceholders != null && activityIdToDatePlaceholders.TryGetValue(activity.Id, out var datePlaceholder))
            {
                if (datePlaceholder != null)
                {
                    // A start placeholder fixes the start. Without an explicit restriction date,
                    // and unless the restriction is DateDeadlineMinimal, it becomes DateStartFixed
                    // on that date.
                    if (datePlaceholder.StartDate != null)
                    {
                        activity.StartDate = (DateTime)datePlaceholder.StartDate;
                        if (datePlaceholder.RestrictionDate == null && activity.Restriction != EntityEnums.ActivityRestrictionKind.DateDeadlineMinimal)
                        {
                            activity.RestrictionDate = (DateTime)datePlaceholder.StartDate;
                            activity.Restriction = EntityEnums.ActivityRestrictionKind.DateStartFixed;
                        }
                        // With both start and end given, Duration is recomputed in ticks between
                        // them and the calculation mode becomes User.
                        if (datePlaceholder.EndDate != null)
                        {
                            activity.EndDate = (DateTime)datePlaceholder.EndDate;
                            var tickPrecisionCalculator = new TickPrecisionActivityDateCalculator(new SchedulingCoreObjectsHandler(session, activity.Project, activity), activity);
                            activity.Duration = tickPrecisionCalculator.CalculateDurationInTicks(activity.StartDate, activity.EndDate);
                            activity.CalculationMode = EntityEnums.ActivityCalculationMode.User;
                        }
                    }

                    if (datePlaceholder.EndDate != null)
                    {
                        activity.EndDate = (DateTime)datePlaceholder.EndDate;
                        // An end given alone, with no restriction date, turns into a
                        // DateDeadlineMinimal restriction on the end date.
                        if (datePlaceholder.StartDate == null && datePlaceholder.RestrictionDate == null)
                        {
                            activity.RestrictionDate = (DateTime)datePlaceholder.EndDate;
                            activity.Restriction = EntityEnums.ActivityRestrictionKind.DateDeadlineMinimal;
                        }
                    }

                    // An explicit restriction date is applied last, so it overrides dates set from
                    // start or end.
                    if (datePlaceholder.RestrictionDate != null)
                    {
                        activity.RestrictionDate = (DateTime)datePlaceholder.RestrictionDate;
                    }
                }
            }
            // Only AutomaticallyFromActivity or DateStartMinimal restrictions may be pulled
            // forward to the current date.
            if ((activity.Restriction == EntityEnums.ActivityRestrictionKind.AutomaticallyFromActivity
                || activity.Restriction == EntityEnums.ActivityRestrictionKind.DateStartMinimal))
            {
                // SoonestCompleted and LatestPossible scheduling kinds are never clamped, and
                // neither are summary activities scheduled ASAP.
                var shouldSetRestrictionToCurrent = activity.SchedulingKind != EntityEnums.ActivitySchedulingKind.SoonestCompleted && !(activity.SchedulingKind == EntityEnums.ActivitySchedulingKind.LatestPossible);
                if (activity.ChildActivities.Any() && activity.SchedulingKind == EntityEnums.ActivitySchedulingKind.ASAP)
                {
                    shouldSetRestrictionToCurrent = false;
                }
                // Walks up through created ancestors, stopping at the first existing one. A
                // created ancestor that is not ASAP/ALAP, or that has an incoming flow from a
                // created activity, prevents clamping.
                var parent = activity.Parent;
                while (parent != null)
                {
                    if (!createdActivities.Contains(parent))
                    {
                        break;
                    }
                    if (parent.SchedulingKind != EntityEnums.ActivitySchedulingKind.ASAP && parent.SchedulingKind != EntityEnums.ActivitySchedulingKind.ALAP)
                    {
                        shouldSetRestrictionToCurrent = false;
                        break;
                    }
                    if (parent.InputControlFlows.Any(cf => createdActivities.Contains(cf.SourceActivity)))
                    {
                        shouldSetRestrictionToCurrent = false;
                        break;
                    }
                    parent = parent.Parent;
                }
                // Leaves with a newly created incoming flow, and any activity fed by a created
                // activity, are left to the scheduler instead.
                if (!activity.ChildActivities.Any() &&
                    activity.InputControlFlows.Any(cf => createdControlFlows.Contains(cf)))
                {
                    shouldSetRestrictionToCurrent = false;
                }
                if (activity.InputControlFlows.Any(cf => createdActivities.Contains(cf.SourceActivity)))
                {
                    shouldSetRestrictionToCurrent = false;
                }
                if (shouldSetRestrictionToCurrent && setCurrentDateForActivitiesStartedInPast)
                {
                    activity.Restriction = EntityEnums.ActivityRestrictionKind.DateStartMinimal;
                    // With no restriction date, today at 08:00 is used; otherwise the later of the
                    // old date and today at the old time of day. Example: two days ago 09:30
                    // becomes today 09:30, and next week stays unchanged.
                    activity.RestrictionDate = activity.RestrictionDate == null
                        ? DateTime.Now.Date.AddHours(8)
                        : new DateTime(Math.Max(((DateTime)activity.RestrictionDate).Ticks, DateTime.Now.Date.Add(((DateTime)activity.RestrictionDate).TimeOfDay).Ticks));
                }
                
            }
        }

        private static void AddActivityToSchedule(Project activeProject, Dictionary<long, List<Activity>> activitiesToSchedule, Activity activity)
        {
            // The group key is the first root activity whose HierarchicalOwnerId is a prefix of
            // the activity's. Activities under no root share key 0.
            var rootActivity =
                activeProject.RootActivities.FirstOrDefault(root =>
                    activity.HierarchicalOwnerId.StartsWith(root.HierarchicalOwnerId));
            var rootActivityId = rootActivity == null ? 0 : rootActivity.Id;
            if (!activitiesToSchedule.ContainsKey(rootActivityId))
            {
                activitiesToSchedule.Add(rootActivityId, new List<Activity>());
            }
            activitiesToSchedule[rootActivityId].Add(activity);
        }
        #endregion
        
        #region properties
        /// <inheritdoc/>
        public override long ExecutionOrder
        {
            // Fixed order value reported by this service.
            get { return 10; }
        }
        #endregion
    }
}
