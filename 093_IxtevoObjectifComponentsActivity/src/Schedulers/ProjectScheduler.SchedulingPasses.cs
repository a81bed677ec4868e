/*
 * Drives a rescheduling run over a set of changed activities and holds the passes it uses.
 * ScheduleActivityDates fetches the changed activities and schedules those changed parents that
 * have no changed child. It then runs Schedule, rebuilds leaf costs and rolls dates up through
 * ScheduleParentActivities. Its two force flags are read by ScheduleForwardFirstPass and
 * ScheduleBackwardFirstPass, which may move the project start or finish and add ASAP or ALAP
 * vertices before scheduling. SetRestrictedFlags and IsControlFlowRestrictionFailed mark
 * activities whose restriction clashes with incoming control flows or with non-automatic parents.
 * State is shared through _projectSchedulingMode, ChangedActivities, NetworkPlan and
 * SchedulingCoreObjectsHandler's start and end dates.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using log4net;

using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Calculators;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Extensions;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Graphs;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Utils;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Fetchers;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Schedulers
{
    internal partial class ProjectScheduler
    {
        #region Public Methods

        /// <summary>
        /// Runs a full ScheduleActivityDates in Reschedule mode, then folds the given activities
        /// into ChangedActivities and rolls parent dates up once more.
        /// </summary>
        public void RescheduleActivityDates(IEnumerable<Activity> activitiesToReschedule)
        {
            // The mode is kept in a field, so both the roll-up inside ScheduleActivityDates and
            // the one at the end of this method run in Reschedule mode.
            _projectSchedulingMode = ProjectSchedulingMode.Reschedule;
            ScheduleActivityDates(activitiesToReschedule);
            // Must come before the union below; otherwise every given activity would already be in
            // ChangedActivities and none would get this second cost rebuild.
            ReCalculateLeafActivityCosts(activitiesToReschedule.Where(a => !ChangedActivities.Contains(a)));
            ChangedActivities.UnionWith(activitiesToReschedule);
            this.ScheduleParentActivities();
        }

        /// <summary>
        /// Fetches, schedules and rolls up dates and costs for the given activities, logging the
        /// time of each stage in milliseconds.
        /// </summary>
        public void ScheduleActivityDates(IEnumerable<Activity> changedActivities)
        {
            var timer = new Stopwatch();
            timer.Start();

            // Only the first activity in HierarchicalOwnerId order is fetched with fetchFull true;
            // every later one is fetched with false.
            var fetchFull = true;
            foreach (var changedActivity in changedActivities.OrderBy(a => a.HierarchicalOwnerId))
            {
                this.FetchActivity(changedActivity, fetchFull);
                fetchFull = false;
                DetectStartActivity(changedActivity);
            }
            // Setting both flags makes the next forward and backward first passes recompute the
            // project start and finish unconditionally.
            _forceProjectStartDateCalculation = true;
            _forceProjectFinishDateCalculation = true;

            timer.Stop();
            _logger.InfoFormat("ScheduleActivityDates - FetchActivity: {0} ms", timer.Elapsed.TotalMilliseconds);

            timer.Restart();
            // ToList takes a snapshot of the changed parents and roots before any of them are
            // scheduled.
            foreach (var changedActivity in changedActivities.Where(a => IsParent(a) || IsRoot(a)).ToList())
            {
                // Only the innermost changed parents are scheduled here: if parent P and its child
                // C both changed, P is skipped, since the any-child test finds C.
                if (!changedActivities.Any(a => a.IsChildOf(changedActivity)))
                {
                    var scheduler = new ParentActivityDateScheduler(SchedulingCoreObjectsHandler, changedActivity);
                    // The scheduler's result is persisted only when Schedule reports true.
                    if (scheduler.Schedule())
                    {
                        this.PersistActivity(scheduler);
                    }
                }
            }

            timer.Stop();
            _logger.InfoFormat("ScheduleActivityDates - Schedule Changed ParentActivities: {0} ms", timer.Elapsed.TotalMilliseconds);

            timer.Restart();

            // Runs after the changed parents are scheduled, so the network pass sees their new
            // dates.
            Schedule();
            timer.Stop();
            _logger.InfoFormat("ScheduleActivityDates - Schedule: {0} ms", timer.Elapsed.TotalMilliseconds);

            timer.Restart();
            ReCalculateLeafActivityCosts(changedActivities);
            timer.Stop();
            _logger.InfoFormat("ScheduleActivityDates - ReCalculateLeafActivityCosts: {0} ms", timer.Elapsed.TotalMilliseconds);

            timer.Restart();
            this.ScheduleParentActivities();
            timer.Stop();
            _logger.InfoFormat("ScheduleActivityDates - ScheduleParentActivities: {0} ms", timer.Elapsed.TotalMilliseconds);
        }


        #endregion Public Methods

        #region Static Methods

        internal static bool IsBackwardSchedulingFromBegin(Project scheduleBaseProject)
        {
            return scheduleBaseProject.SchedulingDirection == Ixtevo.Objectif.Components.EntityComponent.EntityEnums.SchedulingDirection.BackwardFromBegin;
        }

        internal static bool IsBackwardScheduling(Project scheduleBaseProject)
        {
            // Both BackwardFromBegin and BackwardFromEnd count as backward scheduling.
            return IsBackwardSchedulingFromBegin(scheduleBaseProject)
                || IsBackwardSchedulingFromEnd(scheduleBaseProject);
        }

        /// <summary>
        /// True only for Forward; it is not the negation of IsBackwardScheduling for any direction
        /// value that is neither Forward nor one of the two backward values.
        /// </summary>
        internal static bool IsForwardScheduling(Project scheduleBaseProject)
        {
            return scheduleBaseProject.SchedulingDirection == Ixtevo.Objectif.Components.EntityComponent.EntityEnums.SchedulingDirection.Forward;
        }

        internal static bool IsBackwardSchedulingFromEnd(Project scheduleBaseProject)
        {
            return scheduleBaseProject.SchedulingDirection == Ixtevo.Objectif.Components.EntityComponent.EntityEnums.SchedulingDirection.BackwardFromEnd;
        }
        #endregion Static Methods

        #region Private Methods


        /// <summary>
        /// Sets RestrictionNotPossible for the changed activities, their descendants and their
        /// direct successors outside that set, based on incoming control flows and on the bounds of
        /// non-automatic parents.
        /// </summary>
        private void SetRestrictedFlags(IEnumerable<Activity> changedActivities)
        {
            // Descendants join the set, so a changed parent also re-evaluates every activity below
            // it.
            changedActivities = changedActivities.Union(changedActivities
                .SelectMany(a => SchedulingCoreObjectsHandler.GetChildActivitiesRecursive(a)).Distinct());

            foreach (var changedActivity in changedActivities.ToList())
            {
                // Only these four restriction kinds are checked against incoming control flows;
                // any other kind has its flag cleared.
                switch (changedActivity.Restriction)
                {
                    case Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ActivityRestrictionKind.AsSoonAsPossible:
                    case Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ActivityRestrictionKind.AsLateAsPossible:
                    case Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ActivityRestrictionKind.MustStartOn:
                    case Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ActivityRestrictionKind.MustFinishOn:
                        // An activity without an input incidence list has no predecessors, so
                        // nothing can violate its restriction.
                        if (SchedulingCoreObjectsHandler.NetworkPlan.InputIncidenceLists.ContainsKey(changedActivity))
                        {
                            var inputControlFlows = SchedulingCoreObjectsHandler.NetworkPlan.InputIncidenceLists[changedActivity].Values
                                .SelectMany(list => list).ToList();

                            changedActivity.RestrictionNotPossible = inputControlFlows
                                .Any(cf => IsControlFlowRestrictionFailed(changedActivity, cf));
                        }
                        else
                        {
                            changedActivity.RestrictionNotPossible = false;
                        }
                        break;
                    default:
                        changedActivity.RestrictionNotPossible = false;
                        break;
                }

                // Successors already in the set are skipped because the outer loop handles them
                // itself.
                if (SchedulingCoreObjectsHandler.NetworkPlan.OutputIncidenceLists.ContainsKey(changedActivity))
                {
                    foreach (var output in SchedulingCoreObjectsHandler.NetworkPlan.OutputIncidenceLists[changedActivity].Values
                        .SelectMany(list => list)
                        .ToList()
                        .Where(cf => !changedActivities.Contains(cf.TargetActivity)))
                    {
                        if (SchedulingCoreObjectsHandler.NetworkPlan.InputIncidenceLists.ContainsKey(output.TargetActivity))
                        {
                            // Unlike in the switch above, a successor with another restriction
                            // kind keeps whatever flag it had.
                            if (output.TargetActivity.Restriction == Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ActivityRestrictionKind.AsSoonAsPossible
                                || output.TargetActivity.Restriction == Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ActivityRestrictionKind.AsLateAsPossible
                                || output.TargetActivity.Restriction == Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ActivityRestrictionKind.MustStartOn
                                || output.TargetActivity.Restriction == Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ActivityRestrictionKind.MustFinishOn)
                            {
                                var inputControlFlows = SchedulingCoreObjectsHandler.NetworkPlan.InputIncidenceLists[output.TargetActivity].Values
                                    .SelectMany(list => list).ToList();

                                output.TargetActivity.RestrictionNotPossible = inputControlFlows
                                    .Any(cf => IsControlFlowRestrictionFailed(output.TargetActivity, cf));
                            }
                        }
                    }
                }

                // The parent bounds are checked only when the control flows have not already
                // flagged the activity.
                if (!changedActivity.RestrictionNotPossible)
                {
                    // Parents that are not automatically scheduled keep their own dates, so they
                    // act as fixed bounds for the child.
                    var parentActivities = SchedulingCoreObjectsHandler.GetParentActivities(changedActivity).Values.Distinct().Where(p => p.SchedulingKind != Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ActivitySchedulingKind.AutomaticScheduling);
                    if (parentActivities.Any())
                    {
                        // For example, a child starting on the 3rd under a manual parent starting
                        // on the 5th is flagged, as is one ending after the parent ends.
                        changedActivity.RestrictionNotPossible |= parentActivities.Any(p => changedActivity.StartDate < p.StartDate || changedActivity.EndDate > p.EndDate);
                    }
                }
            }
        }

        /// <summary>
        /// Tells whether one incoming control flow is violated by the activity's current dates;
        /// each relationship type compares the matching source and target dates.
        /// </summary>
        private bool IsControlFlowRestrictionFailed(Activity changedActivity, ControlFlow controlFlow)
        {
            // A finished activity is never reported as violating a control flow.
            if (changedActivity.IsFinished)
            {
                return false;
            }

            // Finish-to-start fails if the source ends after the target starts, or if the
            // project-calendar gap in ticks is smaller than the delay: a gap of 2 hours against a
            // 3-hour delay gives a negative result and fails.
            if (controlFlow.RelationshipType == Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ControlFlowRelationshipType.FinishToStart)
            {
                return (controlFlow.SourceActivity.EndDate > changedActivity.StartDate
                    || TickPrecisionActivityDateCalculator.CalculateDurationInProjectInTicks(SchedulingCoreObjectsHandler, changedActivity.Project,
                        controlFlow.SourceActivity.EndDate, changedActivity.StartDate)
                            - controlFlow.DelayDuration < 0L);
            }
            // Start-to-start applies the same test from source start to target start.
            if (controlFlow.RelationshipType == Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ControlFlowRelationshipType.StartToStart)
            {
                return (controlFlow.SourceActivity.StartDate > changedActivity.StartDate
                    || TickPrecisionActivityDateCalculator.CalculateDurationInProjectInTicks(SchedulingCoreObjectsHandler, changedActivity.Project,
                        controlFlow.SourceActivity.StartDate, changedActivity.StartDate)
                            - controlFlow.DelayDuration < 0L);
            }
            // Start-to-finish applies it from source start to target end.
            if (controlFlow.RelationshipType == Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ControlFlowRelationshipType.StartToFinish)
            {
                return (controlFlow.SourceActivity.StartDate > changedActivity.EndDate
                    || TickPrecisionActivityDateCalculator.CalculateDurationInProjectInTicks(SchedulingCoreObjectsHandler, changedActivity.Project,
                        controlFlow.SourceActivity.StartDate, changedActivity.EndDate)
                            - controlFlow.DelayDuration < 0L);
            }

            // Finish-to-finish applies it from source end to target end.
            if (controlFlow.RelationshipType == Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ControlFlowRelationshipType.FinishToFinish)
            {
                return (controlFlow.SourceActivity.EndDate > changedActivity.EndDate
                    || TickPrecisionActivityDateCalculator.CalculateDurationInProjectInTicks(SchedulingCoreObjectsHandler, changedActivity.Project,
                        controlFlow.SourceActivity.EndDate, changedActivity.EndDate)
                            - controlFlow.DelayDuration < 0L);
            }

            // Any other relationship type is not treated as a failure.
            return false;
        }

        private void ReCalculateLeafActivityCosts(IEnumerable<Activity> activities)
        {
            // Costs are rebuilt only for unreferenced activities that are leaves, or that are
            // manually, control-flow-only or not scheduled parents, whose costs come from their own resources.
            foreach (var activity in activities.Where(a => a.IsNotReferenced() && (a.IsNotParent() || a.SchedulingKind == Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ActivitySchedulingKind.ManualScheduling
                || a.SchedulingKind == Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ActivitySchedulingKind.ControlFlowOnlyScheduling
                || a.SchedulingKind == Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ActivitySchedulingKind.NoScheduling)))
            {
                // Planned costs are the sums over the activity's resources; with no resources both
                // sums are 0.
                activity.InternalPersonalPlannedCosts = activity.ActivityResources.Sum(ar => ar.TotalInternalPersonalPlannedCosts);
                activity.ExternalPersonalPlannedCosts = activity.ActivityResources.Sum(ar => ar.TotalExternalPersonalPlannedCosts);
                // Planned cumulated costs are cleared, and actual cumulated costs are set equal to
                // the activity's own actual costs.
                activity.InternalPersonalPlannedCumulatedCosts = 0;
                activity.ExternalPersonalPlannedCumulatedCosts = 0;
                activity.InternalPersonalActualCumulatedCosts = activity.InternalPersonalActualCosts;
                activity.ExternalPersonalActualCumulatedCosts = activity.ExternalPersonalActualCosts;

                // Budget and additional costs are recalculated from the new values before the
                // activity is queued for update.
                ActivitySchedulerService.UpdateBudgetAndAdditionalCostsOfActivity(NHibernateSession.GetRiaSession(), activity, false);

                NHibernateSession.Update(activity);
            }
        }



        #region scheduling new implementation


        /// <summary>
        /// Forward pass that may first move the project start, then schedules forward from the
        /// changed activity.
        /// </summary>
        private void ScheduleForwardFirstPass(Activity changedActivity, IEnumerable<KeyValuePair<long, DateTime?>> originalActivityStartDates)
        {
            var timer = new Stopwatch();
            timer.Start();
            // The start is recomputed when forced, when a start vertex that used to begin exactly
            // at the project start now starts elsewhere, or when any start vertex begins before
            // the project start.
            bool isForceCalculationNeeded = (_forceProjectStartDateCalculation ||
                originalActivityStartDates.Any(kvp => SchedulingCoreObjectsHandler.StartDate == kvp.Value && NetworkPlan.StartVertices.Any(a => kvp.Key == a.Id && kvp.Value != a.StartDate)) ||
                        NetworkPlan.StartVertices.Any(a => a.StartDate < SchedulingCoreObjectsHandler.StartDate));
            if (isForceCalculationNeeded)
            {
                var projectStartDate = CalculateProjectStartDateIgnoringASAPActivities();
                // The project start is moved only for a root with automatic scheduling. Start
                // ASAP activities are added as start vertices only in that case.
                if ((SchedulingCoreObjectsHandler.StartDate != projectStartDate) &&
                    SchedulingCoreObjectsHandler.RootActivity != null && SchedulingCoreObjectsHandler.RootActivity.SchedulingKind == Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ActivitySchedulingKind.AutomaticScheduling)
                {
                    SchedulingCoreObjectsHandler.StartDate = projectStartDate;
                    // The ASAP activities are added only when the project start actually moved and
                    // the root is automatically scheduled.
                    GetStartASAPActivities().ForEach(a => NetworkPlan.StartVertices.Add(a));
                }
            }

            // The set of unscheduled final activities is collected but not used by this pass.
            var nonScheduledFinalActivities = new HashSet<long>();
            this.ScheduleActivityDatesForward(changedActivity, true, ref nonScheduledFinalActivities);
            timer.Stop();
            _logger.InfoFormat("Schedule - ScheduleForwardFirstPass: {0} sek", timer.Elapsed.TotalSeconds);
        }

        /// <summary>
        /// Backward pass that may first move the project finish, then schedules backward; it
        /// returns true if any final activity was left unscheduled.
        /// </summary>
        private bool ScheduleBackwardFirstPass(Activity changedActivity)
        {
            var timer = new Stopwatch();
            timer.Start();

            // && binds tighter than ||, so the test is: forced; or changed activities without
            // successors when outputs exist; or start vertices without successors; or changed
            // activities ending after the project end.
            if (_forceProjectFinishDateCalculation || (NetworkPlan.OutputIncidenceLists.Count > 0 && ChangedActivities.Any(a => NetworkPlan.OutputIncidenceLists[a].Count == 0) ||
                ((NetworkPlan.StartVertices.Any(a => NetworkPlan.OutputIncidenceLists[a].Count == 0) || ChangedActivities.Any(a => a.EndDate > SchedulingCoreObjectsHandler.EndDate)))))
            {
                var projectFinishDate = CalculateProjectFinishDateIgnoringALAPActivities();
                if (SchedulingCoreObjectsHandler.EndDate != projectFinishDate)
                {
                    // Unlike the forward pass, ALAP activities are added whenever the finish
                    // differs, but the end date itself moves only for an automatically scheduled
                    // root.
                    GetFinalALAPActivities().ForEach(a => NetworkPlan.FinalVertices.Add(a));
                    if (SchedulingCoreObjectsHandler.RootActivity != null
                        && SchedulingCoreObjectsHandler.RootActivity.SchedulingKind == Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ActivitySchedulingKind.AutomaticScheduling)
                    {
                        SchedulingCoreObjectsHandler.EndDate = projectFinishDate;
                    }
                }
            }

            var nonScheduledFinalActivities = new HashSet<long>();
            this.ScheduleActivityDatesBackward(changedActivity, false, ref nonScheduledFinalActivities);
            timer.Stop();
            _logger.InfoFormat("Schedule - ScheduleBackwardFirstPass: {0} sek", timer.Elapsed.TotalSeconds);

            return nonScheduledFinalActivities.Any();
        }

        /// <summary>
        /// Forward pass that returns the IDs of final activities it could not schedule; it passes
        /// false where the first pass passes true.
        /// </summary>
        private HashSet<long> ScheduleForwardSecondPass(Activity changedActivity)
        {
            var timer = new Stopwatch();
            timer.Start();
            var nonScheduledFinalActivities = new HashSet<long>();
            this.ScheduleActivityDatesForward(changedActivity, false, ref nonScheduledFinalActivities);
            timer.Stop();
            _logger.InfoFormat("Schedule - ScheduleForwardSecondPass: {0} sek", timer.Elapsed.TotalSeconds);
            return nonScheduledFinalActivities;
        }

        /// <summary>
        /// Backward pass that skips the given activity IDs; it passes true where the first pass
        /// passes false.
        /// </summary>
        private void ScheduleBackwardSecondPass(Activity changedActivity, params long[] activityIdsToSkip)
        {
            var timer = new Stopwatch();
            timer.Start();
            // A leaf here is a changed activity with no child activities from the branch fetcher;
            // the latest end among them is taken.
            var latestChangedLeafActivity = ChangedActivities.Where(a => a.GetChildActivities(SchedulingCoreObjectsHandler.ProjectPlanBranchFetcher).Count() == 0).Max(a => a.EndDate);

            if (SchedulingCoreObjectsHandler.SchedulingKind == Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ActivitySchedulingKind.AutomaticScheduling)
            {
                // With automatic scheduling, the project end is only ever extended to the latest
                // changed leaf end, never shortened.
                SchedulingCoreObjectsHandler.EndDate = DateTimeComparer.GetLatestDate(SchedulingCoreObjectsHandler.EndDate, latestChangedLeafActivity);
            }

            var nonScheduledFinalActivities = new HashSet<long>();
            this.ScheduleActivityDatesBackward(changedActivity, true, ref nonScheduledFinalActivities, activityIdsToSkip);
            timer.Stop();
            _logger.InfoFormat("Schedule - ScheduleBackwardSecondPass: {0} sek", timer.Elapsed.TotalSeconds);
        }

        /// <summary>
        /// Uses the mode last stored by RescheduleActivityDates, so it runs in Reschedule mode once
        /// that method has been called.
        /// </summary>
        internal void ScheduleParentActivities()
        {
            this.ScheduleParentActivities(_projectSchedulingMode);
        }

        #endregion
    }
    #endregion
}
