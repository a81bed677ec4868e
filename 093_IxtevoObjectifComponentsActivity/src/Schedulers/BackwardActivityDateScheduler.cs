/*
 * Backward scheduling for one activity: each date is derived from its successors rather than its
 * predecessors. Schedule leaves started activities alone and otherwise picks a strategy by
 * restriction kind. Each strategy derives a start and end date and applies both through
 * ChangeActivityStartDate and ChangeActivityEndDate. CalculateLatestEndDate supplies most
 * strategies with the successor-driven deadline: it copies the base activity's output control
 * flows from the network plan, filters them by manual-scheduling rules, and takes the earliest
 * bound any relationship imposes. A non-automatic ancestor or the root can then cap that bound
 * further. The target-date helpers read successor dates, descending into children of automatically
 * scheduled summary successors, and shift them back by the largest delay.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Utils;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Schedulers
{
    /// <summary>
    ///     Backward scheduler for scheduling base activity
    /// </summary>
    internal partial class BackwardActivityDateScheduler : BaseActivityDateScheduler
    {
        /// <summary>
        ///     Construct new instance of <see cref="BackwardActivityDateScheduler" />
        /// </summary>
        /// <param name="schedulingCoreObjectHandler">Handler of core objects<see cref="SchedulingCoreObjectsHandler" /></param>
        /// <param name="schedulingBaseActivity">Base scheduling activity for doing backward scheduling</param>
        internal BackwardActivityDateScheduler(SchedulingCoreObjectsHandler schedulingCoreObjectHandler,
            Activity schedulingBaseActivity) : base(schedulingCoreObjectHandler, schedulingBaseActivity)
        {
        }

        /// <summary>
        ///     Algorithm for scheduling activity with backward direction
        /// </summary>
        /// <returns><c>true</c> if activity has been backward rescheduled successfully otherwise <c>false</c>.</returns>
        public override bool Schedule()
        {
            // A started activity is left as is, and Schedule returns false before any strategy or
            // workload recalculation runs.
            if (ScheduleBaseActivity.IsStarted)
            {
                return false;
            }

            // Stays false for any restriction value the switch does not list.
            var isRescheduled = false;

            switch (ScheduleBaseActivity.Restriction)
            {
                case ActivityRestrictionKind.NoRestriction:
                    // The NoRestriction kind only moves the activity when the project schedules
                    // backward from its end, or when successors demand an earlier end than the
                    // current one.
                    var isSchedulingFromEnd =
                        ProjectScheduler.IsBackwardSchedulingFromEnd(SchedulingCoreObjectsHandler.SchedulingBaseProject);
                    var latestEndDate = CalculateLatestEndDate();
                    // For example, with a current end on the 10th and a successor-derived latest
                    // end on the 8th, the activity is rescheduled. With a latest end on the 12th
                    // and no scheduling from the end, it keeps its dates.
                    // ScheduleWithoutRestriction computes the latest end date again itself.
                    if (isSchedulingFromEnd || latestEndDate < ScheduleBaseActivity.EndDate)
                    {
                        isRescheduled = ScheduleWithoutRestriction();
                    }

                    break;
                case ActivityRestrictionKind.None:
                    // None reschedules unconditionally from the successor-derived latest end.
                    isRescheduled = ScheduleWithoutRestriction();
                    break;
                case ActivityRestrictionKind.StartNotLaterThan:
                    isRescheduled = ScheduleWithRestrictionStartNotLaterThan();
                    break;
                case ActivityRestrictionKind.MustStartOn:
                    isRescheduled = ScheduleWithRestrictionMustStartOn();
                    break;
                case ActivityRestrictionKind.FinishNotLaterThan:
                    isRescheduled = ScheduleWithRestrictionFinishNotLaterThan();
                    break;
                case ActivityRestrictionKind.MustFinishOn:
                    isRescheduled = ScheduleWithRestrictionMustFinishOn();
                    break;
                case ActivityRestrictionKind.StartNotEarlierThan:
                    isRescheduled = ScheduleWithRestrictionStartNotEarlierThan();
                    break;
                case ActivityRestrictionKind.FinishNotEarlierThan:
                    isRescheduled = ScheduleWithRestrictionFinishNotEarlierThan();
                    break;
            }

            // Non-automatic activities may also need their resource workload refitted. The
            // non-short-circuit | makes the recalculation run even when a date changed above.
            if (ScheduleBaseActivity.SchedulingKind != ActivitySchedulingKind.AutomaticScheduling)
            {
                isRescheduled = RecalculateWorkloadForExistingResources() | isRescheduled;
            }

            return isRescheduled;
        }

        /// <summary>
        ///     <see cref="ActivityRestrictionKind.FinishNotEarlierThan" /> algorithm according to Microsoft Project
        /// </summary>
        /// <returns><c>true</c> if activity has been backward rescheduled successfully otherwise <c>false</c>.</returns>
        private bool ScheduleWithRestrictionFinishNotEarlierThan()
        {
            // GetValueOrDefault turns a missing restriction date into DateTime.MinValue, which can
            // never exceed the latest end, so the else branch is taken.
            var restrictionDate = ScheduleBaseActivity.RestrictionDate.GetValueOrDefault();
            var latestEndDate = CalculateLatestEndDate();
            // A restriction date later than the successor bound pushes the finish out to it. For
            // example, a restriction on the 15th and a latest end on the 12th give an end on the
            // 15th.
            if (restrictionDate > latestEndDate)
            {
                latestEndDate = restrictionDate;
            }
            else
            {
                // Otherwise the current end and the successor bound are passed to
                // DateTimeComparer.GetLatestDate to choose the end.
                latestEndDate = DateTimeComparer.GetLatestDate(ScheduleBaseActivity.EndDate, latestEndDate);
            }

            // The start is derived backward from the chosen end, so the activity keeps its length
            // while ending on that date.
            var newStartDate = CalculateStartDate(latestEndDate);

            // The non-short-circuit | makes both dates get written, and the result is true if
            // either call reports a change.
            return ChangeActivityStartDate(newStartDate) | ChangeActivityEndDate(latestEndDate);
        }

        /// <summary>
        ///     <see cref="ActivityRestrictionKind.StartNotEarlierThan" /> algorithm according to Microsoft Project
        /// </summary>
        /// <returns><c>true</c> if activity has been backward rescheduled successfully otherwise <c>false</c>.</returns>
        private bool ScheduleWithRestrictionStartNotEarlierThan()
        {
            var restrictionDate = ScheduleBaseActivity.RestrictionDate.GetValueOrDefault();
            var latestEndDate = CalculateLatestEndDate();
            // The start is first derived backward from the successor deadline and only then
            // checked against the restriction.
            var newStartDate = CalculateStartDate(latestEndDate);
            // A backward start before the restriction is moved up to it. For example, a computed
            // start on the 3rd and a restriction on the 5th give a start on the 5th.
            if (newStartDate < restrictionDate)
            {
                newStartDate = restrictionDate;
            }
            else
            {
                // When the restriction already holds, the current start and the computed start go
                // through DateTimeComparer.GetEarliestDate.
                newStartDate = DateTimeComparer.GetEarliestDate(ScheduleBaseActivity.StartDate, newStartDate);
            }

            // The end is recomputed forward from the chosen start, so it can land after the
            // successor deadline found above.
            latestEndDate = CalculateEndDate(newStartDate);

            return ChangeActivityStartDate(newStartDate) | ChangeActivityEndDate(latestEndDate);
        }

        /// <summary>
        ///     <see cref="ActivityRestrictionKind.MustFinishOn" /> algorithm according to Microsoft Project
        /// </summary>
        /// <returns><c>true</c> if activity has been backward rescheduled successfully otherwise <c>false</c>.</returns>
        private bool ScheduleWithRestrictionMustFinishOn()
        {
            var restrictionDate = ScheduleBaseActivity.RestrictionDate.GetValueOrDefault();
            // MustFinishOn ignores successors entirely: the end is pinned to the restriction date
            // and the start is derived backward from it.
            var newStartDate = CalculateStartDate(restrictionDate);

            return ChangeActivityStartDate(newStartDate) | ChangeActivityEndDate(restrictionDate);
        }

        /// <summary>
        ///     <see cref="ActivityRestrictionKind.FinishNotLaterThan" /> algorithm according to Microsoft Project
        /// </summary>
        /// <returns><c>true</c> if activity has been backward rescheduled successfully otherwise <c>false</c>.</returns>
        private bool ScheduleWithRestrictionFinishNotLaterThan()
        {
            var restrictionDate = ScheduleBaseActivity.RestrictionDate.GetValueOrDefault();
            var latestEndDate = CalculateLatestEndDate();
            // The successor deadline is capped at the restriction date. For example, a successor
            // bound on the 20th and a restriction on the 18th give an end on the 18th.
            if (latestEndDate > restrictionDate)
            {
                latestEndDate = restrictionDate;
            }

            var newStartDate = CalculateStartDate(latestEndDate);

            return ChangeActivityStartDate(newStartDate) | ChangeActivityEndDate(latestEndDate);
        }

        /// <summary>
        ///     <see cref="ActivityRestrictionKind.MustStartOn" /> algorithm according to Microsoft Project
        /// </summary>
        /// <returns><c>true</c> if activity has been backward rescheduled successfully otherwise <c>false</c>.</returns>
        private bool ScheduleWithRestrictionMustStartOn()
        {
            var restrictionDate = ScheduleBaseActivity.RestrictionDate.GetValueOrDefault();
            // MustStartOn consults no successors: the start is pinned and the end is derived
            // forward from it.
            var newStartDate = restrictionDate;
            var newEndDate = CalculateEndDate(newStartDate);

            return ChangeActivityStartDate(newStartDate) | ChangeActivityEndDate(newEndDate);
        }

        /// <summary>
        ///     <see cref="ActivityRestrictionKind.StartNotLaterThan" /> algorithm according to Microsoft Project
        /// </summary>
        /// <returns><c>true</c> if activity has been backward rescheduled successfully otherwise <c>false</c>.</returns>
        private bool ScheduleWithRestrictionStartNotLaterThan()
        {
            var restrictionDate = ScheduleBaseActivity.RestrictionDate.GetValueOrDefault();
            var latestEndDate = CalculateLatestEndDate();
            var newStartDate = CalculateStartDate(latestEndDate);
            // Only when the backward start falls after the restriction is the start pulled back to
            // it. For example, a start on the 12th and a restriction on the 10th give the 10th,
            // and the end is recomputed from there.
            if (newStartDate > restrictionDate)
            {
                newStartDate = restrictionDate;
                latestEndDate = CalculateEndDate(newStartDate);
            }

            return ChangeActivityStartDate(newStartDate) | ChangeActivityEndDate(latestEndDate);
        }

        /// <summary>
        ///     Backward scheduling without dependency on restricction
        /// </summary>
        /// <returns><c>true</c> if activity has been backward rescheduled successfully otherwise <c>false</c>.</returns>
        private bool ScheduleWithoutRestriction()
        {
            var latestEndDate = CalculateLatestEndDate();
            // The end sits exactly on the successor deadline, and the start is derived backward
            // from it.
            var newStartDate = CalculateStartDate(latestEndDate);

            return ChangeActivityStartDate(newStartDate) | ChangeActivityEndDate(latestEndDate);
        }

        /// <summary>
        ///     Calculates latest end date according to all successor activities
        /// </summary>
        /// <returns>Latest End Date</returns>
        private DateTime CalculateLatestEndDate()
        {
            // MaxValue is a sentinel for "no bound yet". Each relationship below narrows it
            // through GetEarliestDate, and an untouched sentinel is replaced by the current end at
            // the bottom.
            var latestEndDate = DateTime.MaxValue;
            // Holds either the nearest non-automatic ancestor or the handler's RootActivity.
            var manualScheduledParentOrRootActivity = FindManualScheduledParentOrRoot(ScheduleBaseActivity);

            IDictionary<Activity, List<ControlFlow>> outputControlFlows;
            if (SchedulingCoreObjectsHandler.NetworkPlan.OutputIncidenceLists.ContainsKey(ScheduleBaseActivity))
            {
                // ToDictionary and ToList build new lists, so the RemoveAll and Remove calls below
                // edit only this copy and not the network plan's incidence lists.
                outputControlFlows = SchedulingCoreObjectsHandler.NetworkPlan.OutputIncidenceLists[ScheduleBaseActivity]
                    .ToDictionary(entry => entry.Key, entry => entry.Value.ToList());
            }
            else
            {
                outputControlFlows = new Dictionary<Activity, List<ControlFlow>>();
            }

            // Getting nested manually scheduled activities
            var manuallyScheduledChildActivities = outputControlFlows
                .Where(output => output.Value.Any(cf =>
                    cf.TargetActivity == output.Key && cf.SourceActivity == ScheduleBaseActivity &&
                    cf.TargetActivity.SchedulingKind != ActivitySchedulingKind.AutomaticScheduling))
                .Select(act => act.Key).ToList();

            // Enumerates a ToList snapshot because entries are removed from outputControlFlows
            // inside the loop.
            foreach (var controlFlow in outputControlFlows.ToList())
            {
                // Despite its name, this holds the owner of the entry's key activity.
                var sourceActivityOwner = controlFlow.Key.Owner as Activity;
                // Removing connections with manually scheduled activities
                controlFlow.Value.RemoveAll(cf =>
                    cf.SourceActivity != ScheduleBaseActivity &&
                    cf.SourceActivity.SchedulingKind == ActivitySchedulingKind.ManualScheduling);

                // Restricted manually scheduled activity will not be affected by other manually scheduled activity no matter child or parent
                if (manualScheduledParentOrRootActivity != null && manualScheduledParentOrRootActivity !=
                    SchedulingCoreObjectsHandler.RootActivity &&
                    manualScheduledParentOrRootActivity.SchedulingKind == ActivitySchedulingKind.ManualScheduling)
                {
                    // Under a non-root ancestor whose kind is exactly ManualScheduling, flows
                    // failing the IsChildOf check against that ancestor are dropped. An ancestor
                    // with any other non-automatic kind does not trigger this filter.
                    controlFlow.Value.RemoveAll(cf =>
                        !IsChildOf(manualScheduledParentOrRootActivity, cf.TargetActivity));
                }

                // If the key activity's owner is not automatically scheduled, every flow whose
                // target differs from the key is dropped.
                if (sourceActivityOwner != null)
                {
                    // Removing connections of parent activity if its scheduling kind is manual
                    controlFlow.Value.RemoveAll(cf =>
                        cf.TargetActivity != controlFlow.Key &&
                        sourceActivityOwner.SchedulingKind != ActivitySchedulingKind.AutomaticScheduling);
                }

                // Removing parent children control flows if target activity is manual scheduled
                if (manuallyScheduledChildActivities.Any(sourceActivity =>
                        IsChildOf(sourceActivity, controlFlow.Key)))
                {
                    // Dictionary's ICollection Remove deletes the pair only when key and value
                    // both match. The value here is the same list reference, so the entry is
                    // removed.
                    outputControlFlows.Remove(controlFlow);
                }
            }

            // Calculating LED to rescheduled control flows
            if (outputControlFlows.Count >= 1)
            {
                foreach (var outputControlFlowsEntry in outputControlFlows)
                {
                    // Only successors that are not automatic, or that have no children,
                    // contribute. Automatic summary successors with children are skipped here.
                    if (outputControlFlowsEntry.Key.SchedulingKind != ActivitySchedulingKind.AutomaticScheduling ||
                        SchedulingCoreObjectsHandler.ProjectPlanBranchFetcher
                            .GetChildActivities(outputControlFlowsEntry.Key).Count() <= 0)
                    {
                        foreach (var controlFlow in outputControlFlowsEntry.Value)
                        {
                            switch (controlFlow.RelationshipType)
                            {
                                case ControlFlowRelationshipType.FinishToStart:
                                    // FinishToStart: the end may be no later than the successor's
                                    // start moved back by the delay. The helper uses the largest
                                    // delay of all flows to this successor, not this flow's own
                                    // delay.
                                    var shiftedStartDate =
                                        GetTargetActivityStartDateWithDelay(outputControlFlowsEntry);

                                    // Under tick precision, the bound is passed through
                                    // CalculateShiftedEndDate before it is compared. This happens
                                    // only for the finish-to-start and finish-to-finish cases.
                                    if (SchedulingCoreObjectsHandler.SchedulingBaseProject.SchedulingPrecision ==
                                        SchedulingPrecision.TickPrecision)
                                    {
                                        shiftedStartDate = ActivityDateCalculator.CalculateShiftedEndDate(shiftedStartDate);
                                    }

                                    latestEndDate =
                                        DateTimeComparer.GetEarliestDate(shiftedStartDate, latestEndDate);
                                    break;
                                case ControlFlowRelationshipType.FinishToFinish:
                                    // FinishToFinish: the end may be no later than the successor's
                                    // finish moved back by the delay.
                                    var shiftedFinishDate = GetTargetActivityFinishDateWithDelay(outputControlFlowsEntry);

                                    if (SchedulingCoreObjectsHandler.SchedulingBaseProject.SchedulingPrecision ==
                                        SchedulingPrecision.TickPrecision)
                                    {
                                        shiftedFinishDate = ActivityDateCalculator.CalculateShiftedEndDate(shiftedFinishDate);
                                    }

                                    latestEndDate =
                                        DateTimeComparer.GetEarliestDate(shiftedFinishDate, latestEndDate);
                                    break;
                                case ControlFlowRelationshipType.StartToFinish:
                                    // StartToFinish: the delayed successor finish is treated as a
                                    // start and fed to CalculateEndDate, and the resulting end is
                                    // the bound.
                                    var shiftedEndDate = GetTargetActivityFinishDateWithDelay(outputControlFlowsEntry);
                                    latestEndDate =
                                        DateTimeComparer.GetEarliestDate(CalculateEndDate(shiftedEndDate),
                                            latestEndDate);
                                    break;
                                case ControlFlowRelationshipType.StartToStart:
                                    // StartToStart: the delayed successor start is fed to
                                    // CalculateEndDate in the same way, so the bound applies to
                                    // the end computed from it.
                                    var shiftedSecondEndDate = GetTargetActivityStartDateWithDelay(outputControlFlowsEntry);
                                    latestEndDate =
                                        DateTimeComparer.GetEarliestDate(CalculateEndDate(shiftedSecondEndDate),
                                            latestEndDate);
                                    break;
                            }
                        }
                    }
                }
            }

            // Applies when no remaining flow starts at the base activity. All returns true on an
            // empty dictionary, so having no successors qualifies as well.
            if (manualScheduledParentOrRootActivity != null && outputControlFlows.Values.All(cfs =>
                    cfs.All(cf => cf.SourceActivity != ScheduleBaseActivity)))
            {
                // For a leaf activity, External kinds and the NoRestriction kind skip the ancestor
                // adjustment.
                if (!IsParent(ScheduleBaseActivity))
                {
                    if (ScheduleBaseActivity.SchedulingKind != ActivitySchedulingKind.External &&
                        ScheduleBaseActivity.Restriction != ActivityRestrictionKind.NoRestriction)
                    {
                        // With restriction None, a non-automatic ancestor and no remaining target
                        // inside that ancestor, the end snaps to the ancestor's end. This can move
                        // it later than the successor bound.
                        if (manualScheduledParentOrRootActivity.SchedulingKind !=
                            ActivitySchedulingKind.AutomaticScheduling &&
                            ScheduleBaseActivity.Restriction ==
                            ActivityRestrictionKind.None &&
                            outputControlFlows.Values.All(cfs =>
                                cfs.All(cf => !cf.TargetActivity.IsChildOf(manualScheduledParentOrRootActivity))))
                        {
                            latestEndDate = manualScheduledParentOrRootActivity.EndDate;
                        }
                        else
                        {
                            // In every other leaf case, the ancestor's end only caps the bound.
                            latestEndDate = DateTimeComparer.GetEarliestDate(
                                manualScheduledParentOrRootActivity.EndDate,
                                latestEndDate);
                        }
                    }
                }
                else if (ScheduleBaseActivity.EndDate > manualScheduledParentOrRootActivity.EndDate)
                {
                    // A parent activity is pulled back to its ancestor's end only when it
                    // currently extends past it.
                    latestEndDate = manualScheduledParentOrRootActivity.EndDate;
                }
            }

            // Manually created parent can affect its children end dates only
            if (manualScheduledParentOrRootActivity != null &&
                ScheduleBaseActivity.SchedulingKind != ActivitySchedulingKind.ManualScheduling)
            {
                // For any activity that is not manually scheduled, the ancestor's end, or the
                // root's end, caps the bound.
                latestEndDate =
                    DateTimeComparer.GetEarliestDate(manualScheduledParentOrRootActivity.EndDate, latestEndDate);
            }

            // No relationship or ancestor narrowed the sentinel, so the activity keeps its current
            // end.
            if (latestEndDate.Equals(DateTime.MaxValue))
            {
                latestEndDate = ScheduleBaseActivity.EndDate;
            }

            return latestEndDate;
        }

        /// <summary>
        ///     Finds manually scheduled activity from this activity to the root activity
        /// </summary>
        /// <param name="child">Activity from which search is initiated</param>
        /// <returns>manually scheduled parent activity or root</returns>
        private Activity FindManualScheduledParentOrRoot(Activity child)
        {
            // Walks up the owner chain from the direct owner and stops before the root, or at an
            // owner that is not an Activity.
            for (var parentActivity = child.Owner as Activity;
                 parentActivity != null && parentActivity != SchedulingCoreObjectsHandler.RootActivity;
                 parentActivity = parentActivity.Owner as Activity)
            {
                // The nearest ancestor that is not automatic wins, whether it is manual or
                // external.
                if (parentActivity.SchedulingKind != ActivitySchedulingKind.AutomaticScheduling)
                {
                    return parentActivity;
                }
            }

            // RootActivity is returned when no such ancestor exists, including when the chain ends
            // in a non-Activity owner.
            return SchedulingCoreObjectsHandler.RootActivity;
        }

        /// <summary>
        ///     Calculates start date of output control flow target activity shifted back by the delay
        /// </summary>
        /// <param name="outputControlFlows">Output control flow relationships</param>
        /// <returns>Start date of target activity shifted back by the delay</returns>
        private DateTime GetTargetActivityStartDateWithDelay(KeyValuePair<Activity, List<ControlFlow>> outputControlFlows)
        {
            var childActivities = SchedulingCoreObjectsHandler.ProjectPlanBranchFetcher
                .GetChildActivities(outputControlFlows.Key);

            // For an automatically scheduled successor with children, the start is the earliest
            // leaf start found by recursion. Otherwise the successor's own start is used.
            var startDate = childActivities.Any() &&
                            outputControlFlows.Key.SchedulingKind == ActivitySchedulingKind.AutomaticScheduling
                ? childActivities.Min(child => GetParentActivityStartDateRecursive(child))
                : outputControlFlows.Key.StartDate;

            // Passes the negated largest DelayDuration among this successor's flows, so the date
            // is shifted back by the biggest delay.
            return GetDateWithDelay(
                -outputControlFlows.Value.Max(cf => cf.DelayDuration),
                startDate);
        }

        /// <summary>
        /// Descends to the leaves and returns the earliest leaf start. For example, with children A
        /// starting on the 3rd and B holding leaves starting on the 5th and the 2nd, the result is
        /// the 2nd.
        /// </summary>
        private DateTime GetParentActivityStartDateRecursive(Activity activity)
        {
            var childActivities = SchedulingCoreObjectsHandler.ProjectPlanBranchFetcher
                .GetChildActivities(activity);

            if (childActivities.Any())
            {
                return childActivities.Min(child => GetParentActivityStartDateRecursive(child));
            }

            return activity.StartDate;
        }

        /// <summary>
        ///     Calculates end date of output control flow target activity shifted back by the delay
        /// </summary>
        /// <param name="outputControlFlows">Output control flow relationships</param>
        /// <returns>End date of target activity shifted back by the delay</returns>
        private DateTime GetTargetActivityFinishDateWithDelay(KeyValuePair<Activity, List<ControlFlow>> outputControlFlows)
        {
            var childActivities = SchedulingCoreObjectsHandler.ProjectPlanBranchFetcher
                .GetChildActivities(outputControlFlows.Key);

            // Mirrors the start helper but takes the latest finish across descendants for an
            // automatic summary successor, and the successor's own end otherwise.
            var finishDate = childActivities.Any() &&
                             outputControlFlows.Key.SchedulingKind == ActivitySchedulingKind.AutomaticScheduling
                ? childActivities.Max(child => GetParentActivityFinishDateRecursive(child))
                : outputControlFlows.Key.EndDate;

            // Shifts back by the largest delay among this successor's flows, like the start
            // helper.
            return GetDateWithDelay(
                -outputControlFlows.Value.Max(cf => cf.DelayDuration),
                finishDate);
        }
    }
}
