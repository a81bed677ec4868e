/*
 * Carries out project-plan commands that arrive as an operation id, a session, a context entity
 * and view data. ExecuteCommand maps each id to a handler. Most handlers check the context entity,
 * copy edited values onto Activity or ControlFlow entities, and then run schedulers that recompute
 * dates and pass the changes on to successors and parents. They also record revisions that are
 * created when the transaction commits. The instance properties RiaSession,
 * SchedulingCoreObjectsHandler and the two MustCalculate flags carry state from one step to the
 * next inside a call, so the order of steps matters. Other handlers render or export Gantt views,
 * write user-defined properties, change stereotypes and create activities.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using log4net;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Calculators;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Extensions;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.RenderService;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Schedulers;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Constants;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Enums;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.AccessScope;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoPdf;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices
{
    public partial class ProjectPlanService : IModelService
    {
        /// <summary>
        /// A single static log4net logger shared by every instance. It is reached either directly
        /// or through the Logger property below.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(typeof(ProjectPlanService));

        /// <summary>
        /// Name of the global stereotype that marks milestones. ChangeActivityStereoType tests
        /// stereotypes against it by name, and CreateActivity looks it up with
        /// GetGlobalStereoTypeByName to test by hierarchy id prefix.
        /// </summary>
        private const string MilestoneStereoTypeName = "Milestone";

        private enum ChangedSchedulingProperty
        {
            Duration = 1,
            Workload = 0x2,
            StartDate = 0x3,
            EndDate = 0x4
        }

        private ILog Logger => _logger;

        /// <summary>
        /// Set at the start of each mutating handler. It must be assigned before
        /// InitializeSchedulingCoreObjects runs, because that method builds the scheduling handler
        /// from this property rather than from its own session parameter.
        /// </summary>
        private RiaSession RiaSession
        {
            get;
            set;
        }

        /// <summary>
        /// Replaced on every InitializeSchedulingCoreObjects call. ScheduleActivity,
        /// ScheduleActivityFromStartDate, ScheduleActivityFromEndDate and the ProjectScheduler
        /// instances built in the handlers all read it, so InitializeSchedulingCoreObjects must run
        /// before any of them in the same call.
        /// </summary>
        private SchedulingCoreObjectsHandler SchedulingCoreObjectsHandler
        {
            get;
            set;
        }

        /// <summary>
        /// True after a copy step has changed a value that affects the activity's own dates,
        /// duration or workload. CopyDatesFromViewDataToEntity and CopyValuesFromViewDataToEntity
        /// both reset it and then set it. Callers read it right after the copy to choose between
        /// full scheduling and the lighter paths.
        /// </summary>
        private bool MustCalculateActivity
        {
            get;
            set;
        }

        /// <summary>
        /// Only CopyValuesFromViewDataToEntity resets this flag and sets it, and it sets it only
        /// when PercentageDone differs. The handlers use it to run just the parent date scheduler
        /// when nothing that drives the activity's own scheduling has changed.
        /// </summary>
        private bool MustCalculateParentActivity
        {
            get;
            set;
        }

        /// <summary>
        /// Applies start date, end date and percentage-done edits from the Gantt chart. The
        /// activity is rescheduled only when it is unfinished and may be scheduled directly. The
        /// activity is then saved, and a revision is registered for commit, whether or not any
        /// scheduling ran. When no tracked value differs, or when a project does not have exactly
        /// one root activity, it returns before saving. It always returns null.
        /// </summary>
        public ViewData ChangeActivityDates(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            _logger.Info("------------------------------------------------------------------------------------");
            _logger.Info("------------------------------------------------------------------------------------");
            // Measures the time taken up to saving, up to revision creation and for the whole
            // call. The three log lines below report these times.
            System.Diagnostics.Stopwatch stopwatch = new System.Diagnostics.Stopwatch();
            stopwatch.Start();
            if (contextEntity == null)
            {
                throw new ArgumentNullException("contextEntity");
            }

            Project project = contextEntity as Project;
            if (project != null)
            {
                // A project context is accepted only when it has exactly one root activity and the
                // first view data is a ProjectRootViewData. Otherwise nothing is changed and null
                // is returned.
                if (project.RootActivities.Count != 1
                    || inputViewDatas.FirstOrDefault() as ProjectRootViewData == null)
                {
                    return null;
                }
                else
                {
                    // From here on the single root activity stands in for the project, so the rest
                    // of the method sees an Activity context.
                    contextEntity = project.RootActivities.Single();

                    // Single() throws when more than one view data was passed for a project. The
                    // root's edits are carried in AdditionalValues under the keys StartDate,
                    // EndDate and PercentageDone.
                    var projectRootViewData = inputViewDatas.Single() as ProjectRootViewData;
                    inputViewDatas = new List<ViewData>()
                    {
                        new ActivityViewData()
                        {
                            // The unboxing casts require the stored values to be exactly DateTime,
                            // DateTime and long. A value of any other type makes the cast throw
                            // InvalidCastException.
                            StartDate = (DateTime)projectRootViewData.AdditionalValues["StartDate"],
                            EndDate = (DateTime)projectRootViewData.AdditionalValues["EndDate"],
                            PercentageDone = (long)projectRootViewData.AdditionalValues["PercentageDone"]
                        }
                    };
                }
            }

            Activity activity = contextEntity as Activity;
            if (activity == null)
            {
                throw new ArgumentException("contextEntity must be of type Activity.");
            }

            // Assigned before InitializeSchedulingCoreObjects, which reads this property.
            this.RiaSession = session;

            if (!(inputViewDatas.FirstOrDefault() is ActivityViewData activityViewData))
            {
                throw new ArgumentException("First element of inputViewDatas must be of type ActivityViewData.");
            }

            // Compares start, end and percentage done. When all three match, the call ends here
            // with no save, no revision and no scheduling.
            if (!HaveDatesChanged(activityViewData, activity))
            {
                return null;
            }

            //save the original states for both the activity and its depending children
            DateTime originalActivityStartDate = activity.StartDate;
            DateTime originalActivityEndDate = activity.EndDate;
            // The calculation kind comes from the view data, not from the entity. It tells
            // ScheduleActivity which edited value drives the recalculation.
            ActivityCalculationKind currentActivityCalculationKind = activityViewData.ActivityCalculationKind;

            //only schedule activity which isn't finished
            if (!activity.IsFinished)
            {
                //parent activity can only be scheduled by changing childs
                if (activity.IsNotParent()
                    || activity.SchedulingKind == ActivitySchedulingKind.AutomaticScheduling
                    || (activity.SchedulingKind == ActivitySchedulingKind.NoScheduling && activity.InputControlFlows.Any() == false))
                {
                    //don't schedule if activity is finished or actual start date was set because it would change the actual start date in formula calculation
                    if (!activity.IsStarted || originalActivityStartDate == activityViewData.StartDate)
                    {
                        // Reached only when the activity is unfinished and is a leaf, or is
                        // automatically scheduled, or is unscheduled with no incoming control
                        // flows, and is also either not started or has an unchanged start date. In
                        // every other case the view data values are never copied, but the activity
                        // is still saved and a revision is still registered.
                        InitializeSchedulingCoreObjects(session, activity.Project, activity);

                        //copy values from activityViewData entity
                        CopyDatesFromViewDataToEntity(activityViewData, activity);

                        // Set by the copy just above when the start or end date differs. A change
                        // to percentage done alone leaves it false and falls through to the parent
                        // branch.
                        if (MustCalculateActivity)
                        {
                            //schedule activity according to the recently changed task ( don't update parent activities )
                            ScheduleActivity(activity, currentActivityCalculationKind);
                        }

                        else if (MustCalculateParentActivity && activity.Parent != null)
                        {
                            // Only CopyValuesFromViewDataToEntity changes this flag, so here it
                            // holds whatever the last such call on this instance left. The parent
                            // scheduler gets a fresh handler built on the session parameter.
                            var parentActivityDateScheduler = new ParentActivityDateScheduler(new SchedulingCoreObjectsHandler(session, activity.Project, activity), activity.Parent);
                            parentActivityDateScheduler.Schedule();
                        }

                        //Schedule successors, update progress and update parent activities
                        ProjectScheduler projectScheduler = new ProjectScheduler(SchedulingCoreObjectsHandler);
                        // Receives the dates captured before the copy, so the project scheduler
                        // can compare the old range with the new one when it moves successors and
                        // updates parents.
                        projectScheduler.ScheduleActivityDates(activity, originalActivityStartDate, originalActivityEndDate);
                    }
                }
            }
            _logger.InfoFormat("ProjectPlanService.ChangeActivityDates - vor SaveOrUpdate: {0} s", stopwatch.Elapsed.TotalSeconds);
            // Runs on every path that got past the change check, including the paths where no
            // scheduling was allowed.
            session.SaveOrUpdate(activity);

            _logger.InfoFormat("# ModifiedEntityIds: {0}", EntityService.GetModifiedEntityIds(session).Count);
            _logger.InfoFormat("ProjectPlanService.ChangeActivityDates - vor CreateRevisionService.CreateAutoRevisionOnTransactionCommit: {0} s", stopwatch.Elapsed.TotalSeconds);
            // Registers a revision of the activity that is created when the transaction commits.
            Ixtevo.Objectif.Components.CoreComponent.CoreServices.CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, activity, false, true);
            stopwatch.Stop();
            _logger.InfoFormat("ProjectPlanService.ChangeActivityDates: {0} s", stopwatch.Elapsed.TotalSeconds);
            return null;
        }

        private void InitializeSchedulingCoreObjects(RiaSession session, Project project, Activity activity)
        {
            //flush after query -> because HSQL can't sort queries for predecessors and
            //successors itself -> so records have to be saved to the database first!
            session.Flush();

            // The handler reads data that has already been flushed. It is stored in the shared
            // property so that later scheduler calls in the same handler use it.
            this.SchedulingCoreObjectsHandler = new SchedulingCoreObjectsHandler(RiaSession, project, activity);
        }

        private void CopyDatesFromViewDataToEntity(ActivityViewData activityViewData, Activity activity)
        {
            // Reset first so the flag reflects only this copy. The percentage done copied below
            // never sets it.
            this.MustCalculateActivity = false;

            // Each date is written only when it differs, and each difference marks the activity
            // for a full recalculation.
            if (activity.StartDate != activityViewData.StartDate)
            {
                MustCalculateActivity = true;
                activity.StartDate = activityViewData.StartDate;
            }
            if (activity.EndDate != activityViewData.EndDate)
            {
                MustCalculateActivity = true;
                activity.EndDate = activityViewData.EndDate;
            }

            // Keeps the restriction date in step with the edited bar. Start-type restrictions take
            // the view's start date and finish-type restrictions take its end date. Any other
            // restriction, for example AsSoonAsPossible, leaves RestrictionDate as it was. This
            // runs even when neither date changed.
            switch (activity.Restriction)
            {
                case ActivityRestrictionKind.MustStartOn:
                case ActivityRestrictionKind.StartNotEarlierThan:
                case ActivityRestrictionKind.StartNotLaterThan:
                    activity.RestrictionDate = activityViewData.StartDate;
                    break;
                case ActivityRestrictionKind.MustFinishOn:
                case ActivityRestrictionKind.FinishNotEarlierThan:
                case ActivityRestrictionKind.FinishNotLaterThan:
                    activity.RestrictionDate = activityViewData.EndDate;
                    break;
                default:
                    break;
            }

            // Copied without setting MustCalculateActivity. A change to progress alone leads to
            // the parent or project scheduling paths and not to ScheduleActivity.
            if (activity.PercentageDone != activityViewData.PercentageDone)
            {
                activity.PercentageDone = activityViewData.PercentageDone;
            }
        }

        private bool HaveDatesChanged(ActivityViewData activityViewData, Activity activity)
        {
            // Percentage done counts as a change too. For example, moving progress from 20 to 30
            // with the same dates still returns true.
            return (activity.StartDate != activityViewData.StartDate)
                || (activity.EndDate != activityViewData.EndDate)
                || (activity.PercentageDone != activityViewData.PercentageDone);
        }

        /// <summary>
        /// Executes the command with the specified operation identifier.
        /// </summary>
        /// <param name="operationId">The operation identifier, e. g. 'AddAddendum'.</param>
        /// <param name="session">The session.</param>
        /// <param name="contextEntity">The context entity on which the command will be executed, e.g. a element.</param>
        /// <param name="inputViewDatas">The input value holders, e.g. a multi select element value holder.</param>
        /// <param name="filter">Contains dynamic query filters which overrides the default query filters</param>
        /// <returns>
        /// Represents a sub type of <see cref="RiaViewData.ViewData"/>,
        /// or null.
        /// </returns>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            // Stays null for handlers that return nothing. The dispatcher passes on whatever the
            // chosen handler returns.
            ViewData returnViewData = null;

            // Operation ids are compared by exact, case-sensitive string equality. A misspelled id
            // reaches the final else and throws.
            if (operationId == "ChangeActivityDates")
            {
                returnViewData = ChangeActivityDates(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "AddControlFlow")
            {
                returnViewData = AddControlFlow(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "RemoveControlFlow")
            {
                returnViewData = RemoveControlFlow(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "RefreshControlFlow")
            {
                returnViewData = RefreshControlFlow(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "AddActivity")
            {
                returnViewData = AddActivity(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "RemoveActivity")
            {
                returnViewData = RemoveActivity(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "ChangeActivity")
            {
                returnViewData = ChangeActivity(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "ChangeActivityHierarchy")
            {
                returnViewData = ChangeActivityHierarchy(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "ChangeActivityAndSchedule")
            {
                returnViewData = ChangeActivityAndSchedule(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "HasActivityFixedResources")
            {
                returnViewData = HasActivityFixedResources(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "RenderProjectPlanAsXps")
            {
                returnViewData = RenderProjectPlanAsXps(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "ChangeRootActivity")
            {
                returnViewData = ChangeRootActivity(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "ChangeRootActivityAndSchedule")
            {
                returnViewData = ChangeRootActivityAndSchedule(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == nameof(RenderProjectPlanAsBitmap))
            {
                // nameof produces the method's own name, so this id and the handler name cannot
                // drift apart.
                returnViewData = RenderProjectPlanAsBitmap(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == nameof(ExportProjectPlan))
            {
                returnViewData = ExportProjectPlan(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "CreateActivity")
            {
                // The explicit cast throws InvalidCastException when the first view data is of
                // another type. An empty input gives null, which the handler rejects with an
                // ArgumentException.
                returnViewData = CreateActivity(session, contextEntity, (SimpleActivityViewData)inputViewDatas.FirstOrDefault(), filter);
            }
            else if (operationId == "ChangeActivityStereoType")
            {
                returnViewData = ChangeActivityStereoType(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "CreateRootActivity")
            {
                returnViewData = CreateRootActivity(session, contextEntity, (SimpleActivityViewData)inputViewDatas.FirstOrDefault(), filter);
            }
            else
            {
                // An unrecognised id ends the command with a general Exception that carries the id
                // in its message.
                throw new Exception($"Unknown operation id: {operationId}");
            }
            return returnViewData;
        }

        /// <summary>
        /// Adds a predecessor link to the context activity as described by a PredecessorViewData. A
        /// project context is ignored. The method demands write access and rejects links between
        /// activities with different context ids. After ControlFlowService creates the flow, it
        /// registers revisions for both ends, flushes, and reschedules both ends together.
        /// </summary>
        public ViewData AddControlFlow(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            if (contextEntity == null)
            {
                throw new ArgumentNullException("contextEntity");
            }

            Activity activity = contextEntity as Activity;
            if (activity == null)
            {
                if (contextEntity is Project)
                {
                    return null;
                }
                throw new ArgumentException("contextEntity must be of type Activity.");
            }

            if (!(inputViewDatas.FirstOrDefault() is PredecessorViewData predecessorViewData))
            {
                throw new ArgumentException("First element of inputViewDatas must be of type PredecessorViewData.");
            }

            // The write check uses the access kind attached to the activity's entity id. Without
            // write access an InsufficientAccessRightsException is thrown before anything changes.
            EntityId activityId = EntityService.GetEntityId(session, activity);
            if (!activityId.HasWriteAccessKind())
            {
                throw new RiaFramework.RiaServiceInterface.InsufficientAccessRightsException(RiaFramework.RiaAccessScopes.AccessKind.Write, activityId.ElementAccessKind);
            }

            // Both activities must share the same ContextId. The message string is a
            // pipe-separated localization key followed by the source and target names, which are
            // filled into the text shown to the user.
            if (predecessorViewData.SourceActivityId != null && activityId != null && predecessorViewData.SourceActivityId.ContextId != activityId.ContextId)
            {
                // The source activity is loaded only to put its name into the error message.
                Activity sourceActivity = EntityService.QueryEntity<Activity>(session, predecessorViewData.SourceActivityId);
                throw new Exception($"_MESSAGE_|Entity_ControlFlow_Validation_ActivitiesNotInTheSameHierarchy|{sourceActivity.Name}|{activity.Name}");
            }

            Logger.Debug("Start AddControlFlow() ...");

            this.RiaSession = session;

            var controlFlowService = new ControlFlowService(RiaSession);

            // The service builds the flow from the view data. A null result means no flow was
            // added, and the method then stops before revisions and scheduling.
            ControlFlow controlFlow = controlFlowService.AddControlFlow(activity, predecessorViewData);

            if (controlFlow == null)
            {
                return null;
            }

            //create revisions immediately (there is no other way to go)
            Ixtevo.Objectif.Components.CoreComponent.CoreServices.CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, controlFlow.SourceActivity, false, true);
            // Revisions are registered for both ends because the link changes both activities.
            Ixtevo.Objectif.Components.CoreComponent.CoreServices.CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, controlFlow.TargetActivity, false, true);

            session.Flush();

            InitializeSchedulingCoreObjects(session, activity.Project, activity);

            ProjectScheduler projectScheduler = new ProjectScheduler(this.SchedulingCoreObjectsHandler);
            // Schedules both ends in one pass through the overload that takes several activities.
            projectScheduler.ScheduleActivityDates(new[] { controlFlow.SourceActivity, controlFlow.TargetActivity });

            Logger.Debug("... End AddControlFlow()");

            return null;
        }

        /// <summary>
        /// Deletes a control flow, then reschedules the two activities it connected. The view data
        /// is only checked to be a PredecessorViewData and is not otherwise read. Write access to
        /// the flow itself is required.
        /// </summary>
        public ViewData RemoveControlFlow(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            if (contextEntity == null)
            {
                throw new ArgumentNullException("contextEntity");
            }

            ControlFlow controlFlow = contextEntity as ControlFlow;
            if (controlFlow == null)
            {
                throw new ArgumentException("contextEntity must be of type ControlFlow.");
            }

            EntityId entityId = EntityService.GetEntityId(session, controlFlow);
            if (!entityId.HasWriteAccessKind())
            {
                throw new RiaFramework.RiaServiceInterface.InsufficientAccessRightsException(RiaFramework.RiaAccessScopes.AccessKind.Write, entityId.ElementAccessKind);
            }

            // Only the type of the first view data is checked. Its contents are not used.
            if (!(inputViewDatas.FirstOrDefault() is PredecessorViewData))
            {
                throw new ArgumentException("First element of inputViewDatas must be of type PredecessorViewData.");
            }

            Logger.Debug("Start RemoveControlFlow() ...");

            this.RiaSession = session;

            //create revisions immediately (there is no other way to go)
            Ixtevo.Objectif.Components.CoreComponent.CoreServices.CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, controlFlow.SourceActivity, false, true);
            // The revisions are registered while the flow still links both activities, before
            // RemoveControlFlow runs.
            Ixtevo.Objectif.Components.CoreComponent.CoreServices.CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, controlFlow.TargetActivity, false, true);

            // Both ends are held in locals so they can still be scheduled after the flow is
            // removed.
            Activity sourceActivity = controlFlow.SourceActivity;
            Activity targetActivity = controlFlow.TargetActivity;

            ControlFlowService controlFlowService = new ControlFlowService(controlFlow);
            controlFlowService.RemoveControlFlow();


            // The scheduling handler is built around the former target activity and its project.
            InitializeSchedulingCoreObjects(session, targetActivity.Project, targetActivity);

            ProjectScheduler projectScheduler = new ProjectScheduler(this.SchedulingCoreObjectsHandler);
            // Both former ends are rescheduled, because removing the dependency can free either of
            // them.
            projectScheduler.ScheduleActivityDates(new[] { sourceActivity, targetActivity });


            Logger.Debug("... End RemoveControlFlow()");

            return null;
        }

        /// <summary>
        /// Writes edited control-flow values from a ControlFlowViewData onto the flow, registers
        /// revisions for both ends and reschedules the target. Here the type check on the view data
        /// comes before the write-access check, which is the reverse of the order in
        /// RemoveControlFlow.
        /// </summary>
        public ViewData RefreshControlFlow(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            if (contextEntity == null)
            {
                throw new ArgumentNullException("contextEntity");
            }

            ControlFlow controlFlow = contextEntity as ControlFlow;
            if (controlFlow == null)
            {
                throw new ArgumentException("contextEntity must be of type ControlFlow.");
            }

            if (!(inputViewDatas.FirstOrDefault() is ControlFlowViewData controlFlowViewData))
            {
                throw new ArgumentException("First element of inputViewDatas must be of type ControlFlowViewData.");
            }

            EntityId entityId = EntityService.GetEntityId(session, controlFlow);
            if (!entityId.HasWriteAccessKind())
            {
                throw new RiaFramework.RiaServiceInterface.InsufficientAccessRightsException(RiaFramework.RiaAccessScopes.AccessKind.Write, entityId.ElementAccessKind);
            }

            this.RiaSession = session;

            Activity targetActivity = controlFlow.TargetActivity;
            Project project = targetActivity.Project;

            //copy control flows from viewData to entity
            ControlFlowService controlFlowService = new ControlFlowService(controlFlow);
            // The project is passed in so the service can work out the values it writes. Only the
            // flow is changed here, not the activities.
            controlFlowService.CopyControlFlowDatesFromViewDataToEntity(controlFlowViewData, project);


            //create revisions immediately (there is no other way to go)
            Ixtevo.Objectif.Components.CoreComponent.CoreServices.CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, controlFlow.SourceActivity, false, true);
            Ixtevo.Objectif.Components.CoreComponent.CoreServices.CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, controlFlow.TargetActivity, false, true);

            InitializeSchedulingCoreObjects(session, targetActivity.Project, targetActivity);

            ProjectScheduler projectScheduler = new ProjectScheduler(this.SchedulingCoreObjectsHandler);
            // The target's current dates are passed as both the old and the new range, because the
            // target's own dates were not edited.
            projectScheduler.ScheduleActivityDates(targetActivity, targetActivity.StartDate, targetActivity.EndDate);


            return null;
        }

        public ViewData AddActivity(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            if (contextEntity == null)
            {
                throw new ArgumentNullException("contextEntity");
            }

            // A project context is ignored, since a child can only be added below an activity.
            if (contextEntity is Project)
            {
                return null;
            }

            Activity activity = contextEntity as Activity;
            if (activity == null)
            {
                throw new ArgumentException("contextEntity must be of type Activity.");
            }

            Logger.Debug("Start AddActivity() ...");

            this.RiaSession = session;

            // Adds a child under the context activity with a generated default name. The method
            // flushes, schedules the new child's end from its start with workload not held
            // constant, and then runs project scheduling with the child's fresh dates as its
            // original range.
            ActivityService activityService = new ActivityService(this.RiaSession);

            // The name is made unique among the context activity's current children, as shown in
            // GenerateActivityDefaultName.
            string newActivityNameDefault = GenerateActivityDefaultName(activity.ChildActivities);

            Activity newActivity = activityService.CreateChildActivity(session, activity, newActivityNameDefault);

            //flush after service calls
            this.RiaSession.Flush();
            // The handler is centred on the new child rather than on the context activity.
            InitializeSchedulingCoreObjects(session, newActivity.Project, newActivity);

            // The last argument is false, so workload is not held constant when the new child's
            // end date is scheduled.
            SingleEndActivityDateScheduler singleEndActivityDateScheduler = new SingleEndActivityDateScheduler(this.SchedulingCoreObjectsHandler, newActivity, false);
            singleEndActivityDateScheduler.Schedule();

            ProjectScheduler projectScheduler = new ProjectScheduler(this.SchedulingCoreObjectsHandler);
            projectScheduler.ScheduleActivityDates(newActivity, newActivity.StartDate, newActivity.EndDate);

            Logger.Debug("... End AddActivity()");

            return null;
        }

        /// <summary>
        /// Returns "&lt;Name&gt;" when no sibling has that exact name, and otherwise the first
        /// "&lt;NameN&gt;" with N counting up from 1 that is free. For example, siblings named
        /// "&lt;Name&gt;", "&lt;Name1&gt;" and "&lt;Name3&gt;" give "&lt;Name2&gt;". Only exact
        /// matches count, so "&lt;name&gt;" does not block "&lt;Name&gt;". Each step of the loop
        /// scans all siblings again.
        /// </summary>
        private static string GenerateActivityDefaultName(IEnumerable<Activity> activitiesWithDefaultName)
        {
            if (!activitiesWithDefaultName.Any(a => a.Name == "<Name>"))
            {
                return "<Name>";
            }

            var newNr = 1;
            while (activitiesWithDefaultName.Any(a => a.Name == $"<Name{newNr}>"))
            {
                newNr++;
            }

            return $"<Name{newNr}>";
        }

        /// <summary>
        /// Removes the context activity after clearing every reference to it held by other
        /// activities. When the removal changed other activities and a project is known, it
        /// flushes, reschedules the changed activities that still exist and recalculates progress
        /// up their parent chains.
        /// </summary>
        public ViewData RemoveActivity(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            if (contextEntity == null)
            {
                throw new ArgumentNullException("contextEntity");
            }

            if (contextEntity is Project)
            {
                return null;
            }

            Activity activity = contextEntity as Activity;
            if (activity == null)
            {
                throw new Exception("ContextEntity must be of type Activity.");
            }

            Logger.Debug("Start RemoveActivity() ...");

            this.RiaSession = session;

            // Read before removal and used afterwards to decide whether rescheduling runs and to
            // build the scheduling handler.
            Project project = activity.Project;

            var activityService = new ActivityService(this.RiaSession);
            // Clears ReferencedActivity on every activity that points at the one being removed,
            // before RemoveActivity runs.
            foreach (Activity a in activity.ReferringActivities)
            {
                a.ReferencedActivity = null;
            }
            activityService.RemoveActivity(activity);

            // Nothing is rescheduled when the activity had no project or when the service reported
            // no other changed activities.
            if (project != null && activityService.ChangedActivities.Count > 0)
            {
                //flush after deleting activity
                RiaSession.Flush();
                // The removed activity is still passed as the focus activity of the new handler.
                InitializeSchedulingCoreObjects(session, project, activity);

                // Recalculate progress for changed activities + their parents
                ProjectScheduler scheduler = new ProjectScheduler(this.SchedulingCoreObjectsHandler);
                // Deleted entities are filtered out here so only surviving activities get new
                // dates.
                scheduler.ScheduleActivityDates(activityService.ChangedActivities.Where(a => !a.IsEntityDeleted));
                // Progress recalculation walks from each entry in ChangedActivities up through its
                // parent hierarchy.
                activityService.ChangedActivities.ForEach(a => ActivityProgressCalculator.RecalculateActivityProgressForParentHierarchy(a));
            }

            Logger.Debug("... End RemoveActivity()");

            return null;
        }

        /// <summary>
        /// Copies all editable activity values from an ActivityViewData. The activity is saved and
        /// a revision is registered before any scheduling runs. The scheduling handler is built
        /// only when MustCalculateActivity is set; otherwise only the parent date scheduler may
        /// run. Unlike ChangeActivityAndSchedule, it does not reset the restriction or calculation
        /// mode afterwards.
        /// </summary>
        public ViewData ChangeActivity(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            if (contextEntity == null)
            {
                throw new ArgumentNullException("contextEntity");
            }
            if (contextEntity is Project)
            {
                return null;
            }

            Activity activity = contextEntity as Activity;
            if (activity == null)
            {
                throw new Exception("ContextEntity must be of type Activity.");
            }
            // OfType takes the first ActivityViewData anywhere in the sequence, not necessarily
            // the first element the message refers to.
            ActivityViewData activityViewData = inputViewDatas.OfType<ActivityViewData>().FirstOrDefault();
            if (activityViewData == null)
            {
                throw new ArgumentException("First element of inputViewDatas must be of type ActivityViewData.");
            }

            Logger.Debug("Start ChangeActivity() ...");

            this.RiaSession = session;

            //save the original states for both the activity and its depending cildren
            DateTime originalActivityStartDate = activity.StartDate;
            DateTime originalActivityEndDate = activity.EndDate;
            // Read before the copy. ScheduleActivity uses it to decide which edited value drives
            // the recalculation.
            ActivityCalculationKind currentActivityCalculationKind = activityViewData.ActivityCalculationKind;

            //copy values from activityViewData entity
            CopyValuesFromViewDataToEntity(session, activityViewData, activity, inputViewDatas);

            // Saves the copied values and registers the revision before scheduling, so the dates
            // computed afterwards are not part of this SaveOrUpdate call.
            session.SaveOrUpdate(activity);

            Ixtevo.Objectif.Components.CoreComponent.CoreServices.CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, activity, false, true);

            // When set, the activity is scheduled on its own first, and then successors and
            // parents are scheduled against the dates captured before the copy.
            if (MustCalculateActivity)
            {
                InitializeSchedulingCoreObjects(session, activity.Project, activity);

                ScheduleActivity(activity, currentActivityCalculationKind);

                ProjectScheduler projectScheduler = new ProjectScheduler(this.SchedulingCoreObjectsHandler);
                projectScheduler.ScheduleActivityDates(activity, originalActivityStartDate, originalActivityEndDate);
            }
            else if (MustCalculateParentActivity && activity.Parent != null)
            {
                // Reached when only percentage done changed and the activity has a parent. The
                // parent scheduler gets its own handler, and the shared property is not set on
                // this path.
                var parentActivityDateScheduler = new ParentActivityDateScheduler(new SchedulingCoreObjectsHandler(session, activity.Project, activity), activity.Parent);
                parentActivityDateScheduler.Schedule();
            }

            Logger.Debug("... End ChangeActivity()");

            return null;
        }

        /// <summary>
        /// Takes over the hierarchy the activity view data describes: the activities of its loaded
        /// child view datas become the children of the context activity in the order of their
        /// positions, the same way down each loaded level. Activities that change parent are
        /// rescheduled with their old and new parents.
        /// </summary>
        public ViewData ChangeActivityHierarchy(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            if (contextEntity == null)
            {
                throw new ArgumentNullException("contextEntity");
            }
            Activity activity = contextEntity as Activity;
            if (activity == null)
            {
                throw new Exception("ContextEntity must be of type Activity.");
            }
            ActivityViewData activityViewData = inputViewDatas.OfType<ActivityViewData>().FirstOrDefault();
            if (activityViewData == null)
            {
                throw new ArgumentException("First element of inputViewDatas must be of type ActivityViewData.");
            }

            // Starts the recursive walk at the context activity. Levels whose children are not
            // loaded are left untouched.
            ChangeChildActivities(session, activity, activityViewData);
            return null;
        }

        private static void ChangeChildActivities(RiaSession session, Activity parentActivity, ActivityViewData parentViewData)
        {
            // A missing or unloaded child list means this level was not sent, so its children keep
            // their current order and parent.
            if (parentViewData.ChildActivities == null || !parentViewData.ChildActivities.IsLoaded)
            {
                return;
            }
            // Positions from the view data decide the order. For example, child view datas with
            // positions 3 and 1 give the order position 1 first, then position 3.
            var childViewDatas = parentViewData.ChildActivities.Items.OrderBy(childViewData => childViewData.Position).ToList();
            // The recursion below pairs children[i] with childViewDatas[i], so it relies on this
            // list having the same length and order as childViewDatas.
            IList<Activity> children = ActivityDropService.GetActivities(session, childViewDatas);
            // Children the view data leaves out keep their order after the ones it names.
            IList<Activity> otherChildren = parentActivity.ChildActivities.Except(children).OrderBy(child => child.Position).ToList();
            // The named children are placed under parentActivity starting at position 1, and
            // otherChildren are passed along in their old order. Moving and rescheduling are left
            // to ActivityDropService.
            ActivityDropService.MoveChildrenAndScheduleActivities(session, children, parentActivity, 1, otherChildren);
            for (int i = 0; i < children.Count; i++)
            {
                // Descends one level for each named child, using that child's own view data.
                ChangeChildActivities(session, children[i], childViewDatas[i]);
            }
        }

        /// <summary>
        /// Runs SingleEndActivityDateScheduler on the shared handler, so
        /// InitializeSchedulingCoreObjects must have run earlier in the same call.
        /// </summary>
        private void ScheduleActivityFromStartDate(Activity activity, bool isWorkloadConstant)
        {
            SingleEndActivityDateScheduler singleEndActivityDateScheduler = new SingleEndActivityDateScheduler(this.SchedulingCoreObjectsHandler, activity, isWorkloadConstant);
            singleEndActivityDateScheduler.Schedule();
        }

        /// <summary>
        /// Runs SingleStartActivityDateScheduler on the shared handler, so the same requirement
        /// applies as for ScheduleActivityFromStartDate.
        /// </summary>
        private void ScheduleActivityFromEndDate(Activity activity, bool isWorkloadConstant)
        {
            SingleStartActivityDateScheduler singleStartActivityDateScheduler = new SingleStartActivityDateScheduler(this.SchedulingCoreObjectsHandler, activity, isWorkloadConstant);
            singleStartActivityDateScheduler.Schedule();
        }

        /// <summary>
        /// Copies every editable value from the view data onto the activity and records what the
        /// change means for scheduling. Scheduling kind, duration, workload, fixed planned
        /// workload, end date, restriction, restriction date and start date set
        /// MustCalculateActivity when they differ. Percentage done sets
        /// MustCalculateParentActivity. Name, calculation mode and both units are copied without
        /// raising a flag. Finally user-defined properties are written from any GridColumnViewData
        /// in the input.
        /// </summary>
        private void CopyValuesFromViewDataToEntity(RiaSession session, ActivityViewData activityViewData, Activity activity, IEnumerable<ViewData> inputViewDatas)
        {

            // Both flags start false. For example, when only PercentageDone moves from 40 to 60,
            // this call ends with MustCalculateActivity false and MustCalculateParentActivity
            // true.
            this.MustCalculateActivity = false;
            this.MustCalculateParentActivity = false;

            //copy properties from viewData to activity

            //properties with impact on ScheduleStartFromEndDate, ScheduleEndFromStartDate and ScheduleUpdateDurationAndWorkingTimes
            MustCalculateActivity |= activity.SchedulingKind != activityViewData.SchedulingKind;
            // The OR-assignment before this line records whether the scheduling kind differs
            // before it is overwritten.
            activity.SchedulingKind = activityViewData.SchedulingKind;

            // Name and calculation mode are copied as they are and never trigger scheduling by
            // themselves.
            activity.Name = activityViewData.Name;
            activity.CalculationMode = activityViewData.CalculationMode;

            //no impact on scheduling
            if (activity.PercentageDone != activityViewData.PercentageDone)
            {
                // This is the only place that sets MustCalculateParentActivity to true.
                this.MustCalculateParentActivity = true;
                activity.PercentageDone = activityViewData.PercentageDone;
            }
            // Only the unit is copied. The duration value itself is taken in ticks just below.
            activity.DurationUnit = activityViewData.DurationUnit;

            //properties with impact on ScheduleUpdateDurationAndWorkingTimes
            long durationInTicks = activityViewData.DurationInTicks;
            // Duration is held in ticks on both sides, so it is compared and stored without any
            // unit conversion.
            if (durationInTicks != activity.Duration)
            {
                this.MustCalculateActivity = true;
                activity.Duration = durationInTicks;
            }

            activity.WorkloadUnit = activityViewData.WorkloadUnit;

            // Workload comes from the view data's resource-tick value and is compared with the
            // entity's stored Workload.
            long workloadInTicks = activityViewData.WorkloadInResourceTicks;
            if (workloadInTicks != activity.Workload)
            {
                this.MustCalculateActivity = true;
                activity.Workload = workloadInTicks;
            }

            // A change to the fixed planned workload also forces recalculation, since
            // ScheduleActivity and the resource calculation read it.
            long fixedPlannedWorkloadInTicks = activityViewData.FixedPlannedWorkloadInTicks;
            if (fixedPlannedWorkloadInTicks != activity.FixedPlannedWorkload)
            {
                this.MustCalculateActivity = true;
                activity.FixedPlannedWorkload = fixedPlannedWorkloadInTicks;
            }

            //properties with impact on ScheduleStartFromEndDate
            if ((activity.EndDate != activityViewData.EndDate) && (activity.IsFinished == false))
            {
                // Reached only for unfinished activities. On a finished activity an edited end
                // date is ignored without any error.
                this.MustCalculateActivity = true;
                activity.EndDate = activityViewData.EndDate;
            }

            // Restriction and restriction date are always overwritten, and each one raises the
            // flag only when it differs.
            MustCalculateActivity |= (activity.Restriction != activityViewData.Restriction);
            activity.Restriction = activityViewData.Restriction;
            MustCalculateActivity |= (activity.RestrictionDate != activityViewData.RestrictionDate);
            activity.RestrictionDate = activityViewData.RestrictionDate;

            //only change if not already set -> because automatic change would change the actual start date in formula calculation
            if ((activity.StartDate != activityViewData.StartDate) && (activity.IsStarted == false))
            {
                // Reached only for activities that have not started. On a started activity an
                // edited start date is dropped.
                this.MustCalculateActivity = true;
                activity.StartDate = activityViewData.StartDate;
            }

            // Only GridColumnViewData entries in the input are passed along. Each one names a
            // column whose value is looked up in the activity view data's AdditionalValues.
            UpdateChangedUserDefinedProperties(
                session,
                activity,
                activityViewData,
                inputViewDatas.OfType<GridColumnViewData>());

        }

        /// <summary>
        /// Like ChangeActivity, but the scheduling handler is always built, which flushes first.
        /// Project scheduling always runs against the dates captured before the copy. For
        /// activities that are neither manually scheduled nor unscheduled, the restriction and
        /// calculation mode are reset after the activity's own scheduling. The revision is
        /// registered after the activity's own scheduling and before project scheduling.
        /// </summary>
        public ViewData ChangeActivityAndSchedule(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            if (contextEntity == null)
            {
                throw new ArgumentNullException("contextEntity");
            }
            if (contextEntity is Project)
            {
                return null;
            }

            Activity activity = contextEntity as Activity;
            if (activity == null)
            {
                throw new Exception("ContextEntity must be of type Activity.");
            }

            ActivityViewData activityViewData = inputViewDatas.OfType<ActivityViewData>().FirstOrDefault();
            if (activityViewData == null)
            {
                throw new ArgumentException("First element of inputViewDatas must be of type ActivityViewData.");
            }

            Logger.Debug("Start ChangeActivityAndSchedule() ...");

            this.RiaSession = session;

            //save the original states for both the activity and its depending cildren
            DateTime originalActivityStartDate = activity.StartDate;
            DateTime originalActivityEndDate = activity.EndDate;
            ActivityCalculationKind currentActivityCalculationKind = activityViewData.ActivityCalculationKind;

            //copy values from activityViewData entity
            CopyValuesFromViewDataToEntity(session, activityViewData, activity, inputViewDatas);

            // Built unconditionally because the ProjectScheduler below needs it even when no flag
            // was set.
            InitializeSchedulingCoreObjects(session, activity.Project, activity);

            // For example, with kind StartDate, ScheduleActivity first pins the activity with
            // MustStartOn at its new start date, and the reset below may then replace that
            // restriction.
            if (MustCalculateActivity)
            {
                ScheduleActivity(activity, currentActivityCalculationKind);
            }
            else if (MustCalculateParentActivity && activity.Parent != null)
            {
                var parentActivityDateScheduler = new ParentActivityDateScheduler(new SchedulingCoreObjectsHandler(session, activity.Project, activity), activity.Parent);
                parentActivityDateScheduler.Schedule();
            }

            // After the activity's own dates are computed, any activity that is not manually
            // scheduled or unscheduled goes back to AsSoonAsPossible and FixedDuration. Project
            // scheduling therefore places it by its dependencies and not by the restriction set
            // during editing.
            if (activity.SchedulingKind != ActivitySchedulingKind.ManualScheduling && activity.SchedulingKind != ActivitySchedulingKind.NoScheduling)
            {
                activity.Restriction = ActivityRestrictionKind.AsSoonAsPossible;
                activity.CalculationMode = ActivityCalculationMode.FixedDuration;
            }

            //create revisions immediately (there is no other way to go)
            Ixtevo.Objectif.Components.CoreComponent.CoreServices.CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, activity, false, true);


            //Schedule successors, update progress and update parent activities
            ProjectScheduler projectScheduler = new ProjectScheduler(this.SchedulingCoreObjectsHandler);
            // Runs in every case, even when nothing was recalculated, so that successors, progress
            // and parents stay consistent with the saved values.
            projectScheduler.ScheduleActivityDates(activity, originalActivityStartDate, originalActivityEndDate);


            Logger.Debug("... End ChangeActivityAndSchedule()");
            return null;
        }

        /// <summary>
        /// Recomputes a single activity's dates, duration and workload according to which value the
        /// user edited. Milestones are first collapsed to zero length. The method then either
        /// adjusts values directly and picks a start-side, end-side or duration-side scheduler, or
        /// picks none. It needs the shared handler, so InitializeSchedulingCoreObjects must have
        /// run.
        /// </summary>
        private void ScheduleActivity(Activity activity, Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Constants.ActivityCalculationKind activityCalculationKind)
        {
            // An edited start date pins the activity: the restriction becomes MustStartOn with the
            // start date as its date. Later steps and the other handlers read this restriction.
            if (activityCalculationKind == ActivityCalculationKind.StartDate)
            {
                activity.Restriction = ActivityRestrictionKind.MustStartOn;
                activity.RestrictionDate = activity.StartDate;
            }

            // Milestones are kept at zero length. With kind StartDate the end follows the start.
            // With kind EndDate the milestone is pinned with MustFinishOn and the start follows
            // the end. With kind Restriction both dates move to the restriction date when one is
            // set.
            if (activity.IsMilestone())
            {
                if (activityCalculationKind == ActivityCalculationKind.StartDate)
                {
                    activity.EndDate = activity.StartDate;
                }
                else if (activityCalculationKind == ActivityCalculationKind.EndDate)
                {
                    activity.Restriction = ActivityRestrictionKind.MustFinishOn;
                    activity.RestrictionDate = activity.EndDate;
                    activity.StartDate = activity.EndDate;
                }
                else if (activityCalculationKind == ActivityCalculationKind.Restriction)
                {
                    if (activity.RestrictionDate.HasValue)
                    {
                        activity.EndDate = activity.RestrictionDate.Value;
                        activity.StartDate = activity.RestrictionDate.Value;
                    }
                }
            }

            //schedule manually
            BaseActivityDateScheduler dateScheduler;
            // Made once and used for the direct end-date and duration computations in the
            // Duration, EndDate and DurationAndStartCalculatesEnd branches.
            TickPrecisionActivityDateCalculator scheduler = new TickPrecisionActivityDateCalculator(this.SchedulingCoreObjectsHandler, activity);
            switch (activityCalculationKind)
            {
                //schedule from start according to schedule type - workload could have been changed as well but it remains first priority in case of day precision
                case ActivityCalculationKind.StartDate:
                case ActivityCalculationKind.StartCalculatesEndCalendar:
                case ActivityCalculationKind.Restriction:
                case ActivityCalculationKind.ManuallyAutomaticScheduling:
                case ActivityCalculationKind.DurationAndStartCalculatesEnd:
                case ActivityCalculationKind.DurationAndEndCalculatesStart:
                    // For DurationAndStartCalculatesEnd the current workload becomes the fixed
                    // planned workload. The end is computed from the start without fixed duration,
                    // and the duration is then measured from the resulting range. After that, the
                    // shared start-side logic below picks the scheduler.
                    if (activityCalculationKind == ActivityCalculationKind.DurationAndStartCalculatesEnd)
                    {
                        activity.FixedPlannedWorkload = activity.Workload;
                        activity.EndDate = scheduler.CalculateEndDateWithoutFixedDuration(activity.StartDate);
                        activity.Duration = scheduler.CalculateDurationInTicks(activity.StartDate, activity.EndDate);
                    }

                    // MustFinishOn activities are scheduled by the start-side scheduler and all
                    // others by the end-side scheduler. In both cases the workload is held
                    // constant.
                    if (activity.Restriction == ActivityRestrictionKind.MustFinishOn)
                    {
                        dateScheduler = new SingleStartActivityDateScheduler(this.SchedulingCoreObjectsHandler, activity, true);
                    }

                    //endDate changed - schedule start backwards
                    else
                    {
                        dateScheduler = new SingleEndActivityDateScheduler(this.SchedulingCoreObjectsHandler, activity, true);
                    }
                    break;

                //schedule from end according to schedule type - workload could have been changed as well but it remains first priority in case of day precision
                case ActivityCalculationKind.EndDate:
                    // A milestone edited by its end date always lands here, because the milestone
                    // step above set MustFinishOn. The workload is held constant only in
                    // FixedWorkload mode.
                    if (activity.Restriction == ActivityRestrictionKind.MustFinishOn)
                    {
                        dateScheduler = new SingleStartActivityDateScheduler(this.SchedulingCoreObjectsHandler, activity, activity.CalculationMode == ActivityCalculationMode.FixedWorkload);
                    }

                    //endDate changed - schedule duration first
                    else
                    {
                        // Otherwise the new end date fixes the duration first. The duration is
                        // measured in ticks between the unchanged start and the new end.
                        activity.Duration = scheduler.CalculateDurationInTicks(activity.StartDate, activity.EndDate);

                        // In FixedWorkload mode the resources' planned times are scaled to the new
                        // range before their working times are recalculated.
                        if (activity.CalculationMode == ActivityCalculationMode.FixedWorkload)
                        {
                            //schedule resource working times first
                            CalculateActivityResourcePlannedWorkingTimes(scheduler, activity);
                            scheduler.CalculateActivityResourceWorkingTimes();
                        }

                        //schedule start
                        dateScheduler = new SingleDurationActivityDateScheduler(this.SchedulingCoreObjectsHandler, activity, false);
                    }
                    break;

                //schedule workload and end from start according to given duration - duration could have been changed as well but it remains first priority in case of day precision
                case ActivityCalculationKind.Duration:
                    // Duration is the driving value: the end date is computed from the start date
                    // and the fixed duration.
                    activity.EndDate = scheduler.CalculateEndDateWithFixedDuration(activity.StartDate);

                    if (activity.CalculationMode == ActivityCalculationMode.FixedWorkload)
                    {
                        //schedule resource working times first
                        CalculateActivityResourcePlannedWorkingTimes(scheduler, activity);
                        scheduler.CalculateActivityResourceWorkingTimes();
                    }

                    // The workload is held constant only in FixedWorkload mode. In other modes the
                    // scheduler may change it.
                    dateScheduler = new SingleEndActivityDateScheduler(this.SchedulingCoreObjectsHandler, activity, (activity.CalculationMode == ActivityCalculationMode.FixedWorkload));
                    break;

                //just schedule the activity
                case ActivityCalculationKind.ManuallyManualScheduling:
                // ManuallyManualScheduling and any other kind leave dateScheduler null, so no
                // scheduler runs.
                default:
                    dateScheduler = null;
                    break;
            }

            //try to schedule even if manually scheduled - maybe the activity doesn't fit into a predecessor row -> but only if not needed because that could destroy user work
            if ((dateScheduler != null) && (activityCalculationKind != ActivityCalculationKind.ManuallyManualScheduling))
            {
                // Runs the chosen scheduler using the values already changed in the branch above.
                dateScheduler.Schedule();
            }
        }

        /// <summary>
        /// Scales every resource's planned working time, and each of its per-period working times,
        /// so that together they match the activity's workload within the current date range.
        /// Manually scheduled activities use Workload; all others use FixedPlannedWorkload. Results
        /// are truncated to whole ticks.
        /// </summary>
        internal static void CalculateActivityResourcePlannedWorkingTimes(
            TickPrecisionActivityDateCalculator tickPrecisionActivityDateCalculator, Activity activity)
        {
            // Holds the workload the resources could deliver between start and end, measured in
            // resource ticks.
            long totalPossibleWorkloadInResourceTicks;

            //reset planned working time if no work is scheduled
            if (activity.StartDate == activity.EndDate)
            {
                // A zero-length activity has no room for work, so every resource's planned time
                // becomes 0 and nothing is scaled.
                foreach (ActivityResource activityResource in activity.ActivityResources)
                {
                    activityResource.PlannedWorkingTime = 0L;
                }

                return;
            }

            //calculate total work possible for the activityResource's capacity
            totalPossibleWorkloadInResourceTicks = tickPrecisionActivityDateCalculator.CalculatePossibleWorkloadInResourceTicks(activity.StartDate, activity.EndDate);
            //if no work can be done, set all working times to 1 hour per day to assign at least a minimal calendar range
            if (totalPossibleWorkloadInResourceTicks <= 0L)
            {
                // When the range allows no work, each resource is given 1 hour (36,000,000,000
                // ticks) of planned time before the possible workload is asked for a second time.
                foreach (var activityResource in activity.ActivityResources)
                {
                    activityResource.PlannedWorkingTime = TimeSpan.FromHours(1).Ticks;
                }

                // The possible workload is queried again after the 1-hour values have been
                // assigned.
                totalPossibleWorkloadInResourceTicks = tickPrecisionActivityDateCalculator.CalculatePossibleWorkloadInResourceTicks(activity.StartDate, activity.EndDate);
                // If the range still allows no work, every planned time is reset to 0 and the
                // method returns without scaling.
                if (totalPossibleWorkloadInResourceTicks <= 0L)
                {
                    //no chance - set planned working times to 0
                    foreach (ActivityResource activityResource in activity.ActivityResources)
                    {
                        activityResource.PlannedWorkingTime = 0L;
                    }

                    return;
                }
            }

            //calculate the remaining system working times parts
            double workProportion = (activity.SchedulingKind == ActivitySchedulingKind.ManualScheduling ?
                activity.Workload : activity.FixedPlannedWorkload) / (double)totalPossibleWorkloadInResourceTicks;

            // workProportion is the wanted workload divided by the possible workload. For example,
            // a workload of 16 hours against 32 possible hours gives 0.5, so a resource planned at
            // 8 hours becomes 4 hours.
            foreach (ActivityResource activityResource in activity.ActivityResources)
            {
                // A negative proportion leaves every value as it was. A proportion of 0 sets them
                // all to 0.
                if (workProportion >= 0)
                {
                    activityResource.PlannedWorkingTime = (long)(activityResource.PlannedWorkingTime * workProportion);
                    foreach (ActivityResourceWorkingTime workingTime in activityResource.ActivityResourceWorkingTimes)
                    {
                        // Each working-time entry is scaled by the same proportion, so the entries
                        // keep their relative weights.
                        workingTime.PlannedWorkingTime = (long)(workingTime.PlannedWorkingTime * workProportion);
                    }
                }
            }
        }

        /// <summary>
        /// Records that an activity has actually started. When the actual start date differs and
        /// the activity may be scheduled directly, the method moves the start, schedules the end
        /// from it with workload held constant and then runs project scheduling. It does not save
        /// the activity itself.
        /// </summary>
        public void SetActualActivityStartDate(RiaSession session, Activity activity, DateTime actualStartDate)
        {
            // The non-short-circuit | evaluates both flags but gives the same result as ||. An
            // activity that has already started or finished is left completely unchanged.
            if (activity.IsStarted | activity.IsFinished)
            {
                return;
            }

            // The flag is set even when the date matches or the activity may not be rescheduled.
            // In those cases this flag is the only change.
            activity.IsStarted = true;

            // The same eligibility rule as in ChangeActivityDates applies: a leaf, an
            // automatically scheduled activity, or an unscheduled activity without incoming flows.
            if (activity.StartDate != actualStartDate)
            {
                //reschedule if successors of any activity were updated
                if (activity.IsNotParent()
                    || activity.SchedulingKind == ActivitySchedulingKind.AutomaticScheduling
                    || (activity.SchedulingKind == ActivitySchedulingKind.NoScheduling && activity.InputControlFlows.Any() == false))
                {
                    // Assigned before InitializeSchedulingCoreObjects, which builds the handler
                    // from this property.
                    this.RiaSession = session;

                    // The old range is captured before the start date moves so that project
                    // scheduling can compare the old dates with the new ones.
                    DateTime originalActivityStartDate = activity.StartDate;
                    DateTime originalActivityEndDate = activity.EndDate;
                    activity.StartDate = actualStartDate;

                    InitializeSchedulingCoreObjects(session, activity.Project, activity);

                    // true holds the workload constant while the end date is recomputed from the
                    // actual start.
                    this.ScheduleActivityFromStartDate(activity, true);

                    ProjectScheduler projectScheduler = new ProjectScheduler(this.SchedulingCoreObjectsHandler);
                    projectScheduler.ScheduleActivityDates(activity, originalActivityStartDate, originalActivityEndDate);
                }
            }
        }

        /// <summary>
        /// Records that an activity has actually finished. It acts only on activities that have
        /// started and have not yet finished. Depending on the date and on whether the activity may
        /// be scheduled directly, it either moves the end and reschedules successors, or only
        /// reschedules the parent activities. It does not save the activity itself.
        /// </summary>
        public void SetActualActivityEndDate(RiaSession session, Activity activity, DateTime actualEndDate)
        {
            // Returns unless the activity has started and is still open. Both operands of | are
            // evaluated.
            if (!activity.IsStarted | activity.IsFinished)
            {
                return;
            }

            // Marked finished before any branch, so all later scheduling sees a finished activity.
            activity.IsFinished = true;

            //Activity end date was changed (actual start date might have been changed in calendar range)
            if ((activity.EndDate != actualEndDate) && (activity.StartDate <= actualEndDate))
            {
                //reschedule if successors or predecessors of any activity
                if (activity.IsNotParent()
                    || activity.SchedulingKind == ActivitySchedulingKind.AutomaticScheduling
                    || (activity.SchedulingKind == ActivitySchedulingKind.NoScheduling && activity.InputControlFlows.Any() == false))
                {
                    // Reached when the actual end differs, is not before the start, and the
                    // activity may be scheduled directly.
                    this.RiaSession = session;

                    DateTime originalActivityStartDate = activity.StartDate;
                    DateTime originalActivityEndDate = activity.EndDate;
                    // The old range is captured before the end date moves, for the project
                    // scheduler below.
                    activity.EndDate = actualEndDate;

                    InitializeSchedulingCoreObjects(session, activity.Project, activity);

                    BaseActivityDateCalculator scheduler = new Calculators.TickPrecisionActivityDateCalculator(this.SchedulingCoreObjectsHandler, activity);
                    // Duration is measured again in ticks over the actual start-to-end range, so
                    // it matches the real span of work.
                    activity.Duration = scheduler.CalculateDurationInTicks(activity.StartDate, activity.EndDate);

                    ProjectScheduler projectScheduler = new ProjectScheduler(this.SchedulingCoreObjectsHandler);
                    projectScheduler.ScheduleActivityDates(activity, originalActivityStartDate, originalActivityEndDate);
                }
                else
                {
                    // Reached when the activity may not be scheduled directly. The end date is not
                    // written, and only the parent activities are rescheduled.
                    this.RiaSession = session;

                    InitializeSchedulingCoreObjects(session, activity.Project, activity);

                    ProjectScheduler projectScheduler = new ProjectScheduler(this.SchedulingCoreObjectsHandler);
                    // Loads the activity into the scheduler before its parents are rescheduled.
                    projectScheduler.FetchActivity(activity, true);
                    projectScheduler.ScheduleParentActivities(Schedulers.ProjectScheduler.ProjectSchedulingMode.Reschedule);
                }
            }
            else
            {
                // Reached when the actual end equals the current end or is earlier than the start.
                // EndDate keeps its old value, and only the parents are rescheduled.
                this.RiaSession = session;

                InitializeSchedulingCoreObjects(session, activity.Project, activity);

                ProjectScheduler projectScheduler = new ProjectScheduler(this.SchedulingCoreObjectsHandler);
                projectScheduler.FetchActivity(activity, true);
                projectScheduler.ScheduleParentActivities(Schedulers.ProjectScheduler.ProjectSchedulingMode.Reschedule);
            }
        }

        /// <summary>
        /// Answers whether the activity named by the first view data's EntityId uses fixed
        /// resources, either directly or through the project default. The context entity is not
        /// read. An unknown entity gives false.
        /// </summary>
        public ViewData HasActivityFixedResources(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            // Empty input is rejected with an ArgumentNullException that has no parameter name.
            if (!inputViewDatas.Any())
            {
                throw new ArgumentNullException();
            }

            ViewData viewData = inputViewDatas.FirstOrDefault();
            Activity activity = EntityService.QueryEntity<Activity>(session, viewData.EntityId);
            bool hasFixedResources = false;
            if (activity != null)
            {
                // UseProjectDefault takes the project's DefaultActivityCalculationMode. For
                // example, UseProjectDefault together with a project default of FixedResources
                // gives true.
                hasFixedResources = activity.CalculationMode == ActivityCalculationMode.FixedResources
                                    || (activity.CalculationMode == ActivityCalculationMode.UseProjectDefault
                                        && activity.Project.DefaultActivityCalculationMode == ActivityCalculationMode.FixedResources);
            }
            // Wraps the answer in a ResultViewData so the command result has the same shape as the
            // others.
            return new ResultViewData
            {
                BooleanResult = hasFixedResources
            };
        }

        /// <summary>
        /// Renders one plan from the export dialog data to an in-memory XPS document. The first
        /// plan that is present wins, checked in this order: ProjectPlan, OrganizationPlan,
        /// ActivityProjectPlan. Each is reloaded from the server, then turned into a fully expanded
        /// view model with inline creation switched off. All three use the same print template.
        /// </summary>
        public ViewData RenderProjectPlanAsXps(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            ProjectPlanExportDialogData projectPlanExportDialogData =
                inputViewDatas.OfType<ProjectPlanExportDialogData>().FirstOrDefault();
            if (projectPlanExportDialogData == null)
            {
                throw new ArgumentException(
                    $"An inputViewData of type '{nameof(ProjectPlanExportDialogData)}' must be present.");
            }

            // Both stay null when the dialog data carries none of the three plan kinds, and they
            // are passed to the renderer as they are.
            string renderTemplateName = null;
            ViewModel viewModelToRender = null;

            if (projectPlanExportDialogData.ProjectPlan != null)
            {
                renderTemplateName = "ProjectPlanGanttChartPrintView";

                ProjectPlanViewModel projectPlanViewModelToRender = this.PrepareProjectPlanForRendering(session, projectPlanExportDialogData.ProjectPlan);
                // The critical path is drawn on demand exactly when the plan shows it.
                projectPlanViewModelToRender.ShowCriticalPathOnDemand = projectPlanViewModelToRender.ShowCriticalPath;
                // Inline creation of activities is switched off on the rendered copy.
                projectPlanViewModelToRender.InlineCreationOfActivitiesEnabled = false;
                viewModelToRender = projectPlanViewModelToRender;
            }

            else if (projectPlanExportDialogData.OrganizationPlan != null)
            {
                renderTemplateName = "ProjectPlanGanttChartPrintView";

                OrganizationPlanViewModel organizationPlanViewModelToRender = this.PrepareOrganizationPlanForRendering(session, projectPlanExportDialogData.OrganizationPlan);
                organizationPlanViewModelToRender.ShowCriticalPathOnDemand = organizationPlanViewModelToRender.ShowCriticalPath;
                organizationPlanViewModelToRender.InlineCreationOfActivitiesEnabled = false;
                viewModelToRender = organizationPlanViewModelToRender;
            }

            else if (projectPlanExportDialogData.ActivityProjectPlan != null)
            {
                renderTemplateName = "ProjectPlanGanttChartPrintView";

                ActivityProjectPlanViewModel activityProjectPlanViewModelToRender = this.PrepareActivityProjectPlanForRendering(session, projectPlanExportDialogData.ActivityProjectPlan);
                activityProjectPlanViewModelToRender.ShowCriticalPathOnDemand = activityProjectPlanViewModelToRender.ShowCriticalPath;
                activityProjectPlanViewModelToRender.InlineCreationOfActivitiesEnabled = false;
                viewModelToRender = activityProjectPlanViewModelToRender;
            }

            // The document settings in the dialog data become an export-settings view model, which
            // the renderer uses for page and document options.
            IViewExportSettings exportSettings = ViewModelFactory.CreateViewModel<ProjectPlanExportDocumentSettingsModel>(null, projectPlanExportDialogData.DocumentSettings);
            // A missing or blank language tag falls back to "en-US" for the rendered text.
            string ietfLanguageTag = string.IsNullOrWhiteSpace(projectPlanExportDialogData.GanttViewSettings.IetfLanguageTag) ? "en-US" : projectPlanExportDialogData.GanttViewSettings.IetfLanguageTag;

            MemoryStream xpsDocumentMemoryStream = ViewRenderService.RenderViewAsXpsDocumentMemoryStream(
                 session,
                 viewModelToRender, // vm
                 exportSettings,
                 ietfLanguageTag,
                 renderTemplateName
             );

            // ToArray copies the whole stream content, whatever the stream's position. The caller
            // receives plain bytes.
            return new ProjectPlanRenderResultViewData
            {
                DocumentByteArray = xpsDocumentMemoryStream.ToArray()
            };
        }

        /// <summary>
        /// Renders the Gantt view behind a CustomizedViewType to a bitmap. Bitmap settings are
        /// required; Gantt settings are optional and defaulted. An optional time range is widened
        /// to whole days. The view type's full name selects how the plan is loaded. The result
        /// carries the encoded image and its rendered size.
        /// </summary>
        public ViewData RenderProjectPlanAsBitmap(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            var customizedViewType = contextEntity as CustomizedViewType;
            if (customizedViewType == null)
            {
                throw new ArgumentException("contextEntity must be of type CustomizedViewType.");
            }

            // Gives the encoder kind, size limits, language, keep-height option and resolution
            // scale for the rendering.
            BitmapExportSettingsViewData bitmapExportSettings =
                inputViewDatas.OfType<BitmapExportSettingsViewData>().FirstOrDefault();
            if (bitmapExportSettings == null)
            {
                throw new ArgumentException(
                    $"An inputViewData of type '{typeof(BitmapExportSettingsViewData).Name}' must be present.");
            }

            ProjectPlanExportGanttViewSettingsData ganttViewExportSettings =
                inputViewDatas.OfType<ProjectPlanExportGanttViewSettingsData>().FirstOrDefault();
            if (ganttViewExportSettings == null)
            {
                // Without explicit Gantt settings a default object is used, so the later code
                // always has settings to write into.
                ganttViewExportSettings = new ProjectPlanExportGanttViewSettingsData();
            }

            if (ganttViewExportSettings.FurtherSettings == null)
            {
                ganttViewExportSettings.FurtherSettings = new GanttViewSettingsData();
                // The 0.175 hour width is applied only when the further settings had to be created
                // here. Settings that were passed in keep their own hour width.
                ganttViewExportSettings.FurtherSettings.HourWidth = 0.175;
            }

            GanttViewExportSettingsData projectPlanExportGanttViewSettings =
                inputViewDatas.OfType<GanttViewExportSettingsData>().FirstOrDefault();
            if (projectPlanExportGanttViewSettings != null)
            {
                var fromDate = projectPlanExportGanttViewSettings.TimeRangeStart;
                // The visible and selected start move to midnight of the chosen day, and the
                // selected end moves to 23:59:59 of its day. For example, a range given at 14:30
                // on both days then covers both days completely.
                ganttViewExportSettings.FurtherSettings.VisibleTimeRangeStart = UpdateTimeOfDay(fromDate, 0, 0, 0);
                ganttViewExportSettings.FurtherSettings.SelectedTimeRangeStart = UpdateTimeOfDay(fromDate, 0, 0, 0);
                var toDate = projectPlanExportGanttViewSettings.TimeRangeEnd;
                ganttViewExportSettings.FurtherSettings.SelectedTimeRangeEnd = UpdateTimeOfDay(toDate, 23, 59, 59);
            }

            string renderTemplateName = null;
            ViewModel viewModelToRender = null;

            // The view type's fully qualified name is compared with each plan view data's full
            // name. The three names differ, so at most one branch matches. If none matches,
            // nothing is rendered into the view model and it stays null.
            if (customizedViewType.GetViewType(session).FullyQualifiedName == typeof(ProjectPlanViewData).FullName)
            {
                renderTemplateName = "ProjectPlanGanttChartPrintView";
                viewModelToRender = PrepareProjectPlanForRendering(session, customizedViewType, ganttViewExportSettings);
            }

            if (customizedViewType.GetViewType(session).FullyQualifiedName == typeof(OrganizationPlanViewData).FullName)
            {
                renderTemplateName = "ProjectPlanGanttChartPrintView";
                viewModelToRender = PrepareOrganizationPlanForRendering(session, customizedViewType, ganttViewExportSettings);
            }

            if (customizedViewType.GetViewType(session).FullyQualifiedName == typeof(ActivityProjectPlanViewData).FullName)
            {
                renderTemplateName = "ProjectPlanGanttChartPrintView";
                viewModelToRender = PrepareActivityProjectPlanForRendering(session, customizedViewType, ganttViewExportSettings);
            }

            // A blank language tag falls back to "en-US".
            string ietfLanguageTag = string.IsNullOrWhiteSpace(bitmapExportSettings.IetfLanguageTag) ? "en-US" : bitmapExportSettings.IetfLanguageTag;

            MemoryStream bitmapMemoryStream = ViewRenderService.RenderViewAsBitmapMemoryStream(
                session,
                viewModelToRender, // vm
                bitmapExportSettings.BitmapEncoderKind,
                bitmapExportSettings.BitmapWidth,
                bitmapExportSettings.BitmapHeight,
                ietfLanguageTag,
                bitmapExportSettings.TryKeepHeight,
                bitmapExportSettings.ResolutionScaleFactor,
                out Size bitmapSize,
                renderTemplateName);

            // The rendered size is reported by the renderer through its out parameter. Casting it
            // to long drops the fraction, so a height of 799.6 becomes 799.
            return new BitmapExportResultViewData
            {
                BitmapEncoderKind = bitmapExportSettings.BitmapEncoderKind,
                BitmapImage = bitmapMemoryStream.ToArray(),
                BitmapHeight = (long)bitmapSize.Height,
                BitmapWidth = (long)bitmapSize.Width,
            };
        }

        /// <summary>
        /// Keeps the calendar day and sets the given time of day; a null value passes through. The
        /// new DateTime has Unspecified kind and no milliseconds.
        /// </summary>
        private DateTime? UpdateTimeOfDay(DateTime? dateTime, int hour, int minute, int second)
        {
            if (!dateTime.HasValue)
            {
                return dateTime;
            }
            return new DateTime(dateTime.Value.Year, dateTime.Value.Month, dateTime.Value.Day, hour, minute, second);
        }

        /// <summary>
        /// Reloads the plan from the server and keeps the export settings that the client sent,
        /// then builds the print view model from the reloaded data.
        /// </summary>
        private ProjectPlanViewModel PrepareProjectPlanForRendering(RiaSession session, ProjectPlanViewData projectPlan)
        {
            var projectPlanViewData = this.ReloadProjectPlan(session, projectPlan) as ProjectPlanViewData;
            if (projectPlanViewData != null)
            {
                // The reloaded data carries no export settings from the client, so the incoming
                // plan's settings are copied onto it.
                projectPlanViewData.GanttViewExportSettings = projectPlan.GanttViewExportSettings;
            }
            return CreateProjectPlanViewModel(session, projectPlanViewData);
        }

        /// <summary>
        /// Builds the view model, fills stereotype hierarchies for root activities and value
        /// streams, and expands every node so the print shows the whole tree.
        /// </summary>
        private ProjectPlanViewModel CreateProjectPlanViewModel(RiaSession session, ProjectPlanViewData reloadedProjectPlan)
        {
            var projectPlanViewModel = ViewModelFactory.CreateViewModel<ProjectPlanViewModel>(null, reloadedProjectPlan);
            this.SetStereotypeHierarchyInAllActivityViewModels(session, projectPlanViewModel.RootActivities);
            this.SetStereotypeHierarchyInAllActivityViewModels(session, projectPlanViewModel.ValueStreams);
            projectPlanViewModel.RootActivities.ForEach(ExpandActivityAndChildViewModels);
            projectPlanViewModel.ValueStreams.ForEach(ExpandActivityAndChildViewModels);
            return projectPlanViewModel;
        }

        /// <summary>
        /// Loads a plan for a customized view type and attaches the given settings. When the plan
        /// has root activities and the time range is not complete, the range is derived from all
        /// activities and their descendants.
        /// </summary>
        private ProjectPlanViewModel PrepareProjectPlanForRendering(
            RiaSession session,
            CustomizedViewType ganttCustomizedViewType,
            ProjectPlanExportGanttViewSettingsData ganttViewExportSettings)
        {
            var projectPlanViewData = this.LoadProjectPlan(session, ganttCustomizedViewType, typeof(ProjectPlanViewData)) as ProjectPlanViewData;
            if (projectPlanViewData != null)
            {
                projectPlanViewData.GanttViewExportSettings = ganttViewExportSettings;
            }

            // A range counts as set only when all three bounds are present, as checked in
            // IsTimeRangeSet. Checking for root activities first keeps InitTimeRange from running
            // on an empty list.
            if (projectPlanViewData.RootActivities.Items.Any() && !this.IsTimeRangeSet(projectPlanViewData.GanttViewExportSettings))
            {
                // WithChildren flattens each root activity and all of its descendants into one
                // sequence.
                IEnumerable<ActivityViewData> allActivities =
                    projectPlanViewData.RootActivities.Items.WithChildren(a => a.ChildActivities.Items);
                InitTimeRange(projectPlanViewData.GanttViewExportSettings, allActivities);
            }

            return CreateProjectPlanViewModel(session, projectPlanViewData);
        }

        /// <summary>
        /// All three bounds must be present. If any one is missing, InitTimeRange overwrites all
        /// three.
        /// </summary>
        private bool IsTimeRangeSet(ProjectPlanExportGanttViewSettingsData settings)
        {
            return settings.FurtherSettings.VisibleTimeRangeStart.HasValue &&
                   settings.FurtherSettings.SelectedTimeRangeStart.HasValue &&
                   settings.FurtherSettings.SelectedTimeRangeEnd.HasValue;
        }

        /// <summary>
        /// Sets the visible and selected start to one week before the earliest start date, and the
        /// selected end to one week after the latest end date, keeping the times of day. For
        /// example, activities spanning days D to E give a range from D minus 7 days to E plus 7
        /// days. Min and Max throw on an empty sequence, so every caller checks for activities
        /// first.
        /// </summary>
        private void InitTimeRange(
            ProjectPlanExportGanttViewSettingsData settings,
            IEnumerable<ActivityViewData> allActivities)
        {
            var firstActivity = allActivities.Min(a => a.StartDate);
            var lastActivity = allActivities.Max(a => a.EndDate);

            // adjust range by +/- 1 week to match the expectations of the designer (always a minimum distance - even if only one day!?)
            settings.FurtherSettings.VisibleTimeRangeStart = firstActivity.AddDays(-7);
            settings.FurtherSettings.SelectedTimeRangeStart = firstActivity.AddDays(-7);
            settings.FurtherSettings.SelectedTimeRangeEnd = lastActivity.AddDays(7);
        }

        /// <summary>
        /// Same as the project-plan version, but for an organization plan.
        /// </summary>
        private OrganizationPlanViewModel PrepareOrganizationPlanForRendering(RiaSession session, OrganizationPlanViewData organizationPlan)
        {
            var organizationPlanViewData = this.ReloadProjectPlan(session, organizationPlan) as OrganizationPlanViewData;
            if (organizationPlanViewData != null)
            {
                organizationPlanViewData.GanttViewExportSettings = organizationPlan.GanttViewExportSettings;
            }

            return CreateOrganizationPlanViewModel(session, organizationPlanViewData);
        }

        /// <summary>
        /// Fills stereotype hierarchies for each root project and its activities, then expands all
        /// projects and activities.
        /// </summary>
        private OrganizationPlanViewModel CreateOrganizationPlanViewModel(RiaSession session, OrganizationPlanViewData reloadedOrganizationPlan)
        {
            var organizationPlanViewModel = ViewModelFactory.CreateViewModel<OrganizationPlanViewModel>(null, reloadedOrganizationPlan);
            this.SetStereotypeHierarchyInAllActivityViewModels(session, organizationPlanViewModel.RootProjects);
            organizationPlanViewModel.RootProjects.ForEach(ExpandActivityAndChildViewModels);

            return organizationPlanViewModel;
        }

        /// <summary>
        /// Organization plan version of the time-range setup. Activities are gathered across all
        /// root projects.
        /// </summary>
        private OrganizationPlanViewModel PrepareOrganizationPlanForRendering(
            RiaSession session,
            CustomizedViewType ganttCustomizedViewType,
            ProjectPlanExportGanttViewSettingsData ganttViewExportSettings)
        {
            var organizationPlanViewData = this.LoadProjectPlan(session, ganttCustomizedViewType, typeof(OrganizationPlanViewData)) as OrganizationPlanViewData;
            if (organizationPlanViewData != null)
            {
                organizationPlanViewData.GanttViewExportSettings = ganttViewExportSettings;
            }

            if (organizationPlanViewData.RootProjects.Items.Any() && !this.IsTimeRangeSet(organizationPlanViewData.GanttViewExportSettings))
            {
                // Projects can exist without activities, so the flattened list is checked again on
                // its own before InitTimeRange.
                IEnumerable<ActivityViewData> allActivities = organizationPlanViewData
                    .RootProjects
                    .Items
                    .SelectMany(p => p.RootActivities.Items.WithChildren(a => a.ChildActivities.Items));
                if (allActivities.Any())
                {
                    InitTimeRange(organizationPlanViewData.GanttViewExportSettings, allActivities);
                }
            }

            return CreateOrganizationPlanViewModel(session, organizationPlanViewData);
        }

        /// <summary>
        /// Same as the project-plan version, but for the plan of a single activity.
        /// </summary>
        private ActivityProjectPlanViewModel PrepareActivityProjectPlanForRendering(RiaSession session, ActivityProjectPlanViewData activityProjectPlan)
        {
            var activityProjectPlanViewData = this.ReloadProjectPlan(session, activityProjectPlan) as ActivityProjectPlanViewData;
            if (activityProjectPlanViewData != null)
            {
                activityProjectPlanViewData.GanttViewExportSettings = activityProjectPlan.GanttViewExportSettings;
            }

            return this.CreateActivityProjectPlanViewModel(session, activityProjectPlanViewData);
        }

        /// <summary>
        /// When the view model has no activity, nothing is filled or expanded and the empty view
        /// model is returned.
        /// </summary>
        private ActivityProjectPlanViewModel CreateActivityProjectPlanViewModel(RiaSession session, ActivityProjectPlanViewData reloadedProjectPlan)
        {
            var activityProjectPlanViewModel = ViewModelFactory.CreateViewModel<ActivityProjectPlanViewModel>(null, reloadedProjectPlan);
            if (activityProjectPlanViewModel.Activity != null)
            {
                this.SetStereotypeHierarchyInAllActivityViewModels(session, new[] { activityProjectPlanViewModel.Activity });
                ExpandActivityAndChildViewModels(activityProjectPlanViewModel.Activity);
            }

            return activityProjectPlanViewModel;
        }

        /// <summary>
        /// The time range is derived only when the activity is present and the range is not already
        /// complete. The activity and all its descendants are used.
        /// </summary>
        private ActivityProjectPlanViewModel PrepareActivityProjectPlanForRendering(
            RiaSession session,
            CustomizedViewType ganttCustomizedViewType,
            ProjectPlanExportGanttViewSettingsData ganttViewExportSettings)
        {
            var activityProjectPlanViewData = this.LoadProjectPlan(session, ganttCustomizedViewType, typeof(ActivityProjectPlanViewData)) as ActivityProjectPlanViewData;
            if (activityProjectPlanViewData != null)
            {
                activityProjectPlanViewData.GanttViewExportSettings = ganttViewExportSettings;
            }

            if (activityProjectPlanViewData.Activity != null && !this.IsTimeRangeSet(activityProjectPlanViewData.GanttViewExportSettings))
            {
                IEnumerable<ActivityViewData> allActivities =
                    activityProjectPlanViewData.Activity.WithChildren(a => a.ChildActivities.Items);
                InitTimeRange(activityProjectPlanViewData.GanttViewExportSettings, allActivities);
            }

            return this.CreateActivityProjectPlanViewModel(session, activityProjectPlanViewData);
        }

        /// <summary>
        /// For each project, loads its stereotype and sets the full hierarchy when the stereotype
        /// is found, then continues into the project's root activities.
        /// </summary>
        private void SetStereotypeHierarchyInAllActivityViewModels(RiaSession session, IEnumerable<ProjectRootViewModel> projectViewModels)
        {
            foreach (ProjectRootViewModel projectViewModel in projectViewModels)
            {
                IStereoType stereoType = EntityService.QueryEntity<IStereoType>(session, projectViewModel.StereoTypeId);

                if (stereoType != null)
                {
                    projectViewModel.StereoTypeHierarchy = stereoType.GetStereoTypeHierarchy(session);
                }

                this.SetStereotypeHierarchyInAllActivityViewModels(session, projectViewModel.RootActivities);
            }
        }

        /// <summary>
        /// Walks the activity tree depth-first. Each node costs one stereotype query, and nodes
        /// whose stereotype is not found keep their current hierarchy.
        /// </summary>
        private void SetStereotypeHierarchyInAllActivityViewModels(RiaSession session, IEnumerable<ActivityViewModel> activityViewModels)
        {
            foreach (ActivityViewModel activityViewModel in activityViewModels)
            {
                IStereoType stereoType = EntityService.QueryEntity<IStereoType>(session, activityViewModel.StereoTypeId);

                if (stereoType != null)
                {
                    activityViewModel.StereoTypeHierarchy = stereoType.GetStereoTypeHierarchy(session);
                }
                this.SetStereotypeHierarchyInAllActivityViewModels(session, activityViewModel.ChildActivities);
            }
        }

        /// <summary>
        /// Loads a fresh copy of a plan from the server: the tree query is run for the plan's
        /// runtime type and query id, and then all activities are queried through the Gantt chart
        /// service. Only the three plan types are accepted.
        /// </summary>
        private ViewData ReloadProjectPlan(RiaSession session, ViewData projectPlanViewData)
        {
            if (!(projectPlanViewData is ProjectPlanViewData)
                && !(projectPlanViewData is OrganizationPlanViewData)
                && !(projectPlanViewData is ActivityProjectPlanViewData))
            {
                throw new ArgumentException("Type of projectPlanViewData is not supported.");
            }

            // The plan's EntityId becomes the context entity for the activity query.
            object contextEntity = EntityService.QueryEntity(session, projectPlanViewData.EntityId);
            // The view data id is built from the runtime type's full name, so each plan kind is
            // queried with its own definition.
            var treeQueryViewDataId = new ViewDataId(projectPlanViewData.GetType().FullName);
            ViewData treeQueryViewData = TreeQueryServiceFactory.QueryViewData(session, treeQueryViewDataId, projectPlanViewData.QueryId, 0, null, null);

            return QueryAllActivities(session, contextEntity, treeQueryViewData);
        }

        /// <summary>
        /// Calls another model service by its full type name and operation name through the service
        /// factory. The tree query result is its only input, and the filter list is empty.
        /// </summary>
        private static ViewData QueryAllActivities(RiaSession session, object contextEntity, ViewData treeQueryViewData)
        {
            return ModelServiceFactory.ExecuteCommand(
                session,
                "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.GanttChartService",
                "QueryAllActivitiesForGanttChart",
                contextEntity,
                new[] {treeQueryViewData},
                Enumerable.Empty<RiaFramework.RiaFilter.Filter>());
        }

        /// <summary>
        /// Builds the plan for a customized view type by running the tree query under the
        /// customized view type's entity id and then querying all activities. Unlike
        /// ReloadProjectPlan, the customized view type itself is passed as the context entity.
        /// </summary>
        private ViewData LoadProjectPlan(
            RiaSession session,
            CustomizedViewType customizedViewType,
            Type projectPlanViewDataType)
        {
            //the id (project id, organizaton plan id, activity id) is the same for the customized view type and all associated instances

            //get project plan / organization plan / activity project plan with tabbed view
            ViewDataId viewDataId = new ViewDataId(projectPlanViewDataType.FullName);
            ViewData viewData = TreeQueryServiceFactory.QueryViewData(session, viewDataId, customizedViewType.GetEntityId(session), 0, null, null);

            return QueryAllActivities(session, customizedViewType, viewData);
        }

        /// <summary>
        /// Expands the project and each of its root activities, then recurses, so every level of
        /// the tree is opened.
        /// </summary>
        private void ExpandActivityAndChildViewModels(ProjectRootViewModel projectViewModel)
        {
            projectViewModel.IsExpanded = true;
            foreach (ActivityViewModel activityViewModel in projectViewModel.RootActivities)
            {
                activityViewModel.IsExpanded = true;
                this.ExpandActivityAndChildViewModels(activityViewModel);
            }

        }

        /// <summary>
        /// Sets IsExpanded on the node and on each child before recursing into that child.
        /// </summary>
        private void ExpandActivityAndChildViewModels(ActivityViewModel activityViewModel)
        {
            activityViewModel.IsExpanded = true;
            foreach (ActivityViewModel childActivityViewModel in activityViewModel.ChildActivities)
            {
                childActivityViewModel.IsExpanded = true;
                this.ExpandActivityAndChildViewModels(childActivityViewModel);
            }

        }

        /// <summary>
        /// Applies root-activity edits from a ProjectRootViewData to the project's single root
        /// activity. It converts the view data to an ActivityViewData, copies the values, saves,
        /// registers a revision and schedules when needed. Projects with zero or several root
        /// activities are ignored. Only MustCalculateActivity is considered; there is no
        /// parent-only branch.
        /// </summary>
        public ViewData ChangeRootActivity(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            if (contextEntity == null)
            {
                throw new ArgumentNullException("contextEntity");
            }

            Project project = contextEntity as Project;
            if (project == null)
            {
                throw new Exception("ContextEntity must be of type Project.");
            }

            ProjectRootViewData rootActivityViewData = inputViewDatas.OfType<ProjectRootViewData>().FirstOrDefault();
            if (rootActivityViewData == null)
            {
                throw new ArgumentException("First element of inputViewDatas must be of type ProjectRootViewData.");
            }

            // Ambiguous or empty roots end the call without any change.
            if (project.RootActivities.Count != 1)
            {
                return null;
            }

            Activity rootActivity = project.RootActivities.Single();

            Logger.Debug("Start ChangeRootActivity() ...");

            this.RiaSession = session;

            //save the original states for both the activity and its depending cildren
            DateTime originalActivityStartDate = rootActivity.StartDate;
            DateTime originalActivityEndDate = rootActivity.EndDate;
            // Built from the root view data's AdditionalValues with the entity's own values
            // filling the gaps, so that the shared copy logic can be used unchanged.
            ActivityViewData activityViewData = CreateActivityViewDataFromProjectRoot(rootActivityViewData, rootActivity);
            ActivityCalculationKind currentActivityCalculationKind = activityViewData.ActivityCalculationKind;

            //copy values from activityViewData entity
            CopyValuesFromViewDataToEntity(session, activityViewData, rootActivity, inputViewDatas);

            session.SaveOrUpdate(rootActivity);

            Ixtevo.Objectif.Components.CoreComponent.CoreServices.CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, rootActivity, false, true);

            // Only a change that affects scheduling leads to rescheduling. A change to percentage
            // done alone only saves the activity and registers the revision.
            if (this.MustCalculateActivity)
            {
                InitializeSchedulingCoreObjects(session, rootActivity.Project, rootActivity);

                this.ScheduleActivity(rootActivity, currentActivityCalculationKind);

                var projectScheduler = new ProjectScheduler(SchedulingCoreObjectsHandler);
                projectScheduler.ScheduleActivityDates(rootActivity, originalActivityStartDate, originalActivityEndDate);
            }
            Logger.Debug("... End ChangeRootActivity()");
            return null;
        }

        /// <summary>
        /// Builds an ActivityViewData from a project root view data by reflection. Each property
        /// that carries an attribute named DataMemberAttribute is filled from AdditionalValues when
        /// a key matches the property name. Otherwise it takes the value of the Activity property
        /// with the same name and type, if one exists. Keys that were consumed are removed from the
        /// new view data's AdditionalValues.
        /// </summary>
        private ActivityViewData CreateActivityViewDataFromProjectRoot(ProjectRootViewData projectRootViewData, Activity activity)
        {
            ActivityViewData activityViewData = new ActivityViewData();
            activityViewData.AdditionalValues = projectRootViewData.AdditionalValues;

            // Only public properties that carry an attribute whose type name is
            // DataMemberAttribute are filled. The match is by name alone, so any attribute class
            // with that name counts.
            foreach (PropertyInfo propertyInfo in typeof(ActivityViewData).GetProperties())
            {
                if (propertyInfo.GetCustomAttributes(false).Any(attr => attr.GetType().Name == "DataMemberAttribute"))
                {
                    //copy user defined properties from projectRoot to activity viewData
                    if (projectRootViewData.AdditionalValues.ContainsKey(propertyInfo.Name))
                    {
                        // SetValue throws when the stored value does not fit the property type.
                        // For example, a key StartDate holding a string would fail here.
                        propertyInfo.SetValue(activityViewData, projectRootViewData.AdditionalValues[propertyInfo.Name], null);
                        // The consumed key is removed so that it is not also treated as a
                        // user-defined column value later.
                        activityViewData.AdditionalValues.Remove(propertyInfo.Name);
                    }

                    //copy attributes from projectRoot to activity viewData
                    else
                    {
                        // The lookup needs both the same name and the same property type. A
                        // same-named Activity property of another type is skipped, and the view
                        // property keeps its default.
                        PropertyInfo activityPropertyInfo = typeof(Activity).GetProperty(propertyInfo.Name, propertyInfo.PropertyType);
                        if (activityPropertyInfo != null)
                        {
                            propertyInfo.SetValue(activityViewData, activityPropertyInfo.GetValue(activity, null), null);
                        }
                    }
                }
            }

            return activityViewData;
        }

        /// <summary>
        /// Root-activity counterpart of ChangeActivityAndSchedule. The handler is always built, the
        /// activity's own scheduling runs when flagged, and non-manual, scheduled roots are reset
        /// to AsSoonAsPossible and FixedDuration. A revision is registered and project scheduling
        /// then always runs against the original dates.
        /// </summary>
        public ViewData ChangeRootActivityAndSchedule(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            if (contextEntity == null)
            {
                throw new ArgumentNullException("contextEntity");
            }

            Project project = contextEntity as Project;
            if (project == null)
            {
                throw new Exception("ContextEntity must be of type Project.");
            }

            ProjectRootViewData rootActivityViewData = inputViewDatas.OfType<ProjectRootViewData>().FirstOrDefault();
            if (rootActivityViewData == null)
            {
                throw new ArgumentException("First element of inputViewDatas must be of type ProjectRootViewData.");
            }

            if (project.RootActivities.Count != 1)
            {
                return null;
            }

            Activity rootActivity = project.RootActivities.Single();

            Logger.Debug("Start ChangeRootActivityAndSchedule() ...");

            this.RiaSession = session;

            //save the original states for both the activity and its depending cildren
            DateTime originalActivityStartDate = rootActivity.StartDate;
            DateTime originalActivityEndDate = rootActivity.EndDate;
            ActivityViewData activityViewData = CreateActivityViewDataFromProjectRoot(rootActivityViewData, rootActivity);
            ActivityCalculationKind currentActivityCalculationKind = activityViewData.ActivityCalculationKind;

            //copy values from activityViewData entity
            CopyValuesFromViewDataToEntity(session, activityViewData, rootActivity, inputViewDatas);

            // Built unconditionally because project scheduling below always runs.
            InitializeSchedulingCoreObjects(session, rootActivity.Project, rootActivity);

            if (MustCalculateActivity)
            {
                this.ScheduleActivity(rootActivity, currentActivityCalculationKind);
            }

            // Runs after the root's own scheduling, so any restriction set during that scheduling
            // is replaced for roots that are not manually scheduled or unscheduled.
            if (rootActivity.SchedulingKind != ActivitySchedulingKind.ManualScheduling && rootActivity.SchedulingKind != ActivitySchedulingKind.NoScheduling)
            {
                rootActivity.Restriction = ActivityRestrictionKind.AsSoonAsPossible;
                rootActivity.CalculationMode = ActivityCalculationMode.FixedDuration;
            }

            //create revisions immediately (there is no other way to go)
            Ixtevo.Objectif.Components.CoreComponent.CoreServices.CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, rootActivity, false, true);

            //Schedule successors, update progress and update parent activities
            ProjectScheduler projectScheduler = new ProjectScheduler(this.SchedulingCoreObjectsHandler);
            projectScheduler.ScheduleActivityDates(rootActivity, originalActivityStartDate, originalActivityEndDate);

            Logger.Debug("... End ChangeRootActivityAndSchedule()");
            return null;
        }

        /// <summary>
        /// Writes user-defined property values for the changed grid columns. Each column key,
        /// without its surrounding brackets, names a value in AdditionalValues. The column's
        /// CustomizedViewAttribute supplies the property type. Columns without a value, without an
        /// attribute or without a property type are skipped.
        /// </summary>
        private void UpdateChangedUserDefinedProperties(RiaSession session, Activity activity, ActivityViewData activityViewData, IEnumerable<GridColumnViewData> changedColumns)
        {
            activity.GetElementContext();

            foreach (GridColumnViewData changedColumn in changedColumns)
            {
                string columnName = changedColumn.Key;
                // Bracketed keys lose their outer brackets. For example, "[Cost]" is looked up as
                // "Cost", while "Cost" is used as it is.
                if (columnName.StartsWith("[") && columnName.EndsWith("]"))
                {
                    columnName = columnName.Substring(1, (columnName.Length - 2));
                }

                if (activityViewData.AdditionalValues != null &&
                    activityViewData.AdditionalValues.TryGetValue(columnName, out object newValue))
                {
                    // The column's own EntityId leads to its attribute, which links to the
                    // stereotype property type to write.
                    CustomizedViewAttribute customizedViewAttribute = EntityService.QueryEntity<CustomizedViewAttribute>(session, changedColumn.EntityId);
                    if (customizedViewAttribute == null ||
                        customizedViewAttribute.StereoTypePropertyType == null)
                        continue;

                    UpdateUserDefinedProperty(session, activity, customizedViewAttribute.StereoTypePropertyType, newValue);
                }
            }
        }

        /// <summary>
        /// Writes one user-defined property of an activity. Write access is asserted first.
        /// Property types that do not belong to the activity's stereotype or one of its parents are
        /// ignored. A value equal to the type's default removes the property. Otherwise the value
        /// is parsed by type, and the property is created when missing and then set. Values that
        /// cannot be parsed throw a localized message.
        /// </summary>
        private void UpdateUserDefinedProperty(RiaSession session, Activity activity, IPropertyType propertyType, object newValue)
        {
            activity.AssertWriteAccessKind(session);

            // Property types defined on other stereotypes are ignored without any error.
            if (!activity.StereoType.IsStereotypeOrSubStereotypeOf(propertyType.Parent))
                return;

            // A null value becomes the empty string, so the default comparison and the empty-value
            // checks below also handle null.
            string newValueAsString = newValue == null ? string.Empty : newValue.ToString();
            string defaultValue = propertyType.GetPropertyTypeDefaultValueAsString();

            IProperty property =
                activity.AllProperties.FirstOrDefault(p => p.PropertyType == propertyType);
            // The comparison is ordinal and case-sensitive. A value that equals the default string
            // is never stored: an existing property is removed, and a missing one stays missing.
            if (newValueAsString.Equals(defaultValue))
            {
                //there is no property, nothing to do
                if (property != null)
                {
                    property.Remove();
                }
                return;
            }

            switch (propertyType.Type)
            {
                // bool.TryParse accepts "true" or "false" in any case, with surrounding
                // whitespace. Any other text throws a message naming the property.
                case PropertyTypeType.PTT_BOOLEANPROPERTY:
                    if (bool.TryParse(newValueAsString, out bool newBooleanValue))
                    {
                        if (property == null)
                        {
                            property = activity.CreateUserProperty(propertyType);
                        }
                        property.ValueAsBool = newBooleanValue;
                    }
                    else
                    {
                        throw new Exception($"_MESSAGE_|QueryServices_Exceptions_PropertyHasWrongFormat_BoolExpected|{propertyType.Name}");
                    }
                    break;
                // The enum value is matched by exact name. An unknown name leaves the property as
                // it is, without an error.
                case PropertyTypeType.PTT_ENUMPROPERTY:
                    if ((propertyType as IEnumPropertyType) != null)
                    {
                        IEnumPropertyTypeValue enumValue = ((IEnumPropertyType)propertyType).Values.FirstOrDefault(v => v.Name == newValueAsString);

                        if (enumValue != null)
                        {
                            if (property == null)
                            {
                                property = activity.CreateUserProperty(propertyType);
                            }
                            property.ValueAsEnumValue = enumValue;

                        }
                    }
                    break;
                case PropertyTypeType.PTT_NUMERICPROPERTY:
                    // Blank or whitespace-only input removes the property. Otherwise a whole
                    // number is required, parsed with the current culture.
                    if (string.IsNullOrWhiteSpace(newValueAsString))
                    {
                        if (property != null)
                        {
                            property.Remove();
                        }
                    }
                    else if (long.TryParse(newValueAsString, out long newLongValue))
                    {
                        if (property == null)
                        {
                            property = activity.CreateUserProperty(propertyType);
                        }
                        property.ValueAsLong = newLongValue;
                    }
                    else
                    {
                        throw new Exception($"_MESSAGE_|QueryServices_Exceptions_PropertyHasWrongFormat_NumberExpected|{propertyType.Name}");
                    }
                    break;
                case PropertyTypeType.PTT_DOUBLEPROPERTY:
                    // Only an empty string removes the property here; whitespace-only input goes
                    // to parsing instead. Parsing uses the current culture, so the decimal
                    // separator depends on the server's culture.
                    if (string.IsNullOrEmpty(newValueAsString))
                    {
                        if (property != null)
                        {
                            property.Remove();
                        }
                    }
                    else if (double.TryParse(newValueAsString, out double newNumberValue))
                    {
                        if (property == null)
                        {
                            property = activity.CreateUserProperty(propertyType);
                        }
                        property.ValueAsDouble = newNumberValue;
                    }
                    else
                    {
                        throw new Exception($"_MESSAGE_|QueryServices_Exceptions_PropertyHasWrongFormat_NumberExpected|{propertyType.Name}");
                    }
                    break;
                // These types are stored as strings without any format check.
                case PropertyTypeType.Decimal:
                case PropertyTypeType.PTT_STRINGPROPERTY:
                case PropertyTypeType.FilePath:
                case PropertyTypeType.PTT_TIMESPANPROPERTY:
                    // Do not check format here as it doesn't result in a bitmap/transaction conflict
                    if (property == null)
                    {
                        property = activity.CreateUserProperty(propertyType);
                    }
                    property.ValueAsString = newValueAsString;
                    break;
                // Empty input removes the property. Otherwise DateTime.TryParse with the current
                // culture decides whether the text is accepted.
                case PropertyTypeType.PTT_DATETIMEPROPERTY:
                case PropertyTypeType.PTT_DATEPROPERTY:
                    if (string.IsNullOrEmpty(newValueAsString))
                    {
                        if (property != null)
                        {
                            property.Remove();
                        }
                    }
                    else if (DateTime.TryParse(newValueAsString, out DateTime newDateTimeValue))
                    {
                        if (property == null)
                        {
                            property = activity.CreateUserProperty(propertyType);
                        }
                        property.ValueAsDateTime = newDateTimeValue;
                    }
                    else
                    {
                        throw new Exception($"_MESSAGE_|QueryServices_Exceptions_PropertyHasWrongFormat_DateTimeExpected|{propertyType.Name}");
                    }
                    break;
                // Any other property type is left unchanged.
                default:
                    break;
            }
        }

        /// <summary>
        /// Renders the plan to XPS through RenderProjectPlanAsXps and writes it to a new temporary
        /// file. The file is either the XPS bytes or their PDF conversion, depending on the
        /// selected file format. The result describes the written file. Errors are logged with
        /// their message and then rethrown.
        /// </summary>
        public ViewData ExportProjectPlan(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            var projectPlanExportDialogData =
                inputViewDatas.OfType<ProjectPlanExportDialogData>().FirstOrDefault();
            if (projectPlanExportDialogData == null)
            {
                throw new ArgumentException(
                    $"An inputViewData of type '{nameof(ProjectPlanExportDialogData)}' must be present.");
            }

            // The same document settings that RenderProjectPlanAsXps reads are turned into a model
            // here, so that the selected file format can be read.
            ProjectPlanExportDocumentSettingsModel exportDocumentSettingsModel =
                ViewModelFactory.CreateViewModel<ProjectPlanExportDocumentSettingsModel>(null, projectPlanExportDialogData.DocumentSettings);

            // The render call receives the same inputs, so the same plan is exported that would be
            // rendered directly.
            var renderResult = RenderProjectPlanAsXps(session, contextEntity, inputViewDatas, filter) as ProjectPlanRenderResultViewData;

            bool overwriteExistingFile = true;
            string tempDir = Path.GetTempPath();
            // Format "N" gives 32 hex digits without hyphens, so each export gets its own file
            // name in the temp folder.
            string fileName = Guid.NewGuid().ToString("N");

            try
            {
                FileInfo file;
                switch (exportDocumentSettingsModel.SelectedFileFormat)
                {
                    case ProjectPlanExportFileFormat.Xps:
                        file = new FileInfo(Path.Combine(tempDir, fileName) + ".xps");
                        if (file.Exists && !overwriteExistingFile)
                        {
                            return null;
                        }

                        // FileMode.Create creates the file or truncates an existing one before the
                        // XPS bytes are copied in.
                        using (var docStream = new MemoryStream(renderResult.DocumentByteArray))
                        using (var fileStream = new FileStream(file.FullName, FileMode.Create))
                        {
                            docStream.CopyTo(fileStream);
                        }

                        break;
                    case ProjectPlanExportFileFormat.Pdf:
                        file = new FileInfo(Path.Combine(tempDir, fileName) + ".pdf");
                        if (file.Exists && !overwriteExistingFile)
                        {
                            return null;
                        }

                        using (var fileStream = new FileStream(file.FullName, FileMode.Create))
                        {
                            // The XPS bytes are converted to PDF in memory and then copied into
                            // the file.
                            var byteArrayAsStreamPdf = PdfService.ConvertXpsToPdf(new MemoryStream(renderResult.DocumentByteArray));
                            byteArrayAsStreamPdf.CopyTo(fileStream);
                        }

                        break;

                    default:
                        throw new Exception("Error in GetProjectPlanFile: unknown SelectedFileFormat: " + Enum.GetName(typeof(ProjectPlanExportFileFormat), exportDocumentSettingsModel.SelectedFileFormat));
                }

                // FileInfo keeps the state it read earlier, so Refresh is needed before Exists and
                // Length reflect the file that was just written.
                file.Refresh();
                if (file.Exists)
                {
                    return new FileInfoViewData()
                    {
                        FilePath = file.FullName,
                        Name = file.Name,
                        FileSizeInBytes = file.Length
                    };
                }
            }
            catch (Exception e)
            {
                // Only the message is logged. The bare throw keeps the original stack trace for
                // the caller.
                _logger.Error(e.Message);
                throw;
            }

            return null;
        }

        /// <summary>
        /// Loads the stereotype for a new activity. A null id throws ArgumentNullException, and an
        /// id that no longer resolves throws a MultiUserException of kind EntityDeleted.
        /// </summary>
        private IStereoType CreateActivitySafeGetStereoType(RiaSession session, EntityId stereoTypeId)
        {
            if (stereoTypeId == null) throw new ArgumentNullException(nameof(stereoTypeId));

            var stereoType = EntityService.QueryEntity<IStereoType>(session, stereoTypeId);
            if (stereoType == null)
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityDeleted);
            }

            return stereoType;
        }

        /// <summary>
        /// Gives an activity a new stereotype. A project context is ignored, and an unchanged
        /// stereotype does nothing. Moving into or out of the milestone family reshapes the
        /// activity's dates, duration and workload, and the activity is then rescheduled. The
        /// current state is reset when the new stereotype brings a different state machine. An
        /// activity with children cannot become a milestone.
        /// </summary>
        public ViewData ChangeActivityStereoType(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            if (contextEntity == null)
            {
                throw new ArgumentNullException(nameof(contextEntity));
            }
            switch (contextEntity)
            {
                case Project _:
                    return null;

                case Activity activity:
                {
                    var activityViewData = inputViewDatas.OfType<ActivityViewData>().FirstOrDefault();
                    if (activityViewData == null)
                    {
                        throw new ArgumentException("First element of inputViewDatas must be of type ActivityViewData.");
                    }

                    Logger.Debug("Start ChangeActivityStereoType() ...");

                    RiaSession = session;

                    var stereoType = EntityService.QueryEntity<IStereoType>(session, activityViewData.StereoTypeId);
                    // Comparing with the stereotype already assigned avoids any save or reschedule
                    // when the type did not change.
                    if (stereoType == activity.StereoType)
                    {
                        return null;
                    }

                    bool isOldTypeMilestone = activity.StereoType.IsStereotypeOrSubStereotypeOf(MilestoneStereoTypeName);
                    bool isNewTypeMilestone = stereoType.IsStereotypeOrSubStereotypeOf(MilestoneStereoTypeName);
                    // Only a change from a non-milestone to a milestone is blocked for activities
                    // with children. A milestone that already has children passes this check.
                    if (!isOldTypeMilestone && isNewTypeMilestone && activity.ChildActivities.Count > 0)
                    {
                        throw new InvalidOperationException("_MESSAGE_|ActivityComponent_Exceptions_MilestoneCannotHaveSubActivities");
                    }
                    bool mustReScheduleWithSameMode = false;
                    // Becoming a milestone collapses the activity to zero duration and zero
                    // workload, with the end equal to the start.
                    if (!isOldTypeMilestone && isNewTypeMilestone)
                    {
                        mustReScheduleWithSameMode = true;
                        activity.Duration = 0L;
                        activity.Workload = 0L;
                        activity.EndDate = activity.StartDate;
                    }
                    else if (isOldTypeMilestone && !isNewTypeMilestone)
                    {
                        // Leaving the milestone family gives a default length of 8 hours
                        // (288,000,000,000 ticks) for the end date, duration and workload.
                        mustReScheduleWithSameMode = true;
                        activity.EndDate = activity.StartDate.AddHours(8);
                        activity.Duration = TimeSpan.FromHours(8).Ticks;
                        activity.Workload = TimeSpan.FromHours(8).Ticks;
                    }

                    var oldContextStateMachine = activity.StereoType.GetContextStateMachine(session, activity.Project);
                    var newContextStateMachine = stereoType.GetContextStateMachine(session, activity.Project);

                    // The state is reset only when the new stereotype has a context state machine
                    // whose id differs from the old one's, or when the old stereotype had none.
                    if (newContextStateMachine != null
                        && newContextStateMachine.Id != oldContextStateMachine?.Id)
                    {
                        activity.CurrentState = newContextStateMachine.GetInitialState();
                    }

                    // Assigned after the state machines are compared, because the old machine is
                    // looked up through the stereotype that is being replaced.
                    activity.StereoType = stereoType;

                    session.SaveOrUpdate(activity);

                    // Rescheduling runs only when the milestone status changed. The flush before
                    // it makes the saved values visible to the scheduling handler.
                    if (mustReScheduleWithSameMode)
                    {
                        session.Flush();
                        RescheduleActivity(session, activity);
                    }

                    Logger.Debug("... End ChangeActivityStereoType()");

                    break;
                }

                default:
                    throw new Exception("ContextEntity must be of type Activity.");
            }
            return null;
        }

        /// <summary>
        /// Reschedules an activity with its own handler: first the end date from the start, then
        /// project scheduling against the dates captured beforehand. It neither flushes nor reads
        /// the instance properties, which is why it can be static.
        /// </summary>
        public static void RescheduleActivity(RiaSession session, Activity activity)
        {
            SchedulingCoreObjectsHandler schedulingCoreObjectsHandler =
                new SchedulingCoreObjectsHandler(session, activity.Project, activity);
            DateTime originalActivityStartDate = activity.StartDate;
            DateTime originalActivityEndDate = activity.EndDate;

            // Workload is held constant unless the activity is in FixedDuration mode without
            // automatic scheduling. For example, FixedDuration with manual scheduling gives false,
            // while FixedDuration with automatic scheduling gives true.
            var isWorkloadConstant = activity.CalculationMode != ActivityCalculationMode.FixedDuration ||
                                     activity.SchedulingKind == ActivitySchedulingKind.AutomaticScheduling;

            SingleEndActivityDateScheduler singleEndActivityDateScheduler =
                new SingleEndActivityDateScheduler(
                    schedulingCoreObjectsHandler,
                    activity,
                    isWorkloadConstant);
            singleEndActivityDateScheduler.Schedule();

            ProjectScheduler projectScheduler = new ProjectScheduler(
                schedulingCoreObjectsHandler);
            projectScheduler.ScheduleActivityDates(
                activity,
                originalActivityStartDate,
                originalActivityEndDate);
        }

        /// <summary>
        /// Entry point for creating a child activity under an Activity context. It validates the
        /// arguments, delegates to the private CreateActivity and returns null.
        /// </summary>
        public ViewData CreateActivity(RiaSession session, object contextEntity,
                SimpleActivityViewData inputViewData,
                IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            if (contextEntity == null) throw new ArgumentNullException(nameof(contextEntity));
            if (inputViewData == null) throw new ArgumentException(nameof(inputViewData));

            var contextAsActivity = contextEntity as Activity;
            if (contextAsActivity == null) throw new ArgumentException("Context entity must be Activity.", nameof(contextEntity));

            CreateActivity(session, contextAsActivity, inputViewData);
            return null;
        }

        /// <summary>
        /// Creates a root activity in a Project context and returns the created-root info view
        /// data. The info states whether the project has exactly one root activity at that moment.
        /// </summary>
        public ViewData CreateRootActivity(RiaSession session, object contextEntity, SimpleActivityViewData inputViewData, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            if (contextEntity == null) throw new ArgumentNullException(nameof(contextEntity));
            if (inputViewData == null) throw new ArgumentException(nameof(inputViewData));

            var contextAsProject = contextEntity as Project;
            if (contextAsProject == null) throw new ArgumentException("Context entity must be Project.", nameof(contextEntity));

            var activity = CreateActivity(session, contextAsProject, inputViewData);

            var info = ViewDataServiceFactory.QueryViewData<CreatedRootActivityInfoViewData>(session, activity, 0);
            // Counted after creation, so this is true when the project's root activity collection
            // holds exactly one entry at this point.
            info.IsSingleRootActivity = contextAsProject.RootActivities.Count == 1;
            return info;
        }

        /// <summary>
        /// Builds, saves and schedules a new activity below a project or an activity. The
        /// stereotype is checked before the name. The start is set to today at the project's
        /// working-day start time, and milestones get zero length while other activities get 8
        /// hours. A default resource is attached before a flush and scheduling. Workload, costs and
        /// progress are then rolled up to the parents.
        /// </summary>
        private Activity CreateActivity(RiaSession session, IElement parentElement, SimpleActivityViewData inputViewData)
        {
            var stereoType = CreateActivitySafeGetStereoType(session, inputViewData.StereoTypeId);

            if (string.IsNullOrWhiteSpace(inputViewData.Name))
            {
                throw new Exception("Name of the new activity is not specified");
            }

            var parentProject = parentElement as Project;
            var parentActivity = parentElement as Activity;

            // Looked up here so the milestone test below can compare hierarchy ids.
            var milestoneStereoType = session.GetGlobalStereoTypeByName(MilestoneStereoTypeName);

            // The project comes either directly from a project parent or from the parent activity.
            var project = parentProject ?? parentActivity.Project;

            // Check if it's root activity (parent is project) 
            bool isChildActivity = parentActivity != null;

            // A child takes its earned-value settings from its parent. A root gets Undefined and
            // ActivityPercentageDone instead.
            var siblingActivities = isChildActivity ? parentActivity.ChildActivities : parentProject.RootActivities;
            EarnedValueActivityCalculationKind earnedValueCalculationKind =
                isChildActivity ? parentActivity.EarnedValueCalculationKind : EarnedValueActivityCalculationKind.Undefined;
            EarnedValueCalculationMode earnedValueCalculationMode =
                isChildActivity ? parentActivity.EarnedValueProgressCalculationKind : EarnedValueCalculationMode.ActivityPercentageDone;

            // This holds today's date at midnight, in local time.
            var defaultTimeOfDay = DateTime.Now.Date;
            // Adds only the time-of-day part of the project's working-day start. For example, a
            // start time of 08:00 gives today at 08:00.
            var now = defaultTimeOfDay.Add(project.DefaultWorkingDayStartTime.TimeOfDay);

            // The restriction date is the later of that start and the parent activity's start, so
            // a child is not restricted to begin before its parent.
            var restrictionDate = now;
            if (parentActivity != null && parentActivity.StartDate > now)
            {
                restrictionDate = parentActivity.StartDate;
            }

            // The position is one past the highest sibling position, or 0 with no siblings. For
            // example, siblings at positions 0, 1 and 4 give position 5.
            var newActivity = new Activity
            {
                Owner = parentActivity != null ? parentActivity : parentProject,
                Project = project,
                Name = inputViewData.Name,
                StereoType = stereoType,
                StartDate = now,
                RestrictionDate = restrictionDate,
                Restriction = ActivityRestrictionKind.StartNotEarlierThan,
                PercentageDone = 0,
                WorkloadUnit = WorkloadUnit.Undefined,
                IsStarted = false,
                IsFinished = false,
                ActualWorkTime = 0,
                CalculationMode = (project == null ? ActivityCalculationMode.FixedWorkload : project.DefaultActivityCalculationMode),
                DurationUnit = TimeUnit.Tick,
                SchedulingKind = project == null ? ActivitySchedulingKind.ManualScheduling : project.DefaultActivitySchedulingKind,
                EarnedValueCalculationKind = earnedValueCalculationKind,
                EarnedValueProgressCalculationKind = earnedValueCalculationMode,
                Position = (siblingActivities.Count == 0) ? 0 : (siblingActivities.Max(a => a.Position) + 1)
            };
            // Generated after construction because it is derived from the new activity.
            newActivity.Identifier = ActivityService.GenerateActivityIdentifier(session, newActivity);

            // The initial state comes from the state machine that applies to the new activity's
            // stereotype in its project.
            newActivity.CurrentState = newActivity.GetInitialState(session, newActivity.Project);

            // The OnCreated and then OnLoaded actions are not run now. They are registered to run
            // when the session's operation completes, which is after the saving and scheduling
            // below.
            session.BeforeOperationCompletedEvent += (sender, eventArgs) =>
            {
                ActionHandler.ExecuteActions(session, newActivity, null, InvokeType.OnCreated);
                ActionHandler.ExecuteActions(session, newActivity, null, InvokeType.OnLoaded);
            };

            // Saved before the milestone test and the length assignment. The dates, duration and
            // workload set below are part of the same session work.
            session.SaveOrUpdate(newActivity);

            // The prefix test counts the milestone stereotype and all of its sub-stereotypes as
            // milestones. For these the end equals the start.
            if (milestoneStereoType != null
                && stereoType.HierarchicalSuperStereotypeId.StartsWith(milestoneStereoType.HierarchicalSuperStereotypeId))
            {
                newActivity.EndDate = newActivity.StartDate;
            }
            else
            {
                // Other activities get 8 hours of remaining work time, duration and workload, with
                // the end date 8 hours after the start.
                newActivity.RemainingWorkTime = TimeSpan.FromHours(8).Ticks;
                newActivity.EndDate = newActivity.StartDate.AddHours(8);
                newActivity.Duration = TimeSpan.FromHours(8).Ticks;
                newActivity.Workload = TimeSpan.FromHours(8).Ticks;
            }

            var activityService = new ActivityService(session);
            // Adds one activity resource using the project's default working time per day, with
            // days as the unit.
            activityService.CreateActivityResource(newActivity, newActivity.Project.DefaultWorkingTimePerDay, TimeUnit.Day);

            // Flushed so that the scheduling handler built next works from the saved activity and
            // resource.
            session.Flush();
            var schedulingCoreObjectsHandler = new SchedulingCoreObjectsHandler(session, newActivity.Project, newActivity, false);

            // copy dates and schedule activity
            var scheduler = new SingleEndActivityDateScheduler(schedulingCoreObjectsHandler, newActivity, true);
            // Schedules the end date from the start with workload held constant. Project
            // scheduling then takes the new dates as the original range.
            scheduler.Schedule();
            var projectScheduler = new ProjectScheduler(schedulingCoreObjectsHandler);
            projectScheduler.ScheduleActivityDates(newActivity, newActivity.StartDate, newActivity.EndDate);
            // Adds the new activity's workload and costs to its parent activities.
            projectScheduler.AddUpWorkloadAndCostsToParentActivities(newActivity);

            // Recalculate progress for parents of changed activities
            ActivityProgressCalculator.RecalculateActivityProgressForParentHierarchy(newActivity.Parent);

            // Returned so that CreateRootActivity can query the created-root info for it.
            return newActivity;
        }
    }
}
