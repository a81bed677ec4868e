using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Helper;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Schedulers;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.StateMachines.Actions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
#if !SILVERLIGHT && !WINDOWS_PHONE
using log4net;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Calculators;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.RiaFramework.RiaAccessScopes;
#endif

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices
{
    /// <summary>
    /// Activity service
    /// </summary>
    public class ActivityDialogService : IModelService
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(ActivityDialogService));

        #region Public methods

        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity,
            IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData resultViewData = null;
            if (operationId == "SaveActivityDialog")
                resultViewData =
                    SaveActivityDialog(session, contextEntity, (ActivityDialogData)inputViewDatas.FirstOrDefault(),
                        filter);
            else if (operationId == "QueryResourceTimeIntervalsWithRatio")
                resultViewData =
                    QueryResourceTimeIntervalsWithRatio(session, contextEntity,
                        (ActivityResourceTimeIntervalRequestViewData)inputViewDatas.FirstOrDefault(),
                        filter);
            else if (operationId == "QuerySelectActivityDialog")
                resultViewData = QuerySelectActivityDialog(session, contextEntity, inputViewDatas, filter);
            else if (operationId == "QueryDefaultAcceptedStates")
                resultViewData =
                    QueryDefaultAcceptedStates(session, contextEntity,
                        (DefaultAcceptedStatesRequestViewData)inputViewDatas.FirstOrDefault(),
                        filter);
            else if (operationId == "QueryAvailableAcceptedStates")
                resultViewData =
                    QueryAvailableAcceptedStates(session, contextEntity,
                        (ActivityDialogActivityPortViewData)inputViewDatas.FirstOrDefault(),
                        filter);
            else if (operationId == "ReplaceActivityResource")
                resultViewData =
                    ReplaceActivityResource(session, contextEntity,
                        (ReplaceActivityResourceDialogData)inputViewDatas.FirstOrDefault(), filter);
            else if (operationId == "QueryWorkloadFromRequirements")
                resultViewData = QueryWorkloadFromRequirements(session, contextEntity, inputViewDatas, filter);
            else if (operationId == "ProcessRealizeReqWorkloadCalculation")
                resultViewData = ProcessRealizeReqWorkloadCalculation(session, contextEntity, inputViewDatas, filter);
            else if (operationId == "QueryReplaceActivityResourceDialog")
                resultViewData = QueryReplaceActivityResourceDialog(session, contextEntity, inputViewDatas, filter);
            else if (operationId == "UpdateAssignedActivityResources")
                resultViewData = UpdateAssignedActivityResources(session, contextEntity, inputViewDatas, filter);
            else
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));

            return resultViewData;
        }

        public ViewData QueryResourceTimeIntervalsWithRatio(RiaSession session, object contextEntity,
            ActivityResourceTimeIntervalRequestViewData inputViewData, IEnumerable<Filter> filter)
        {
            var activity = EntityService.QueryEntity<Activity>(session, inputViewData.EntityId);

            Project project = activity != null
                ? activity.Project
                : EntityService.QueryEntity<Project>(session, inputViewData.EntityId);

            if (project == null)
            {
                var element = EntityService.QueryEntity<IElement>(session, inputViewData.OwnerEntityId);
                if (element != null)
                    project = element.GetProject(session);
            }

            var projectCalendar = (ProjectCalendarViewData)null;
            if (project != null)
                projectCalendar = QueryProjectCalendar(session, EntityService.GetEntityId(session, project));

            var projectWorkingTime =
                ActivityResourceWorkingTimeCalculator.GetWorkingTimeIntervalsPerDay(inputViewData.FromDate,
                    inputViewData.ToDate, projectCalendar, null, null);

            var resultData = new ActivityResourcesTimeIntervalsViewData
            {
                FromDate = inputViewData.FromDate,
                ToDate = inputViewData.ToDate,
                ProjectTimeIntervalsWithRatio = new ViewDataCollection<TimeIntervalWithRatioViewData>(projectWorkingTime.ToList()),
                ProjectUserTimeIntervalsWithRatio = new ViewDataCollection<ProjectUserTimeIntervalsViewData>(),
                DefaultStartTimeOfDay = project != null
                    ? project.DefaultWorkingDayStartTime.TimeOfDay
                    : TimeSpan.FromHours(8),
                DefaultEndTimeOfDay =
                    project != null ? project.DefaultWorkingDayEndTime.TimeOfDay : TimeSpan.FromHours(16),
                DefaultActivityCalculationMode = project == null ? ActivityCalculationMode.FixedWorkload : project.DefaultActivityCalculationMode
            };

            foreach (var projectUserId in inputViewData.ProjectUserIds)
            {
                var projectUser = EntityService.QueryEntity<ProjectUser>(session, projectUserId);
                if (projectUser != null)
                {
                    var projectUserCalendar =
                        QueryProjectUserCalendar(session, EntityService.GetEntityId(session, projectUser));
                    var userCalendar = QueryUserCalendar(session, EntityService.GetEntityId(session, projectUser.User));

                    IList<TimeIntervalWithRatioViewData> projectUserWorkingTime =
                        ActivityResourceWorkingTimeCalculator.GetWorkingTimeIntervalsPerDay(inputViewData.FromDate,
                            inputViewData.ToDate, projectCalendar, userCalendar, projectUserCalendar).ToList();

                    var dataOfeachInterval =
                        projectUserWorkingTime.ToDictionary(
                            (TimeIntervalWithRatioViewData timeIntervalWithRatioViewData) =>
                                timeIntervalWithRatioViewData.Date);

                    var projectUserWorkingTimes = new Dictionary<DateTime, double>();
                    for (var calculateDate = inputViewData.FromDate;
                        calculateDate <= inputViewData.ToDate;
                        calculateDate = calculateDate.AddDays(1))
                    {
                        double workingTimeInTicks =
                            ActivityResourceWorkingTimeCalculator.GetProjectUserAvailableWorkingTimeInTicks(
                                userCalendar,
                                projectCalendar,
                                projectUserCalendar,
                                calculateDate,
                                true);

                        projectUserWorkingTimes.Add(calculateDate.Date, workingTimeInTicks);
                    }

                    AddAvailableWorkingTimesToTimeInterval(dataOfeachInterval, projectUserWorkingTimes);

                    //find all activities including pattern activities
                    foreach (var activityResource in projectUser.ActivityResources)
                    {
                        if (activityResource.Activity.Equals(contextEntity as Activity))
                            continue;

                        if (inputViewData.OwnerEntityId != null && inputViewData.OwnerEntityId.KeyEquals(activityResource.Activity.Id)) continue;

                        if (!IsLeafActivity(activityResource.Activity))
                            continue;

                        var activityResourceWorkingTimeRecordings =
                            new ViewDataCollection<ActivityResourceWorkingTimeRecordingViewData>();

                        foreach (var activityResourceWorkingTime in activityResource.ActivityResourceWorkingTimes)
                        {
                            var activityResourceWorkingTimeRecording = new
                                ActivityResourceWorkingTimeRecordingViewData
                                {
                                    OffsetFromStart = activityResourceWorkingTime.OffsetFromStart,
                                    OffsetFromFinish = activityResourceWorkingTime.OffsetFromFinish,
                                    PlannedWorkingTime = activityResourceWorkingTime.PlannedWorkingTime,
                                    PlannedWorkingTimeUnit = activityResourceWorkingTime.PlannedWorkingTimeUnit
                                };
                            activityResourceWorkingTimeRecordings.Add(activityResourceWorkingTimeRecording);
                        }

                        var activityResourceWorkingTimesPerDay =
                            ActivityResourceWorkingTimeCalculator.GetPlannedWorkingTimesPerDay(
                                activityResource.Activity.StartDate,
                                activityResource.Activity.EndDate, activityResourceWorkingTimeRecordings,
                                activityResource.PlannedWorkingTime, activityResource.PlannedWorkingTimeOnFirstDay,
                                activityResource.PlannedWorkingTimeOnLastDay, userCalendar, projectCalendar,
                                projectUserCalendar);

                        int i = 0;
                        var activityResourceTimes = new Dictionary<DateTime, double>();

                        for (var calculateDate = activityResource.Activity.StartDate;
                            calculateDate <= activityResource.Activity.EndDate;
                            calculateDate = calculateDate.AddDays(1))
                        {
                            if (i >= activityResourceWorkingTimesPerDay.Length)
                                break;

                            double workingTimeInTicks = activityResourceWorkingTimesPerDay[i];

                            if (workingTimeInTicks <= 0) workingTimeInTicks = 0;

                            activityResourceTimes.Add(calculateDate.Date, workingTimeInTicks);
                            i++;
                        }

                        AddPlannedWorkingTimesToTimeInterval(dataOfeachInterval, activityResourceTimes);
                    }

                    var data = new ProjectUserTimeIntervalsViewData
                    {
                        TimeIntervalsWithRatio =
                            new ViewDataCollection<TimeIntervalWithRatioViewData>(projectUserWorkingTime.ToList()),
                        ProjectUserId = EntityService.GetEntityId(session, projectUser)
                    };

                    resultData.ProjectUserTimeIntervalsWithRatio.Items.Add(data);
                }
            }

            return resultData;
        }

        private bool IsLeafActivity(Activity activity)
        {
            return activity.ChildActivities.Count == 0;
        }

        private void AddAvailableWorkingTimesToTimeInterval(
            Dictionary<DateTime, TimeIntervalWithRatioViewData> intervalData,
            Dictionary<DateTime, double> availableWorkingTimes)
        {
            foreach (var date in intervalData.Keys)
            {
                if (availableWorkingTimes.TryGetValue(date.Date, out double time)
                    && time > 0)
                {
                    intervalData[date].AvailableWorkTimeInTicks = time;
                }
                else
                {
                    intervalData[date].AvailableWorkTimeInTicks = 0;
                }
            }
        }

        private void AddPlannedWorkingTimesToTimeInterval(
            Dictionary<DateTime, TimeIntervalWithRatioViewData> intervalData,
            Dictionary<DateTime, double> plannedWorkingTimes)
        {
            foreach (var date in intervalData.Keys)
            {
                if (plannedWorkingTimes.TryGetValue(date.Date, out double time))
                    intervalData[date].AvailableWorkTimeInTicks -= time;
            }
        }

        private static ProjectUserCalendarViewData QueryProjectUserCalendar(RiaSession session,
            EntityId projectUserEntityId)
        {
            return QueryTreeViewData<ProjectUserCalendarViewData>(session, projectUserEntityId);
        }

        private static UserCalendarViewData QueryUserCalendar(RiaSession session, EntityId userEntityId)
        {
            return QueryTreeViewData<UserCalendarViewData>(session, userEntityId);
        }

        private static ProjectCalendarViewData QueryProjectCalendar(RiaSession session,
            EntityId projectEntityId)
        {
            return QueryTreeViewData<ProjectCalendarViewData>(session, projectEntityId);
        }

        private static T QueryTreeViewData<T>(RiaSession session, EntityId entityId) where T : ViewData
        {
            var viewDataId = new ViewDataId(typeof(T), entityId);

            return (T)TreeQueryServiceFactory.QueryViewData(session, viewDataId,
                EntityService.GetEntityId(session, session.GetViewType<T>()), int.MaxValue, null, null, 0L);
        }

        /// <summary>
        /// The server-side part of the SaveDialog operation.
        /// For explanation of the dialog handling, see ADR 2012-2-27 - Write entity dialogs.
        /// </summary>
        public ViewData SaveActivityDialog(RiaSession session, object contextEntity,
            ActivityDialogData inputViewData, IEnumerable<Filter> filter)
        {
            var timer = new Stopwatch();
            timer.Start();
            var activity = (Activity)null;
            DateTime? previousStart = null, previousEnd = null;
            var patternStartDateModified = DateTime.Now;
            var patternEndDateModified = DateTime.Now;
            bool isPattern = false;
            // New or existing context for the element to be created/ updated
            if (contextEntity == null)
            {
                var parentEntity = EntityService.QueryEntity(session, inputViewData.OwnerEntityId);
                if (parentEntity is IDomainEntityWrapper)
                    parentEntity = ((IDomainEntityWrapper)parentEntity).GetInstance();

                var parent = (IElement)null;
                if (parentEntity is Activity || parentEntity is Project || parentEntity is Pattern)
                    parent = parentEntity as IElement;
                else if (parentEntity is IDependsRelationship)
                {
                    var dependsRelationship = (IDependsRelationship)parentEntity;
                    if (dependsRelationship.ServerElement is Activity
                        || dependsRelationship.ServerElement is Project
                        || dependsRelationship.ServerElement is Pattern)
                        parent = dependsRelationship.ServerElement;
                    else if (dependsRelationship.ClientElement is Activity
                             || dependsRelationship.ClientElement is Project
                             || dependsRelationship.ClientElement is Pattern)
                        parent = dependsRelationship.ClientElement;
                    else if (dependsRelationship.Owner is Activity || dependsRelationship.Owner is Project
                                                                   || dependsRelationship.Owner is Pattern)
                        parent = dependsRelationship.Owner;
                }

                if (parent == null)
                    throw new InvalidOperationException("Parent is not valid for Activity.");

                var parentEntityId = EntityService.GetEntityId(session, parent);
                if (!parentEntityId.HasCreateAccessKind())
                    throw new InsufficientAccessRightsException(AccessKind.Create, parentEntityId.ElementAccessKind);

                isPattern = GetPatternStartDates(parentEntity, ref patternStartDateModified,
                    ref patternEndDateModified);

                activity = new Activity
                {
                    Owner = parent
                };
                Project project = null;
                // Select the new Activity owner:
                // adapt the Position as well if needed
                var ownerActivity = parent as Activity;
                var childActivities = new List<Activity>();
                if (ownerActivity != null)
                {
                    if (ownerActivity.IsMilestone())
                        throw new InvalidOperationException(
                            "_MESSAGE_|ActivityComponent_Exceptions_ActivityCannotBeCreatedBelowMilestone");
                    childActivities = ownerActivity.ChildActivities.ToList();
                    project = ownerActivity.Project;
                }
                else
                {
                    childActivities = parent.OwnedElements.OfType<Activity>().ToList();
                    project = parent.GetProject(session);
                }
                project = project != null ? EntityService.UnproxyEntity<Project>(session, project) : null;
                if (project == null)
                    throw new InvalidOperationException("Activity must be created in Project context.");
                if (inputViewData.Position != 0)
                {
                    activity.Position = inputViewData.Position;
                    foreach (var child in childActivities)
                    {
                        if (child.Position >= inputViewData.Position && child != activity)
                            child.Position += 1;
                    }
                }
                else
                    activity.Position = childActivities.Any() ? childActivities.Max(a => a.Position) + 1 : 1;

                activity.Project = project;
            }
            else
            {
                activity = contextEntity as Activity;
                if (activity == null)
                    throw new ArgumentException("ContextEntity is not of type Activity.");
                if (activity.Version != inputViewData.EntityId.Version)
                    throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
                var entityId = EntityService.GetEntityId(session, activity);
                if (!entityId.HasWriteAccessKind())
                    throw new InsufficientAccessRightsException(AccessKind.Write, entityId.ElementAccessKind);
                isPattern = GetPatternStartDates(activity.Owner, ref patternStartDateModified,
                    ref patternEndDateModified);

                previousStart = activity.StartDate;
                previousEnd = activity.EndDate;
            }
            //Calculation mode for non-schedulable activity and derived values is removed
            if (inputViewData.SchedulingKind != ActivitySchedulingKind.ControlFlowOnlyScheduling &&
                inputViewData.SchedulingKind != ActivitySchedulingKind.AutomaticScheduling)
            {
                inputViewData.Restriction = ActivityRestrictionKind.AsSoonAsPossible;
                inputViewData.CalculationMode = ActivityCalculationMode.FixedDuration;
            }

            // Update all attributes that might be changed in the UI
            activity.Name = inputViewData.Name;
            activity.Note = inputViewData.Note;
            var oldRestrictionKind = activity.Restriction;
            var newRestrictionKind = inputViewData.Restriction;
            
            var oldCalculationMode = activity.CalculationMode;
            var newCalculationMode = inputViewData.ActivityCalculationKind;
            if (newRestrictionKind == ActivityRestrictionKind.StartNotEarlierThan ||
                newRestrictionKind == ActivityRestrictionKind.StartNotLaterThan ||
                newRestrictionKind == ActivityRestrictionKind.AsSoonAsPossible ||
                newRestrictionKind == ActivityRestrictionKind.AsLateAsPossible ||
                newRestrictionKind == ActivityRestrictionKind.FinishNotEarlierThan ||
                newRestrictionKind == ActivityRestrictionKind.FinishNotLaterThan
            )
            {
                if (!inputViewData.RestrictionDate.HasValue)
                    throw new ArgumentException(
                        "RestrictionDate must not be null if Activity is not calculated as soon as possible or as late as possible.");
            }

            activity.EarnedValueCalculationKind = inputViewData.EarnedValueCalculationKind;
            activity.EarnedValueProgressCalculationKind = inputViewData.EarnedValueProgressCalculationKind;

            if (inputViewData.AdjustEarnedValueCalculationKindOfChildren)
            {
                AdjustEarnedValueCalculationKindOfChildren(session, activity.ChildActivities,
                    inputViewData.EarnedValueCalculationKind);
            }

            activity.CalculationMode = inputViewData.CalculationMode;
            activity.StartDate = inputViewData.StartDate;
            activity.EndDate = inputViewData.EndDate;
            activity.PercentageDone = inputViewData.PercentageDone;
            activity.Restriction = inputViewData.Restriction;
            activity.WorkloadUnit = inputViewData.WorkloadUnit;
            activity.IsStarted = inputViewData.IsStarted;
            activity.IsFinished = inputViewData.IsFinished;
            activity.ActualWorkTime = inputViewData.ActualWorkTime;
            activity.RemainingWorkTime = inputViewData.RemainingWorkTime;
            activity.DurationUnit = inputViewData.DurationUnit;
            activity.Duration = inputViewData.Duration;
            activity.RestrictionDate = inputViewData.RestrictionDate;
            activity.Workload = inputViewData.Workload;
            if (activity.SchedulingKind != inputViewData.SchedulingKind)
                activity.SchedulingKind = inputViewData.SchedulingKind;
            activity.FixedPlannedWorkload = inputViewData.FixedPlannedWorkload;
            activity.IsPublic = inputViewData.IsPublic;
            activity.CustomColor = inputViewData.CustomColor;

            if (inputViewData.SetCustomColorForChildren)
            {
                SetCustomColorRecursive(activity, activity.CustomColor);
            }

            SettingsServices.UpdateDialogSettings(session, inputViewData.DialogSettings, inputViewData.GetType());

            // Init Identifiers in case of a new activity
            if (contextEntity == null)
            {
                activity.StereoType = EntityService.QueryEntity<IStereoType>(session, inputViewData.Element.StereoTypeId);
                activity.Identifier = GenerateActivityIdentifier(session, activity);
            }

            ViewDataServiceFactory.UpdateViewData(session, activity, inputViewData.Element);

            if (contextEntity != null && activity.IsMilestone() && activity.ChildActivities.Count > 0)
            {
                throw new InvalidOperationException("_MESSAGE_|ActivityComponent_Exceptions_MilestoneCannotHaveSubActivities");
            }

            // Save the Activity to get assigned ID
            session.SaveOrUpdate(activity);

            // Delegate updating of owned entity lists to the subservices.
            // Deleted entities from the list are marked for deletion.
            ViewDataServiceFactory.SaveOwnedEntityList<ActivityPort, ActivityDialogActivityPortViewData>(session,
                activity, activity.ActivityPorts, inputViewData.ActivityPorts);

            ViewDataServiceFactory.SaveOwnedEntityList<ActivityRealizeReqRship, ActivityRealizeReqRshipViewData>(
                session,
                activity, activity.GetChildActivityRealizeReqRships(session),
                inputViewData.ChildActivityRealizeReqRships);

            ViewDataServiceFactory.SaveOwnedEntityList<ActivityRealizePackageRship, ActivityBacklogViewData>(session,
                activity, activity.ActivityRealizePackageRships, inputViewData.ActivityBacklogs);

            ViewDataServiceFactory.UpdateViewData(session, activity, inputViewData.ElementVariationConfigurationView);

            ViewDataServiceFactory.SaveOwnedEntityList<ActivityCost, ActivityCostViewData>(session, activity,
                activity.ActivityCosts, inputViewData.ActivityCosts);

            ViewDataServiceFactory.SaveOwnedEntityList<ActivityBudget, ActivityBudgetViewData>(session,
                activity, activity.Budgets, inputViewData.Budgets);

            UpdateActivityResources(session, activity, inputViewData.ActivityDialogActivityResourcesView.ActivityResources.Items);
            ActivitySchedulerService.UpdateBudgetAndAdditionalCostsOfActivity(session, activity, true);

            session.SaveOrUpdate(activity);

            CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, activity, false, true);
            session.Flush();
            // Now deal with ControlFlows. They need information about the target Activity.
            var modifiedActivities = UpdateActivityInputControlFlows(session, activity, inputViewData.InputControlFlows.Items).ToList();
            modifiedActivities = modifiedActivities.Union(UpdateActivityOutputControlFlows(session, activity, inputViewData.OutputControlFlows.Items)).ToList();

            session.Flush();

            var schedulingCoreObjectsHandler = new SchedulingCoreObjectsHandler(session, activity.Project, activity, false);
            if (isPattern)
            {
                schedulingCoreObjectsHandler.StartDate = patternStartDateModified;
                schedulingCoreObjectsHandler.EndDate = patternEndDateModified;
            }

            BaseActivityDateScheduler activityDateScheduler;
            switch (newCalculationMode)
            {
                case ActivityViewDatas.Constants.ActivityCalculationKind.StartEnd:
                case ActivityViewDatas.Constants.ActivityCalculationKind.StartDate:
                case ActivityViewDatas.Constants.ActivityCalculationKind.EndDate:
                case ActivityViewDatas.Constants.ActivityCalculationKind.Restriction:
                case ActivityViewDatas.Constants.ActivityCalculationKind.RestrictionDate:
                case ActivityViewDatas.Constants.ActivityCalculationKind.FinishRestrictionToStartRestriction:
                    if (oldRestrictionKind == ActivityRestrictionKind.AsSoonAsPossible)
                        activityDateScheduler =
                            new SingleStartActivityDateScheduler(schedulingCoreObjectsHandler,
                                activity,
                                oldCalculationMode == ActivityCalculationMode.FixedWorkload);
                    else
                        activityDateScheduler =
                            new SingleEndActivityDateScheduler(schedulingCoreObjectsHandler,
                                activity, oldCalculationMode == ActivityCalculationMode.FixedWorkload);
                    break;
                case ActivityViewDatas.Constants.ActivityCalculationKind.Duration:
                    if (activity.Restriction == ActivityRestrictionKind.AsSoonAsPossible)
                        activityDateScheduler = new SingleStartActivityDateScheduler(schedulingCoreObjectsHandler, activity, oldCalculationMode == ActivityCalculationMode.FixedWorkload);
                    else
                        activityDateScheduler = new SingleDurationActivityDateScheduler(schedulingCoreObjectsHandler, activity, oldCalculationMode == ActivityCalculationMode.FixedWorkload);
                    break;
                case ActivityViewDatas.Constants.ActivityCalculationKind.Workload:
                    activityDateScheduler = new SingleDurationActivityDateScheduler(schedulingCoreObjectsHandler,
                        activity, oldCalculationMode == ActivityCalculationMode.FixedWorkload);
                    break;
                case ActivityViewDatas.Constants.ActivityCalculationKind.None:
                default:
                    activityDateScheduler = null;
                    break;
            }
            
            timer.Stop();
            _logger.InfoFormat("SaveDialog - before Project-Scheduling: {0} s", timer.Elapsed.TotalSeconds);

            var projectScheduler = new ProjectScheduler(schedulingCoreObjectsHandler);

            if (newCalculationMode != ActivityViewDatas.Constants.ActivityCalculationKind.None || modifiedActivities.Any())
            {
                if (activityDateScheduler != null)
                    activityDateScheduler.Schedule();

                projectScheduler.ScheduleActivityDates(activity, previousStart, previousEnd);

                projectScheduler.AddUpWorkloadAndCostsToParentActivities(activity);

                ActivityProgressCalculator.RecalculateActivityProgressForParentHierarchy(activity.Parent);
            }

            modifiedActivities = modifiedActivities.Where(a => a.Id != activity.Id).ToList();

            if (modifiedActivities.Any())
                projectScheduler.ScheduleActivityDates(modifiedActivities);

            if (contextEntity == null && activity != null)
            {
                return ViewDataServiceFactory.QueryViewData<ElementWithCurrentStateIdViewData>(session, activity, 0);
            }

            return null;
        }

        private void SetCustomColorRecursive(Activity activity, long? customColor)
        {
            activity.CustomColor = customColor;

            foreach (var child in activity.ChildActivities)
            {
                SetCustomColorRecursive(child, customColor);
            }
        }

        private void AdjustEarnedValueCalculationKindOfChildren(RiaSession session,
            IEnumerable<Activity> childActivities, EarnedValueActivityCalculationKind calculationKind)
        {
            foreach (var child in childActivities)
            {
                child.EarnedValueCalculationKind = calculationKind;
                session.SaveOrUpdate(child);
                AdjustEarnedValueCalculationKindOfChildren(session, child.ChildActivities, calculationKind);
            }
        }

        /*
         this function checks if the current activity is a child activity of a pattern
        if this is the case calculatedPatternStartDate and calculatedPatternEndDate will be set to the min and max dates inside the pattern
        */
        private bool GetPatternStartDates(object parentEntity, ref DateTime calculatedPatternStartDate,
            ref DateTime calculatedPatternEndDate)
        {
            var pattern = parentEntity as Pattern;
            if (pattern == null)
            {
                return false;
            }

            // init 8 hours at start day
            calculatedPatternStartDate = DateTime.Now.Date.AddHours(8);
            calculatedPatternEndDate = calculatedPatternStartDate.AddHours(8);
            // create the new calculation start date for the pattern
            var firstActivity =
                pattern.PatternActivities.OrderBy(pa => pa.StartDate).FirstOrDefault();

            if (firstActivity != null)
                calculatedPatternStartDate = firstActivity.StartDate;

            // create the new calculation end date for the pattern
            var lastActivity =
                pattern.PatternActivities.OrderByDescending(pa => pa.EndDate).FirstOrDefault();
            if (lastActivity != null)
                calculatedPatternEndDate = lastActivity.EndDate;

            return true;
        }


        private IEnumerable<Activity> UpdateActivityInputControlFlows(RiaSession session, Activity activity,
            IEnumerable<ActivityDialogInputControlFlowViewData> inputControlFlowViewDatas)
        {
            var modifiedActivities = new HashSet<Activity>();
            var controlFlowService = new ControlFlowService(session);

            var existingInputCFs = activity.InputControlFlows.ToList();
            foreach (var inputControlFlowViewData in inputControlFlowViewDatas)
            {
                if (inputControlFlowViewData.EntityId == null)
                {
                    // New ControlFlow.
                    // Query the source Activity
                    var sourceActivity = EntityService.QueryEntity<Activity>(session, inputControlFlowViewData.SourceActivityId);
                    if (sourceActivity != null)
                    {
                        var newControlFlow = controlFlowService.AddControlFlow(sourceActivity, activity);

                        if (newControlFlow != null)
                        {
                            newControlFlow.RelationshipType = inputControlFlowViewData.RelationshipType;
                            newControlFlow.DelayDuration = inputControlFlowViewData.DelayDuration;
                            newControlFlow.DelayDurationUnit = inputControlFlowViewData.DelayDurationUnit;
                            modifiedActivities.Add(activity);
                            modifiedActivities.Add(sourceActivity);
                        }
                    }

                    continue;
                }

                var existingControlFlow =
                    EntityService.QueryEntity<ControlFlow>(session, inputControlFlowViewData.EntityId);

                if (existingControlFlow == null)
                    throw new MultiUserException(MultiUserExceptionKind.EntityDeleted);

                bool hasModified =
                    existingControlFlow.RelationshipType != inputControlFlowViewData.RelationshipType |
                    existingControlFlow.DelayDuration !=
                    inputControlFlowViewData.DelayDuration |
                    existingControlFlow.DelayDurationUnit !=
                    inputControlFlowViewData.DelayDurationUnit;

                existingControlFlow.RelationshipType = inputControlFlowViewData.RelationshipType;
                existingControlFlow.DelayDuration = inputControlFlowViewData.DelayDuration;
                existingControlFlow.DelayDurationUnit = inputControlFlowViewData.DelayDurationUnit;
                if (hasModified)
                {
                    modifiedActivities.Add(activity);
                    modifiedActivities.Add(existingControlFlow.SourceActivity);
                }
            }

            // ControlFlows that are present on the Activity but not among the data view data are removed.
            var removedCFs = existingInputCFs.Where(cf =>
                    !inputControlFlowViewDatas.Any(cfd => cfd.EntityId != null && cfd.EntityId.KeyEquals(cf.Id)))
                .ToList();
            foreach (var cf in removedCFs)
            {
                modifiedActivities.Add(activity);
                modifiedActivities.Add(cf.SourceActivity);
                cf.Remove();
            }

            return modifiedActivities;
        }

        private IEnumerable<Activity> UpdateActivityOutputControlFlows(RiaSession session, Activity activity,
            IEnumerable<ActivityDialogOutputControlFlowViewData> outputControlFlowViewDatas)
        {
            var modifiedActivities = new HashSet<Activity>();
            var controlFlowService = new ControlFlowService(session);

            var existingOutputCFs = activity.OutputControlFlows.ToList();
            foreach (var outputControlFlowViewData in outputControlFlowViewDatas)
            {
                if (outputControlFlowViewData.EntityId == null)
                {
                    // New ControlFlow.
                    // Query the target Activity
                    var targetActivity =
                        EntityService.QueryEntity<Activity>(session, outputControlFlowViewData.TargetActivityId);
                    if (targetActivity != null)
                    {
                        var newControlFlow = controlFlowService.AddControlFlow(activity, targetActivity);
                        if (newControlFlow != null)
                        {
                            newControlFlow.RelationshipType = outputControlFlowViewData.RelationshipType;
                            newControlFlow.DelayDuration = outputControlFlowViewData.DelayDuration;
                            newControlFlow.DelayDurationUnit = outputControlFlowViewData.DelayDurationUnit;
                            modifiedActivities.Add(activity);
                            modifiedActivities.Add(targetActivity);
                        }
                    }

                    continue;
                }

                var existingControlFlow =
                    EntityService.QueryEntity<ControlFlow>(session, outputControlFlowViewData.EntityId);

                if (existingControlFlow == null)
                    throw new MultiUserException(MultiUserExceptionKind.EntityDeleted);
                
                bool hasModified =
                    existingControlFlow.RelationshipType != outputControlFlowViewData.RelationshipType |
                    existingControlFlow.DelayDuration !=
                    outputControlFlowViewData.DelayDuration |
                    existingControlFlow.DelayDurationUnit !=
                    outputControlFlowViewData.DelayDurationUnit;

                existingControlFlow.RelationshipType = outputControlFlowViewData.RelationshipType;
                existingControlFlow.DelayDuration = outputControlFlowViewData.DelayDuration;
                existingControlFlow.DelayDurationUnit = outputControlFlowViewData.DelayDurationUnit;
                if (hasModified)
                {
                    modifiedActivities.Add(activity);
                    modifiedActivities.Add(existingControlFlow.TargetActivity);
                }
            }

            // ControlFlows that are present on the Activity but not among the data view data are removed.
            var removedCFs =
                existingOutputCFs.Where(cf =>
                        !outputControlFlowViewDatas.Any(cfd => cfd.EntityId != null && cfd.EntityId.KeyEquals(cf.Id)))
                    .ToList();
            foreach (var cf in removedCFs)
            {
                modifiedActivities.Add(activity);
                modifiedActivities.Add(cf.TargetActivity);
                cf.Remove();
            }

            return modifiedActivities;
        }

        private void UpdateActivityResources(RiaSession session, Activity activity,
            IEnumerable<ActivityDialogActivityResourceViewData> activityResourceDatas)
        {
            var service = new ActivityService(session);
            var existingResources = activity.ActivityResources.ToList();
            foreach (var activityResourceData in activityResourceDatas)
            {
                if (activityResourceData.EntityId == null)
                {
                    // New ActivityResource
                    if (activityResourceData.PlannedWorkingTime >= 0)
                    {
                        if (activityResourceData.ProjectUserId != null)
                        {
                            service.CreateActivityResource(activity, activityResourceData.PlannedWorkingTime,
                                activityResourceData.PlannedWorkingTimeUnit,
                                EntityService.QueryEntity<ProjectUser>(session,
                                    activityResourceData.ProjectUserId));
                        }
                        else if (activityResourceData.ProjectGroupId != null)
                        {
                            service.CreateActivityResource(activity, activityResourceData.PlannedWorkingTime,
                                activityResourceData.PlannedWorkingTimeUnit,
                                EntityService.QueryEntity<ProjectGroup>(session,
                                    activityResourceData.ProjectGroupId));
                        }
                        else if (activityResourceData.ResourceRequestId != null)
                        {
                            service.CreateActivityResource(activity, activityResourceData.PlannedWorkingTime,
                                activityResourceData.PlannedWorkingTimeUnit,
                                EntityService.QueryEntity<ResourceRequest>(session,
                                    activityResourceData.ResourceRequestId));
                        }
                        else if (activityResourceData.ProjectId != null)
                        {
                            service.CreateActivityResource(activity, activityResourceData.PlannedWorkingTime,
                                activityResourceData.PlannedWorkingTimeUnit,
                                EntityService.QueryEntity<Project>(session,
                                    activityResourceData.ProjectId));
                        }
                        else
                        {
                            service.CreateActivityResource(activity, activityResourceData.PlannedWorkingTime,
                                activityResourceData.PlannedWorkingTimeUnit);
                        }
                    }
                }
                else
                {
                    if (activityResourceData.PlannedWorkingTime < 0)
                    {
                        // delete activity resource
                        var actResource =
                            EntityService.QueryEntity<ActivityResource>(session, activityResourceData.EntityId);
                        actResource?.Remove();
                    }
                    else
                    {
                        // update activity resource
                        var actResource =
                            EntityService.QueryEntity<ActivityResource>(session, activityResourceData.EntityId);
                        if (actResource == null)
                            throw new MultiUserException(MultiUserExceptionKind.EntityDeleted);
                        actResource.PlannedWorkingTimeUnit = activityResourceData.PlannedWorkingTimeUnit;
                        actResource.PlannedWorkingTime = activityResourceData.PlannedWorkingTime;

                        actResource.ProjectUser =
                            EntityService.QueryEntity<ProjectUser>(session, activityResourceData.ProjectUserId);
                        actResource.ProjectGroup =
                            EntityService.QueryEntity<ProjectGroup>(session, activityResourceData.ProjectGroupId);
                        actResource.ResourceRequest =
                            EntityService.QueryEntity<ResourceRequest>(session,
                                activityResourceData.ResourceRequestId);
                        actResource.Project =
                            EntityService.QueryEntity<Project>(session, activityResourceData.ProjectId);
                    }
                }
            }

            foreach (var ar in existingResources.Where(ar =>
                !activityResourceDatas.Any(ard => ard.EntityId != null && ard.EntityId.KeyEquals(ar.Id))).ToList())
            {
                ar.Remove();
            }

            if (activity.ActivityResources.Count == 0)
                service.CreateActivityResource(activity, activity.Project.DefaultWorkingTimePerDay,
                    TimeUnit.Day);
        }


        public ViewData QuerySelectActivityDialog(RiaSession session,
            object contextEntity, IEnumerable<ViewData> inputViewDatas,
            IEnumerable<Filter> filter)
        {
            var currentActivity = contextEntity as Activity;
            IElement contextOwner;

            if (currentActivity == null)
                contextOwner = EntityService.QueryEntity<IElement>(session, inputViewDatas.First().OwnerEntityId);
            else
                contextOwner = currentActivity;

            // no pattern activities allowed in projects
            if (contextOwner is Project)
                return null;

            IEnumerable<Activity> filteredActivities;
            if (contextOwner is Pattern)
            {
                var pattern = (Pattern)contextOwner;
                filteredActivities = FilterService.GetItems(session,
                    pattern.PatternActivities, "PatternActivities", filter);
            }
            else if (contextOwner is Activity)
            {
                currentActivity = (Activity)contextOwner;
                // force query of the first activity

                while (currentActivity.Parent != null)
                    currentActivity = currentActivity.Parent;

                if (currentActivity.ParentAsPattern != null)
                {
                    filteredActivities = FilterService.GetItems(session,
                        currentActivity.ParentAsPattern.PatternActivities, "PatternActivities", filter);
                    contextOwner = currentActivity.ParentAsPattern;
                }
                else
                {
                    filteredActivities = FilterService.GetItems(session,
                        currentActivity.ChildActivities, "ChildActivities", filter);
                    contextOwner = currentActivity;
                }
            }
            else
                return null;

            var data = new SelectActivityDialogData
            {
                EntityId = EntityService.GetEntityId(session, contextOwner),
                Filter = filter.Select(f => f.ToXml()).ToList(),
                Activities =
                    ViewDataServiceFactory.QueryViewDataCollection<PatternActivityViewData>(session, filteredActivities,
                        1, filter)
            };

            return data;
        }

        public ViewData QueryDefaultAcceptedStates(RiaSession session, object contextEntity,
            DefaultAcceptedStatesRequestViewData inputViewData, IEnumerable<Filter> filter)
        {
            var responseViewData =
                new DefaultAcceptedStatesResponseViewData
                {
                    IsInput = inputViewData.IsInput,
                    DefaultAcceptedStates = new ViewDataCollection<DefaultAcceptedStatesViewData>()
                };
            var callerContext = contextEntity.CastToIElement().GetElementContext(session, session.GetContext());
            foreach (var stereotypeId in inputViewData.StereotypeIds)
            {
                var stateMachine = EntityService
                    .QueryEntity<IStereoType>(session, stereotypeId).GetContextStateMachine(session,
                        callerContext);
                if (stateMachine == null)
                    continue;

                var defaultAcceptedStatesViewData = new DefaultAcceptedStatesViewData
                {
                    StereotypeId = stereotypeId,
                    AcceptedStates = new ViewDataCollection<AcceptedActivityPortStateViewData>()
                };
                foreach (var state in stateMachine.States.OfType<IState>())
                {
                    if (state.GetPropertyValueAsBool(inputViewData.IsInput ? "IsAcceptedInput" : "IsAcceptedOutput",
                        callerContext))
                    {
                        var acceptedStateViewData = new AcceptedActivityPortStateViewData
                        {
                            StateElementName = state.Name,
                            StateElementId = EntityService.GetEntityId(session, state),
                            Icon = state.Icon
                        };
                        defaultAcceptedStatesViewData.AcceptedStates.Add(acceptedStateViewData);
                    }
                }

                responseViewData.DefaultAcceptedStates.Add(defaultAcceptedStatesViewData);
            }

            return responseViewData;
        }

        public ViewData QueryAvailableAcceptedStates(RiaSession session, object contextEntity,
            ActivityDialogActivityPortViewData inputViewData, IEnumerable<Filter> filter)
        {
            if (inputViewData == null || inputViewData.ElementId == null)
                return null;
            var element = EntityService.QueryEntity<IElement>(session, inputViewData.ElementId);
            var stateMachine = element.StereoType.GetContextStateMachine(session, element.GetElementContext(session, session.GetContext()));
            if (stateMachine == null)
                throw new Exception(string.Format("_MESSAGE_|ActivityComponent_Exceptions_NoStateMachineFoundForStereotype|{0}", element.StereoType.Name));

            return ViewDataServiceFactory.QueryViewData<AvailableAcceptedStatesViewData>(session, stateMachine, 0);
        }

        public ViewData ReplaceActivityResource(RiaSession session, object contextEntity,
            ReplaceActivityResourceDialogData inputViewData, IEnumerable<Filter> filter)
        {
            if (contextEntity == null || inputViewData == null)
                return null;

            var activityResource = contextEntity as ActivityResource;

            if (activityResource == null)
                return null;

            var activity = activityResource.Activity;

            UpdateAndRescheduleActivityResources(session, inputViewData.AssignedActivityResources.Items, activity);

            return null;
        }

        private void UpdateAndRescheduleActivityResources(RiaSession session, IEnumerable<ActivityDialogActivityResourceViewData> assignedActivityResources, Activity activity)
        {
            UpdateActivityResources(session, activity, assignedActivityResources);
            session.Flush();
            ProjectPlanService.RescheduleActivity(session, activity);
        }

        public static string GenerateActivityIdentifier(RiaSession session, Activity activity)
        {
            return IdentifierGeneration.GenerateIdentifier(session, activity.StereoType, activity, true);
        }

        #endregion Public methods

        #region Public class

        public ViewData QueryWorkloadFromRequirements(RiaSession session, object contextEntity,
            IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var responseViewData = new QueryWorkloadForRequirementsViewData();

            IEnumerable<ActivityRealizeReqRshipViewData> realizeViewDatas =
                inputViewDatas.Select(viewData => (ActivityRealizeReqRshipViewData)viewData);

            var requirements = realizeViewDatas.Select(viewData => EntityService.QueryEntity<Requirement>(session, viewData.Requirement.EntityId));

            var visitedReqs = new List<long>();

            foreach (var rship in CopyWorkloadFromRequirementsAction.FilterRealizeRshipViewDatas(session,
                realizeViewDatas))
            {
                var requirement = requirements.First(req => req.Id == Convert.ToInt64(rship.Requirement.Id));
                var plannedWorkload = requirement.IsFixed || requirement.ChildContainsReqRships.Count == 0 ? requirement.PlannedWorkload : requirement.ChildContainsReqRships.Sum(req => CopyWorkloadFromRequirementsAction.CalculateAccumulatedPlannedWorkload(session, null, req.TargetRequirement, visitedReqs));
                responseViewData.Workload += Convert.ToInt64((plannedWorkload * rship.RelativeWorkload));
            }

            return responseViewData;
        }

        public ViewData ProcessRealizeReqWorkloadCalculation(RiaSession session, object contextEntity,
            IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var responseViewData = new ProcessRealizeReqWorkloadCalculationViewData
            {
                ActivityRealizeReqRships =
                    new ViewDataCollection<ActivityRealizeReqRshipViewData>()
            };

            var realizeRshipViewDatas =
                inputViewDatas.Select(input => (ActivityRealizeReqRshipViewData)input);

            var filteredViewDatas =
                CopyWorkloadFromRequirementsAction.FilterRealizeRshipViewDatas(session, realizeRshipViewDatas);

            foreach (ActivityRealizeReqRshipViewData viewData in inputViewDatas)
            {
                responseViewData.ActivityRealizeReqRships.Add(viewData);

                viewData.IsUsedForCalculation = filteredViewDatas.Any(filteredViewData =>
                    filteredViewData.Requirement.EntityId.EqualsIgnoreVersion(viewData.Requirement.EntityId));
            }

            return responseViewData;
        }

        public static bool IsChildRealizeReqRships(RiaSession session,
            ActivityRealizeReqRship context,
            Activity owner)
        {
            return CopyWorkloadFromRequirementsAction.FilterRealizeRships(owner,
                    owner.GetActivityRealizeReqRships(session))
                .All(rship => rship.Id != context.Id);
        }

        public ViewData QueryReplaceActivityResourceDialog(RiaSession session,
            object contextEntity,
            IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var resultViewDatas = inputViewDatas.OfType<ResultViewData>();
            var result = resultViewDatas?.FirstOrDefault();
            if (result == null)
                throw new ArgumentException("InputViewData must be of type ResultViewData");

            var resultViewData = result;
            var activityId = resultViewData.StringResult;
            var activity = EntityService.QueryEntity<Activity>(session, long.Parse(activityId));
            if (activity.ActivityKind != ActivityKind.Activity) throw new Exception("_MESSAGE_|Activity_Exception_CannotChangeActivityReferences");
            return GetAssignActivityResourcesDialog(session, activity, activity.GetProject(), filter);
        }


        public ViewData UpdateAssignedActivityResources(RiaSession session,
            object contextEntity,
            IEnumerable<ViewData> inputViewDatas,
            IEnumerable<Filter> filter)
        {
            var activity = contextEntity as Activity;
            
            if (activity == null)
                throw new ArgumentException("contextEntiy must be Activity");
            
            var selectedResource = inputViewDatas.OfType<ActivityDialogActivityResourceViewData>();
            UpdateAndRescheduleActivityResources(session, selectedResource, activity);

            return null;
        }

        private AssignActivityResourcesDialogData GetAssignActivityResourcesDialog(RiaSession session,
            Activity activity, Project project,
            IEnumerable<Filter> filter)
        {
            var dialogData = ViewDataServiceFactory.QueryViewData<AssignActivityResourcesDialogData>(session, activity, 0);
            var preSelectedResourceIds =
                activity.ActivityResources.Select(r => GetResourceId(r)).ToList();

            var availableResources =
                ActivityAssignedResourcesHelper.InitAvailableResourcesForActivity(session, project, activity.Owner,
                    activity);

            availableResources.RemoveAll(r => preSelectedResourceIds.Contains(r.CastToIElement()?.Id.ToString()));

            var availableActivityResourcesDataCollection =
                ViewDataServiceFactory.QueryViewDataCollectionAsList<AvailableActivityResourceViewData>(session,
                    availableResources, 0, filter);

            InitActivityResources(dialogData, availableActivityResourcesDataCollection);

            foreach (var data in ViewDataServiceFactory
                .QueryViewDataCollectionAsList<ActivityDialogActivityResourceViewData>(session,
                    activity.ActivityResources,
                    0, filter))
            {
                dialogData.SelectedActivityResources.Add(data);
            }

            dialogData.PreSelectedResourceIds = preSelectedResourceIds;
            dialogData.IsReadOnly = (activity.SchedulingKind == ActivitySchedulingKind.ControlFlowOnlyScheduling &&
                                     activity.ChildActivities.Any()) || !dialogData.EntityId.HasWriteAccessKind();
          
            return dialogData;
        }

        /// <summary>
        /// InitActivityResources
        /// </summary>
        /// <param name="dialogData">The dialog data.</param>
        /// <param name="availableActivityResourcesDataCollection">The available activity resources viewDatas.</param>
        private void InitActivityResources(AssignActivityResourcesDialogData dialogData,
            IEnumerable<AvailableActivityResourceViewData> availableActivityResourcesDataCollection)
        {
            foreach (var availableActivityResourceData in availableActivityResourcesDataCollection)
            {
                var selectedActivityResource = new ActivityDialogActivityResourceViewData
                {
                    PlannedWorkingTime = availableActivityResourceData.AvailableWorkingTimePerDay,
                    PlannedWorkingTimeUnit = TimeUnit.Day,
                    ProjectGroupId = availableActivityResourceData.ProjectGroupId,
                    ProjectUserId = availableActivityResourceData.ProjectUserId,
                    ResourceRequestId =
                        availableActivityResourceData.ResourceRequestId,
                    ProjectId = availableActivityResourceData.ProjectId,
                    Name = availableActivityResourceData.Name,
                    IsPatternResource =
                        availableActivityResourceData.IsPatternResource
                };
                dialogData.SelectedActivityResources.Add(selectedActivityResource);
            }
        }

        /// <summary>
        /// Returns the id of the resource
        /// </summary>
        /// <param name="sourceEntity">The activity resource.</param>
        private string GetResourceId(ActivityResource sourceEntity)
        {
            if (sourceEntity == null)
                return string.Empty;

            if (sourceEntity.ProjectUser != null)
                return sourceEntity.ProjectUser.Id.ToString();

            if (sourceEntity.ProjectGroup != null)
                return sourceEntity.ProjectGroup.Id.ToString();

            if (sourceEntity.ResourceRequest != null)
                return sourceEntity.ResourceRequest.Id.ToString();

            if (sourceEntity.Project != null)
                return sourceEntity.Project.Id.ToString();

            return string.Empty;
        }

        #endregion
    }
}
