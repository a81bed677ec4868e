/*
 * Schedules a project's activity dates and rolls the results up through the activity hierarchy,
 * then optionally marks critical-path activities and free buffers. ScheduleActivityDates fetches
 * the changed activity, and for a root activity its unfinished children, and detects start
 * activities before calling Schedule. Schedule runs DoSchedule, which does a forward pass,
 * optional backward and second passes, and then post-processing on the ChangedActivities set. It
 * then calls CalculateBuffers if a cached app setting allows it. Project, session, network graph
 * and fetcher all come from the shared SchedulingCoreObjectsHandler given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Linq;
using log4net;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Calculators;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Extensions;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Fetchers;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Graphs;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoDiagrams;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using NHibernate;
using Activity = Ixtevo.Objectif.Components.EntityComponent.Entities.Activity;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Schedulers
{
    internal partial class ProjectScheduler
    {
        /// <summary>
        /// Used in <see cref="ScheduleParentActivities()"/> to Build a mapping of 
        /// activity-id -> project-plan-item (duration list).
        /// 
        /// Constant id of fixed summary activity start
        /// </summary>
        private const int FIXED_SUMMARY_ACTIVITY_START = 1;

        /// <summary>
        /// Used in <see cref="ScheduleParentActivities()"/> to Build a mapping of 
        /// activity-id -> project-plan-item (duration list).
        /// 
        /// Constant id of fixed summary activity end
        /// </summary>
        private const int FIXED_SUMMARY_ACTIVITY_END = 2;

        #region Properties and fields

        /// <summary>
        /// Read from the handler on every access and never cached here, so a project swapped in the
        /// handler is seen at once.
        /// </summary>
        private Project ScheduleBaseProject
        {
            get { return SchedulingCoreObjectsHandler.SchedulingBaseProject; }
        }

        /// <summary>
        /// Resolves to the handler's root pattern when it is non-null, otherwise to its root
        /// activity cast to IElement.
        /// </summary>
        private IElement RootElement => SchedulingCoreObjectsHandler.RootPattern ?? 
            (IElement) SchedulingCoreObjectsHandler.RootActivity;

        private ISession NHibernateSession => SchedulingCoreObjectsHandler.NHibernateSession;

        /// <summary>
        /// The activities changed by this scheduling (to be recalculated).
        /// </summary>
        private ISet<Activity> ChangedActivities { get; set; }

        /// <summary>
        /// The network plan graph for the scheduling.
        /// </summary>
        private IncidenceListsGraph<Activity, ControlFlow> NetworkPlan => SchedulingCoreObjectsHandler.NetworkPlan;
        /// <summary>
        /// Assigned only in the constructor; every other property of this class delegates to it.
        /// </summary>
        private SchedulingCoreObjectsHandler SchedulingCoreObjectsHandler { get; set; }

        private ProjectSchedulingMode _projectSchedulingMode;
        /// <summary>
        /// Set in ScheduleActivityDates when the activity's original finish date equals the
        /// handler's EndDate. A null original finish becomes DateTime.MinValue, so it forces the
        /// calculation only if EndDate is also MinValue.
        /// </summary>
        private bool _forceProjectFinishDateCalculation = false;
        private bool _forceProjectStartDateCalculation = false;
        /// <summary>
        /// Static cache of the CriticalPathCalculation setting, shared by every instance; null
        /// until IsCritPathCalculationEnabled first runs, then fixed for the process lifetime.
        /// </summary>
        private static bool? _criticalPathCalculationEnabled;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="schedulingCoreObjectHandler"></param>
        internal ProjectScheduler(SchedulingCoreObjectsHandler schedulingCoreObjectHandler)
        {
            SchedulingCoreObjectsHandler = schedulingCoreObjectHandler;
            // Starts empty; DoSchedule runs its flag, cost and parent post-processing only once
            // the scheduling passes have added entries.
            ChangedActivities = new HashSet<Activity>();
        }

        #endregion

        /// <summary>
        /// Schedules the specified activity with a fresh fetch of this activity and its child activities
        /// </summary>
        /// <param name="changedActivity">The activity whos network-plan will be used as the basis for
        /// the scheduling</param>
        public void ScheduleActivityDates(Activity changedActivity, DateTime? originalActivityStartDate,
            DateTime? originalActivityFinishDate)
        {
            var stopwatch = Stopwatch.StartNew();

            // The changed activity is fetched before anything else, so the start detection and
            // passes below work on the data loaded here.
            FetchActivity(changedActivity, true);

            _logger.InfoFormat("FetchActivity: {0} s", stopwatch.Elapsed.TotalSeconds);

            // For a root activity, each unfinished child is also fetched (with false) and
            // start-detected, in HierarchicalOwnerId order; finished children are skipped.
            if (IsRoot(changedActivity))
            {
                foreach (var activity in changedActivity.ChildActivities.Where(a => !a.IsFinished)
                    .OrderBy(a => a.HierarchicalOwnerId))
                {
                    FetchActivity(activity, false);
                    DetectStartActivity(activity);
                }
            }

            _logger.InfoFormat("FetchActivities for root: {0} s", stopwatch.Elapsed.TotalSeconds);

            // The changed activity's own start detection runs after any children have been
            // handled.
            DetectStartActivity(changedActivity);

            _logger.InfoFormat("DetectStartActivity: {0} s", stopwatch.Elapsed.TotalSeconds);

            _forceProjectFinishDateCalculation = originalActivityFinishDate.GetValueOrDefault() == SchedulingCoreObjectsHandler.EndDate;

            // Passes a single (id, original start date) pair, so the passes know the changed
            // activity's start before this edit.
            Schedule(changedActivity,
                new KeyValuePair<long, DateTime?>(changedActivity.Id, originalActivityStartDate)
            );

            stopwatch.Stop();

            _logger.InfoFormat("ProjectScheduler.ScheduleActivityDates: {0:0.00} s",
                stopwatch.Elapsed.TotalSeconds);
            _logger.InfoFormat("==============================================");
        }

        /// <summary>
        /// Adds up the workload and costs from an activity with changed workload and recursively up through
        /// the hierarchy of activities.
        /// </summary>
        /// <param name="activityWithChangedWorkload">The activity with changed workload for wich to add up 
        /// the workload and costs from.</param>
        public void AddUpWorkloadAndCostsToParentActivities(Activity activityWithChangedWorkload)
        {
            FetchActivity(activityWithChangedWorkload, true);
            // Only the one activity's leaf costs are recomputed, in the same order as DoSchedule's
            // post-processing (leaf costs, then parents); no date passes or buffer calculation run
            // here.
            ReCalculateLeafActivityCosts(new Activity[] { activityWithChangedWorkload });

            ScheduleParentActivities();
        }

        /// <summary>
        /// Schedule the project, given the left schedule date
        /// </summary>
        /// <param name="changedActivity"></param>
        /// <param name="originalActivityStartDates">Tuples of (id, startdate)</param>
        private void Schedule(Activity changedActivity = null, params KeyValuePair<long, DateTime?>[] originalActivityStartDates)
        {
            // Two stopwatches: this one measures the whole call for the final log and server
            // message, the other is restarted for each phase.
            var stopwatchStart = Stopwatch.StartNew();
            var stopwatch = Stopwatch.StartNew();
            _logger.Info("Schedule - DoSchedule...");
            DoSchedule(changedActivity, originalActivityStartDates);
            stopwatch.Stop();
            _logger.InfoFormat("Schedule - DoSchedule: {0} s", stopwatch.Elapsed.TotalSeconds);

            // Buffers and critical-path flags are recalculated only when the cached
            // CriticalPathCalculation setting is true, which includes a missing or unreadable
            // setting.
            if (IsCritPathCalculationEnabled())
            {
                stopwatch.Restart();
                CalculateBuffers();
                stopwatch.Stop();
                _logger.InfoFormat("Schedule - CalculateBuffers: {0} s", stopwatch.Elapsed.TotalSeconds);
            }

            stopwatchStart.Stop();
            _logger.InfoFormat("Schedule - Complete: {0} s", stopwatchStart.Elapsed.TotalSeconds);
            // Reports the total time to the client session as an info message, formatted to two
            // decimals.
            SchedulingCoreObjectsHandler.RiaSession.AddServerMessage(
                RiaFramework.RiaServiceInterface.MessageType.Info,
                $"ProjectScheduler.Schedule: {stopwatchStart.Elapsed.TotalSeconds:0.00} s");
        }

        private void DoSchedule(Activity changedActivity, params KeyValuePair<long, DateTime?>[] originalActivityStartDates)
        {
            // Nothing is scheduled when the graph has no start vertices and the changed activity
            // is not automatically scheduled; a null changedActivity never takes this exit.
            if (NetworkPlan.StartVertices.Count == 0 && changedActivity != null &&
                changedActivity.SchedulingKind != ActivitySchedulingKind.AutomaticScheduling)
                return;

            ScheduleForwardFirstPass(changedActivity, originalActivityStartDates);
            // With no output incidence lists after the forward pass, the method returns before the
            // ChangedActivities post-processing as well.
            if (NetworkPlan.OutputIncidenceLists.Count == 0)
                return;

            if (IsBackwardScheduling(ScheduleBaseProject))
            {
                // The backward first pass returns a bool despite the variable name; only a true
                // result triggers the forward second pass.
                var changedActivityIds = ScheduleBackwardFirstPass(changedActivity);
                if (changedActivityIds)
                {
                    var changedByPullDown = ScheduleForwardSecondPass(changedActivity);
                    // The backward second pass runs only for activities the forward second pass
                    // reports, passed as an array.
                    if (changedByPullDown.Any())
                        ScheduleBackwardSecondPass(changedActivity, changedByPullDown.ToArray());
                }
            }

            if (ChangedActivities.Count > 0)
            {
                // Restricted flags are set first, then leaf costs recomputed, then parents
                // scheduled, each over the activities the passes collected.
                SetRestrictedFlags(ChangedActivities);
                ReCalculateLeafActivityCosts(ChangedActivities);
                ScheduleParentActivities();
            }
        }

        private static bool IsCritPathCalculationEnabled()
        {
            if (_criticalPathCalculationEnabled.HasValue)
                return _criticalPathCalculationEnabled.Value;
            try
            {
                // Reads the CriticalPathCalculation key from the application's appSettings as a
                // bool.
                var reader = new AppSettingsReader();
                _criticalPathCalculationEnabled = (bool)reader.GetValue("CriticalPathCalculation", typeof(bool));
                return _criticalPathCalculationEnabled.Value;
            }
            catch
            {
                // Any failure, such as a missing key or a value that is not a bool, enables the
                // calculation and caches true, so the read is not retried.
                _criticalPathCalculationEnabled = true;
                return true;
            }
        }

        /// <summary>
        /// Calculate the buffer between the node and the end of the latest path..
        /// </summary>
        private void CalculateBuffers()
        {
            var stopwatch = Stopwatch.StartNew();
            // Builds a separate NetworkPlan over the whole project, distinct from the NetworkPlan
            // graph property used by the scheduling passes.
            var networkPlan = BuildProjectNetworkPlan(NHibernateSession, ScheduleBaseProject,
                SchedulingCoreObjectsHandler.ProjectPlanBranchFetcher);
            stopwatch.Stop();
            _logger.InfoFormat("------> CalculateBuffers - BuildProjectNetworkPlan: {0} ms", stopwatch.Elapsed.TotalMilliseconds);
            
            stopwatch.Restart();
            // Replaces the plan with the calculated one; critical edges and node FreeBuffer values
            // are read from this result.
            networkPlan = (new NetworkCalculationService()).CalculateNetworkPlan(networkPlan, false);
            stopwatch.Stop();
            _logger.InfoFormat("------> CalculateBuffers - CalculateNetworkPlan: {0} ms", stopwatch.Elapsed.TotalMilliseconds);

            stopwatch.Restart();
            var nonFixedSummaryActivities = new HashSet<Activity>();
            var activitiesOnCriticalPath = new HashSet<long>();

            // Each node sets IsCriticalPath and FreeBuffer on its activity and pushes the critical
            // flag up through automatic parents.
            foreach (var networkNode in networkPlan.Nodes)
            {
                if (networkNode.IsVirtual)
                    continue;

                // Start parts of fixed summary activities are skipped so each such activity is
                // handled only through its other node.
                if (networkNode.PartIndex == FIXED_SUMMARY_ACTIVITY_START)
                    continue; // Ignore, all information is gathered in the end.

                var activity = networkNode.MappedObject as Activity;
                // Nodes not mapped to an activity, and activities without a parent, get no flags
                // or buffer here.
                if (activity == null || activity.Parent == null)
                    continue;

                if (networkNode.IsFinished)
                {
                    activity.FreeBuffer = 0;
                    activity.IsCriticalPath = false;
                    continue;
                }

                // A milestone is critical only if a critical chain reaches a non-milestone
                // critical activity both forward and backward; any other activity needs one
                // critical outgoing edge.
                var isCritPath = NodeIsMilestone(networkNode)
                    ? IsMilestoneOnCriticalPath(networkPlan, networkNode, true) &&
                      IsMilestoneOnCriticalPath(networkPlan, networkNode, false)
                    : IsActivityOnCriticalPath(networkPlan, networkNode);

                activity.IsCriticalPath = isCritPath;
                // Only critical activities with child activities are recorded, so the parent walk
                // of a later node stops on them.
                if (isCritPath && activity.GetChildActivities(SchedulingCoreObjectsHandler.ProjectPlanBranchFetcher).Count() > 0)
                    activitiesOnCriticalPath.Add(activity.Id);
                    
                var parent = activity.Parent;
                // Example: A under automatic summary S under root R. If A is critical, S is set
                // true and recorded, and the walk stops before R. A later non-critical sibling
                // then stops at S, so S stays true. If the sibling came first, S is set false and
                // A later sets it true.
                while (parent != null)
                {
                    if (activitiesOnCriticalPath.Contains(parent.Id))
                        break;
                    parent.IsCriticalPath = isCritPath;
                    if (isCritPath)
                        activitiesOnCriticalPath.Add(parent.Id);
                    // A parent that is not automatically scheduled still gets the flag, but the
                    // walk does not pass above it.
                    if (parent.SchedulingKind != ActivitySchedulingKind.AutomaticScheduling)
                        break;
                    parent = parent.Parent;
                    // Root activities are never updated by this walk.
                    if (parent != null && parent.IsRootActivity())
                        break;
                }

                activity.FreeBuffer = (long)networkNode.FreeBuffer;

                // Each unfinished automatic parent is collected once; a finished one gets zero
                // buffer and is not critical.
                if (activity.Parent != null && activity.Parent.SchedulingKind == ActivitySchedulingKind.AutomaticScheduling &&
                    !nonFixedSummaryActivities.Contains(activity.Parent))
                {
                    if (activity.Parent.IsFinished)
                    {
                        activity.Parent.FreeBuffer = 0;
                        activity.Parent.IsCriticalPath = false;
                    }
                    else
                        nonFixedSummaryActivities.Add(activity.Parent); // Store a mapping of non-fixed <summary-activities>.
                }

            }

            if (nonFixedSummaryActivities.Count > 0)
            {
                var projectStartDate = ScheduleBaseProject.RootActivities.Min(a => a.StartDate);
                new ProjectWorkingDayCalculator(ScheduleBaseProject, NHibernateSession);

                // Excludes virtual and fixed-start nodes. ToDictionary throws on a duplicate key,
                // so each remaining node must map to a distinct activity.
                var activityToNode = networkPlan.Nodes
                    .Where(n => !n.IsVirtual && !n.IsFixedStart)
                    .ToDictionary(n => n.MappedObject as Activity, n => n);

                // Deepest summaries first, by comma count in HierarchicalOwnerId: "a,b,c" (two
                // commas) comes before "a,b" (one), so nested summary buffers are set before
                // parents take their minimum.
                foreach (var nonFixedSummaryActivity in nonFixedSummaryActivities.OrderByDescending(sa =>
                             sa.HierarchicalOwnerId.Count(c => c == ',')))
                {
                    // A child counts if it is itself a collected summary or a fixed summary, or if
                    // it has a node none of whose real outgoing edges leads into this summary's
                    // subtree. Children without a node are excluded.
                    var fixedSummayActivity = nonFixedSummaryActivity.GetChildActivities(SchedulingCoreObjectsHandler.ProjectPlanBranchFetcher).Where(a =>
                    {
                        if (nonFixedSummaryActivities.Contains(a))
                            return true;
                        if (ActivityIsFixedSummary(SchedulingCoreObjectsHandler.ProjectPlanBranchFetcher, a))
                            return true;

                        if (!activityToNode.TryGetValue(a, out var node))
                            return false;
                        foreach (var edge in node.OutgoingEdges)
                        {
                            if (edge.Target == null || edge.Target.IsVirtual)
                                continue;
                            // Walks the target's ancestors; reaching the current summary means the
                            // child only feeds a successor inside it.
                            var targetParent = ((Activity)edge.Target.MappedObject).Parent;

                            while (targetParent != null)
                            {
                                if (targetParent == nonFixedSummaryActivity)
                                    return false;
                                targetParent = targetParent.Parent;
                            }
                        }

                        return true;
                    });

                    if (!fixedSummayActivity.Any())
                    {
                        // A summary with no counting child gets a zero buffer.
                        nonFixedSummaryActivity.FreeBuffer = 0;
                        continue;
                    }

                    // Otherwise its buffer is the smallest FreeBuffer among the counting children.
                    nonFixedSummaryActivity.FreeBuffer = fixedSummayActivity.Min(a => a.FreeBuffer);
                }
            }

            stopwatch.Stop();
            _logger.InfoFormat("------> CalculateBuffers - Mark CritPath: {0} ms", stopwatch.Elapsed.TotalMilliseconds);
        }

        private static bool IsActivityOnCriticalPath(NetworkPlan networkPlan, NetworkNode node)
        {
            // Virtual nodes count as critical, so a critical edge into a virtual node satisfies
            // the milestone checks that call this method.
            if (node.IsVirtual)
                return true;

            if (!(node.MappedObject is Activity))
                return false;

            // An activity with no outgoing edges, or none critical, is not on the critical path.
            return node.OutgoingEdges.Any(e => e.IsCritical);
        }

        private static bool IsMilestoneOnCriticalPath(NetworkPlan networkPlan, NetworkNode node, bool forward)
        {
            if (node == null)
                return false;

            if (forward)
            {
                // Forward search: follows critical outgoing edges until it reaches a non-milestone
                // target that is itself critical, recursing only through milestone targets.
                var criticalEdges = node.OutgoingEdges.Where(e => e.IsCritical);

                if (!criticalEdges.Any())
                    return false;

                if (criticalEdges.Any(e => !NodeIsMilestone(e.Target) && IsActivityOnCriticalPath(networkPlan, e.Target)))
                    return true;

                return criticalEdges.Any(e => NodeIsMilestone(e.Target) && IsMilestoneOnCriticalPath(networkPlan, e.Target, forward));
            }

            // Backward search over critical incoming edges: a critical non-milestone source
            // succeeds, otherwise it recurses into every source, milestone or not.
            var criticalEdges2 = node.IncomingEdges.Where(e => e.IsCritical);
            if (!criticalEdges2.Any())
                return false;

            if (criticalEdges2.Any(e => !NodeIsMilestone(e.Source) && IsActivityOnCriticalPath(networkPlan, e.Source)))
                return true;

            return criticalEdges2.Any(e => IsMilestoneOnCriticalPath(networkPlan, e.Source, forward));
        }

        private static bool NodeIsMilestone(NetworkNode node)
        {
            if (node == null)
                return false;
            // Nodes with a negative Id are never treated as milestones.
            if (node.Id < 0)
                return false;
            var activity = node.MappedObject as Activity;
            return activity != null && activity.IsMilestone();
        }

        private NetworkPlan BuildProjectNetworkPlan(ISession session, Project project, ProjectPlanBranchFetcher projectPlanBranchFetcher)
        {
            var stopwatch = Stopwatch.StartNew();
            // A project without root activities yields null rather than an empty plan.
            if (!project.RootActivities.Any())
                return null;

            // The start is the earliest start and the end the latest end across all root
            // activities; every context shares these and one working-day calculator.
            var projectStartDate = project.RootActivities.Min(a => a.StartDate);
            stopwatch.Stop();
            _logger.InfoFormat("-----------> BuildProjectNetworkPlan - projectStartDate: {0} ms", stopwatch.Elapsed.TotalMilliseconds);

            stopwatch.Restart();
            var projectEndDate = project.RootActivities.Max(a => a.EndDate);
            stopwatch.Stop();
            _logger.InfoFormat("-----------> BuildProjectNetworkPlan - projectEndDate: {0} ms", stopwatch.Elapsed.TotalMilliseconds);

            stopwatch.Restart();
            var networkPlan = new NetworkPlan();
            stopwatch.Stop();
            _logger.InfoFormat("-----------> BuildProjectNetworkPlan - new NetworkPlan: {0} ms", stopwatch.Elapsed.TotalMilliseconds);

            stopwatch.Restart();
            var workingDayCalculator = new ProjectWorkingDayCalculator(project, session);
            stopwatch.Stop();
            _logger.InfoFormat("-----------> BuildProjectNetworkPlan - new ProjectWorkingDayCalculator: {0} ms", stopwatch.Elapsed.TotalMilliseconds);

            stopwatch.Restart();
            foreach (Activity rootActivity in project.RootActivities)
            {
                var networkPlanContext = new NetworkPlanContext(rootActivity, projectStartDate, projectEndDate, workingDayCalculator);
                // Each root activity's subtree is added to the same plan through its own context.
                FillNetworkPlanWithDataBasedOnEntity(session, projectPlanBranchFetcher, networkPlanContext, networkPlan);
            }

            stopwatch.Stop();
            _logger.InfoFormat("-----------> BuildProjectNetworkPlan - FillNetworkPlanWithDataBasedOnEntity: {0} ms", stopwatch.Elapsed.TotalMilliseconds);

            stopwatch.Restart();
            // Project-level control flows are added only after every root activity has been added
            // to the plan.
            AddProjectControlFlowsToNetworkPlan(project, projectStartDate, projectEndDate, workingDayCalculator, networkPlan);
            stopwatch.Stop();
            _logger.InfoFormat("-----------> BuildProjectNetworkPlan - AddProjectControlFlowsToNetworkPlan: {0} ms", stopwatch.Elapsed.TotalMilliseconds);

            return networkPlan;
        }
    }
}
