/*
 * Computes and applies forward-scheduled start and end dates for one activity of a project plan.
 * Schedule leaves finished activities alone and only re-derives the end date of started ones.
 * Otherwise it picks a date rule from the activity's restriction kind. Each rule starts from
 * CalculateEarliestStartDate and uses CalculateEndDate or CalculateStartDate to derive the other
 * date, then writes both through ChangeActivityStartDate and ChangeActivityEndDate. The earliest
 * start comes from a filtered copy of the network plan's input incidence list for the activity:
 * predecessor dates are combined by relationship type and delay, then clamped to the start of the
 * nearest scheduled ancestor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Utils;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Schedulers
{
    /// <summary>
    /// Handles scheduling for non-ManualScheduled activities.
    /// </summary>
    internal partial class ForwardActivityDateScheduler : BaseActivityDateScheduler
    {

        /// <summary>
        /// Determines if a backward scheduling of activities should be triggered or not.
        /// There are two cases where a true va is passed for this parameter:
        /// 1)In case of context menu command "Reschedule with backward scheduling" always true will be passed,
        /// 2)In case of context menu command "Show plan again" true will be passed if backward scheduling is active.
        /// </summary>
        private readonly bool _scheduleAllBackwardActivities;

        /// <summary>
        /// Only the AsLateAsPossible branch of Schedule reads the stored flag; the handler and base
        /// activity are passed on to the base class.
        /// </summary>
        internal ForwardActivityDateScheduler(SchedulingCoreObjectsHandler schedulingCoreObjectHandler, Activity schedulingBaseActivity,  bool scheduleAllBackwardActivities)
            : base(schedulingCoreObjectHandler, schedulingBaseActivity)
        {
            _scheduleAllBackwardActivities = scheduleAllBackwardActivities;
        }

        #region Forward Activity Scheduling
        /// <summary>
        /// Returns true when a date changed or, for activities with a scheduling kind, the resource
        /// workload changed; a finished activity returns false without anything being touched.
        /// </summary>
        public override bool Schedule()
        {
            // Finished activities are frozen: neither their dates nor their workload are
            // recalculated.
            if (ScheduleBaseActivity.IsFinished)
            {
                return false;
            }
            var hasChange = false;

            // A started activity keeps its actual start, and only the end is recomputed from it;
            // this early return skips both the restriction rules and the workload recalculation
            // below.
            if (ScheduleBaseActivity.IsStarted)
            {
                var changedEndDate = CalculateEndDate(ScheduleBaseActivity.StartDate);
                return ChangeActivityEndDate(changedEndDate);
            }
            switch (ScheduleBaseActivity.Restriction)
            {
                case ActivityRestrictionKind.AsSoonAsPossible:
                    hasChange = ScheduleWithoutRestriction();
                    break;
                // As late as possible is scheduled like an unrestricted activity only when the
                // project schedules forward, backward rescheduling was requested, or predecessors
                // now require a start later than the current one; otherwise its dates stay as they
                // are. Example: current start the 10th, predecessors allow the 12th, so it moves
                // to the 12th.
                case ActivityRestrictionKind.AsLateAsPossible:
                    if (ProjectScheduler.IsForwardScheduling(SchedulingCoreObjectsHandler.SchedulingBaseProject) || _scheduleAllBackwardActivities || CalculateEarliestStartDate() > ScheduleBaseActivity.StartDate)
                    {
                        hasChange = ScheduleWithoutRestriction();
                    }
                    break;
                case ActivityRestrictionKind.StartNotLaterThan:
                    hasChange = ScheduleWithRestrictionStartNotLaterThan();
                    break;
                case ActivityRestrictionKind.MustStartOn:
                    hasChange = ScheduleWithRestrictionMustStartOn();
                    break;
                case ActivityRestrictionKind.FinishNotLaterThan:
                    hasChange = ScheduleWithRestrictionFinishNotLaterThan();
                    break;
                case ActivityRestrictionKind.MustFinishOn:
                    hasChange = ScheduleWithRestrictionMustFinishOn();
                    break;
                case ActivityRestrictionKind.StartNotEarlierThan:
                    hasChange = ScheduleWithRestrictionStartNotEarlierThan();
                    break;
                case ActivityRestrictionKind.FinishNotEarlierThan:
                    hasChange = ScheduleWithRestrictionFinishNotEarlierThan();
                    break;
            }

            // PMS 8719: If something changed and the scheduling kind is different from None we need to recalculate the workload for the resources, because
            // there is no resource allocation in the prename ui while the None scheduling kind is active.
            if (ScheduleBaseActivity.SchedulingKind != ActivitySchedulingKind.NoScheduling)
            {
                // The non-short-circuit | makes the recalculation run even when a date change was
                // already found.
                hasChange = RecalculateWorkloadForExistingResources() | hasChange;
            }

            return hasChange;
        }

        /// <summary>
        /// The finish is pushed to the restriction date only if the natural end falls before it,
        /// and the start is then derived backward from that end. Example: earliest start gives an
        /// end on Wednesday and the restriction is Friday, so the end becomes Friday and the start
        /// is recalculated from Friday. A null restriction becomes DateTime.MinValue and never
        /// wins.
        /// </summary>
        private bool ScheduleWithRestrictionFinishNotEarlierThan()
        {
            var startDate = CalculateEarliestStartDate();
            var restrictionDate = ScheduleBaseActivity.RestrictionDate.GetValueOrDefault();
            var endDate = CalculateEndDate(startDate);
            if (restrictionDate > endDate)
            {
                endDate = restrictionDate;
                startDate = CalculateStartDate(endDate);
            }
            // The single | calls both setters even when the first one already reports a change.
            return ChangeActivityStartDate(startDate) | ChangeActivityEndDate(endDate);
        }

        /// <summary>
        /// The start is the later of the earliest start and the restriction date; a null
        /// restriction reads as DateTime.MinValue and so leaves the earliest start in place.
        /// </summary>
        private bool ScheduleWithRestrictionStartNotEarlierThan()
        {
            var startDate = CalculateEarliestStartDate();
            var restrictionDate = ScheduleBaseActivity.RestrictionDate.GetValueOrDefault();
            if (restrictionDate > startDate)
            {
                startDate = restrictionDate;
            }
            var endDate = CalculateEndDate(startDate);
            return ChangeActivityStartDate(startDate) | ChangeActivityEndDate(endDate);
        }

        /// <summary>
        /// The end is capped at the restriction date. The start is re-derived from the end even
        /// when no cap applied, so an early restriction pulls the start back before the
        /// predecessor-based earliest start.
        /// </summary>
        private bool ScheduleWithRestrictionFinishNotLaterThan()
        {
            var startDate = CalculateEarliestStartDate();
            var restrictionDate = ScheduleBaseActivity.RestrictionDate.GetValueOrDefault();
            var endDate = CalculateEndDate(startDate);
            if (endDate > restrictionDate)
            {
                endDate = restrictionDate;
            }
            startDate = CalculateStartDate(endDate);
            return ChangeActivityStartDate(startDate) | ChangeActivityEndDate(endDate);
        }

        private bool ScheduleWithRestrictionMustFinishOn()
        {
            var startDate = CalculateEarliestStartDate();
            var restrictionDate = ScheduleBaseActivity.RestrictionDate.GetValueOrDefault();
            var endDate = CalculateEndDate(startDate);
            // A missing restriction date arrives through GetValueOrDefault as DateTime.MinValue,
            // and the activity's current end date is then used as the fixed finish.
            if(restrictionDate == DateTime.MinValue)
            {
                restrictionDate = ScheduleBaseActivity.EndDate;
            }
            // The end is fixed to the restriction date regardless of predecessors, and the start
            // is derived backward from it.
            endDate = restrictionDate;
            startDate = CalculateStartDate(endDate);
            return ChangeActivityStartDate(startDate) | ChangeActivityEndDate(endDate);
        }

        private bool ScheduleWithRestrictionStartNotLaterThan()
        {
            var startDate = CalculateEarliestStartDate();
            var restrictionDate = ScheduleBaseActivity.RestrictionDate.GetValueOrDefault();
            // The restriction can only move the start earlier; the end then follows from the
            // chosen start.
            if (startDate > restrictionDate)
            {
                startDate = restrictionDate;
            }
            var endDate = CalculateEndDate(startDate);
            return ChangeActivityStartDate(startDate) | ChangeActivityEndDate(endDate);
        }

        /// <summary>
        /// The restriction date is used directly as the start, so predecessors and ancestors are
        /// not consulted.
        /// </summary>
        private bool ScheduleWithRestrictionMustStartOn()
        {
            var startDate = ScheduleBaseActivity.RestrictionDate.GetValueOrDefault();
            var endDate = CalculateEndDate(startDate);
            return ChangeActivityStartDate(startDate) | ChangeActivityEndDate(endDate);
        }

        /// <summary>
        /// Used for AsSoonAsPossible, and for AsLateAsPossible when Schedule decides to move it
        /// forward.
        /// </summary>
        private bool ScheduleWithoutRestriction()
        {
            var startDate = CalculateEarliestStartDate();
            var endDate = CalculateEndDate(startDate);
            return ChangeActivityStartDate(startDate) | ChangeActivityEndDate(endDate);
        }

        /// <summary>
        /// Calculates the earliest allowed start date of activity by only looking its input control flows
        /// </summary>
        private DateTime CalculateEarliestStartDate()
        {
            // MinValue means no constraint has been found yet; every candidate below is merged
            // with GetLatestDate, so the result is the latest of all constraints.
            var earliestStartDate = DateTime.MinValue;
            // The helper returns the nearest ancestor below the root whose SchedulingKind is not
            // NoScheduling, or the root when no such ancestor exists.
            var manualScheduledParentOrRootActivity = FindManualScheduledParentOrRoot(ScheduleBaseActivity);

            // The dictionary and its lists are copied so removing predecessors or flows here never
            // touches the network plan's own incidence table.
            IDictionary<Activity, List<ControlFlow>> inputControlFlows =
                SchedulingCoreObjectsHandler.NetworkPlan.InputIncidenceLists.ContainsKey(ScheduleBaseActivity) ?
                SchedulingCoreObjectsHandler.NetworkPlan.InputIncidenceLists[ScheduleBaseActivity].ToDictionary(
                    entry => entry.Key,
                    entry => entry.Value.ToList()) : new Dictionary<Activity, List<ControlFlow>>();
            // Collects the sources that link directly to this activity and are themselves
            // scheduled; entries whose key IsChildOf places under one of them are dropped in the
            // loop below.
            var sourceOwnersInUnscheduledRange = inputControlFlows.Where(input => input.Value.Any(
                    cf => cf.SourceActivity == input.Key &&
                          cf.TargetActivity == ScheduleBaseActivity
                          && (cf.SourceActivity.SchedulingKind != ActivitySchedulingKind.NoScheduling))).Select(act => act.Key).ToList();

            // Iterates over a snapshot of the entries because matching entries are removed from
            // the dictionary inside the loop.
            foreach (var controlFlows in inputControlFlows.ToList())
            {
                var keyOwner = controlFlows.Key.Owner as Activity;
                // Flows that end at another activity are discarded when that target is manually
                // scheduled.
                controlFlows.Value.RemoveAll(
                    cf =>
                        cf.TargetActivity != ScheduleBaseActivity &&
                        cf.TargetActivity.SchedulingKind == ActivitySchedulingKind.ManualScheduling);

                // Inside a manually scheduled ancestor other than the root, a flow is kept only if
                // IsChildOf(ancestor, source) holds, so predecessors outside that branch stop
                // constraining the start.
                if (!Equals(manualScheduledParentOrRootActivity, null) && manualScheduledParentOrRootActivity != SchedulingCoreObjectsHandler.RootActivity && manualScheduledParentOrRootActivity.SchedulingKind == ActivitySchedulingKind.ManualScheduling)
                {
                    controlFlows.Value.RemoveAll(cf => !IsChildOf(manualScheduledParentOrRootActivity, cf.SourceActivity));
                }

                // When the key has a scheduled owner, only flows starting at the key itself are
                // kept; with a NoScheduling owner, flows from other sources in the entry remain.
                if (!Equals(keyOwner, null))
                {
                    controlFlows.Value.RemoveAll(cf => cf.SourceActivity != controlFlows.Key && (keyOwner.SchedulingKind != ActivitySchedulingKind.NoScheduling));
                }
            
                // The ICollection Remove matches on both the key and the same list instance, so
                // exactly this entry is removed.
                if (sourceOwnersInUnscheduledRange.Any(sourceActivity => IsChildOf(sourceActivity, controlFlows.Key)))
                {
                    inputControlFlows.Remove(controlFlows);
                }
            }
            // This tests entries, not flows: if entries survive but all their lists were emptied,
            // no candidate is added, the ancestor-start branch below is skipped, and the final
            // MinValue fallback applies.
            if (inputControlFlows.Count > 0)
            {
                foreach (var inputControlFlow in inputControlFlows)
                {
                    foreach (var controlFlow in inputControlFlow.Value)
                    {
                        // The delay comes from the whole entry, the largest DelayDuration among
                        // its flows, so several flows of the same type from one source give the
                        // same candidate date.
                        var relationshipType = controlFlow.RelationshipType;
                        switch (relationshipType)
                        {
                            // The successor may start once the source has finished, plus the
                            // delay.
                            case ControlFlowRelationshipType.FinishToStart:
                                var finishDate = GetSourceActivityFinishDateWithDelay(inputControlFlow);
                                // In day precision, a date that falls exactly on a working day's
                                // end time moves to the next working day's default project start
                                // time. Other precisions leave the shift to
                                // ActivityDateCalculator.CalculateShiftedStartDate.
                                if (SchedulingCoreObjectsHandler.SchedulingBaseProject.SchedulingPrecision == SchedulingPrecision.DayPrecision)
                                {
                                    if (SchedulingCoreObjectsHandler.ProjectWorkingDayCalculator.IsWorkingDayEndTime(finishDate))
                                    {
                                        finishDate = SchedulingCoreObjectsHandler.ProjectWorkingDayCalculator.GetNextWorkingDayWithDefaultProjectStartTime(finishDate); 
                                    }
                                }
                                else
                                {
                                    finishDate = ActivityDateCalculator.CalculateShiftedStartDate(finishDate);
                                }
                                earliestStartDate = DateTimeComparer.GetLatestDate(finishDate, earliestStartDate);
                                break;
                            // The same adjustment as FinishToStart, but measured from the source's
                            // start.
                            case ControlFlowRelationshipType.StartToStart:
                                var startDate = GetSourceActivityStartDateWithDelay(inputControlFlow);
                                    if (SchedulingCoreObjectsHandler.SchedulingBaseProject.SchedulingPrecision == SchedulingPrecision.DayPrecision)
                                    {
                                        if (SchedulingCoreObjectsHandler.ProjectWorkingDayCalculator.IsWorkingDayEndTime(startDate))
                                        {
                                            startDate = SchedulingCoreObjectsHandler.ProjectWorkingDayCalculator.GetNextWorkingDayWithDefaultProjectStartTime(startDate);
                                        }
                                    }
                                    else
                                    {
                                        startDate = ActivityDateCalculator.CalculateShiftedStartDate(startDate);
                                    }
                                earliestStartDate = DateTimeComparer.GetLatestDate(startDate, earliestStartDate);
                                break;
                            // The source finish plus the delay is taken as this activity's end,
                            // and CalculateStartDate turns it into the start that yields that end.
                            case ControlFlowRelationshipType.FinishToFinish:
                                var finishDateForEndDate = GetSourceActivityFinishDateWithDelay(inputControlFlow);
                                finishDateForEndDate = CalculateStartDate(finishDateForEndDate);
                                earliestStartDate = DateTimeComparer.GetLatestDate(finishDateForEndDate, earliestStartDate);
                                break;
                            // As with FinishToFinish, but the source's start plus the delay bounds
                            // this activity's end.
                            case ControlFlowRelationshipType.StartToFinish:
                                var startDateForEndDate = GetSourceActivityStartDateWithDelay(inputControlFlow);
                                startDateForEndDate = CalculateStartDate(startDateForEndDate);
                                earliestStartDate = DateTimeComparer.GetLatestDate(startDateForEndDate, earliestStartDate);
                                break;
                        }
                    }
                }
            }
            else
            {
                // PMS 10901: DateTime.MinValue is used in GetLatestDate, therefore the manual scheduled parent StartDate should be set only in case no control flow
                // has been found for the activity
                if (!Equals(manualScheduledParentOrRootActivity, null))
                {
                    // With no predecessors, a non-parent activity that is neither automatically
                    // scheduled nor as late as possible takes the ancestor's start; a parent
                    // activity does so only when it currently begins before the ancestor.
                    if (!IsParent(ScheduleBaseActivity))
                    {
                        if (ScheduleBaseActivity.SchedulingKind != ActivitySchedulingKind.AutomaticScheduling &&
                            ScheduleBaseActivity.Restriction != ActivityRestrictionKind.AsLateAsPossible)
                        {
                            earliestStartDate = manualScheduledParentOrRootActivity.StartDate;
                        }
                    }
                    else if (ScheduleBaseActivity.StartDate < manualScheduledParentOrRootActivity.StartDate)
                    {
                        earliestStartDate = manualScheduledParentOrRootActivity.StartDate;
                    }
                }              
            }

            // Every activity that is not manually scheduled is clamped to the ancestor's start.
            // Example: the ancestor starts on the 10th and predecessors allow the 8th, so the 10th
            // is returned.
            if (!Equals(manualScheduledParentOrRootActivity, null) && ScheduleBaseActivity.SchedulingKind != ActivitySchedulingKind.ManualScheduling)
            {
                earliestStartDate = DateTimeComparer.GetLatestDate(manualScheduledParentOrRootActivity.StartDate, earliestStartDate);
            }
            // Earliest start date should be never DateTime.MinValue. ScheduleBaseActivity.StartDate is used as a fallback.
            if (earliestStartDate.Equals(DateTime.MinValue))
            {
                earliestStartDate = ScheduleBaseActivity.StartDate;
            }
            return earliestStartDate;
        }

        private Activity FindManualScheduledParentOrRoot(Activity child)
        {
            // Walks up the Owner chain and stops at the first owner that is not an Activity or is
            // the root.
            for (var activity = child.Owner as Activity;
                !Equals(activity, null) && activity != SchedulingCoreObjectsHandler.RootActivity;
                activity = activity.Owner as Activity)
            {
                if (activity.SchedulingKind != ActivitySchedulingKind.NoScheduling)
                {
                    return activity;
                }
            }
            return SchedulingCoreObjectsHandler.RootActivity;
        }

        /// <summary>
        /// Gives the start a predecessor entry contributes. For a NoScheduling source with children
        /// this is the earliest leaf start in its subtree; otherwise it is the source's own start.
        /// Either way it is then shifted by the entry's largest delay.
        /// </summary>
        private DateTime GetSourceActivityStartDateWithDelay(KeyValuePair<Activity, List<ControlFlow>> inputControlFlows)
        {
            var inputActivities = SchedulingCoreObjectsHandler.ProjectPlanBranchFetcher.GetChildActivities(inputControlFlows.Key);
            DateTime inputActivityStartDate;

            if (inputActivities.Any() && inputControlFlows.Key.SchedulingKind == ActivitySchedulingKind.NoScheduling)
            {
                inputActivityStartDate = inputActivities.Min(child => GetParentActivityStartDateRecursive(child));
            }
            else
            {
                inputActivityStartDate = inputControlFlows.Key.StartDate;
            }

            // The list always has at least one flow here, because this is only called while
            // iterating that list, so Max has an element.
            return GetDateWithDelay(inputControlFlows.Value.Max(cf => cf.DelayDuration), inputActivityStartDate);
        }

        /// <summary>
        /// Descends to the leaves through every level, whatever each level's SchedulingKind, and
        /// returns the smallest leaf StartDate; a leaf returns its own start.
        /// </summary>
        private DateTime GetParentActivityStartDateRecursive(Activity activity)
        {
            var children = SchedulingCoreObjectsHandler.ProjectPlanBranchFetcher.GetChildActivities(activity);
            if (children.Any())
            {
                return children.Min(child => GetParentActivityStartDateRecursive(child));
            }
            return activity.StartDate;
        }

        /// <summary>
        /// Mirrors the start variant. For a NoScheduling source with children it takes the latest
        /// date GetParentActivityFinishDateRecursive gives among them; otherwise it takes the
        /// source's EndDate. The result is shifted by the entry's largest delay.
        /// </summary>
        private DateTime GetSourceActivityFinishDateWithDelay(KeyValuePair<Activity, List<ControlFlow>> inputControlFlows)
        {
            var inputActivities = SchedulingCoreObjectsHandler.ProjectPlanBranchFetcher.GetChildActivities(inputControlFlows.Key);
            DateTime inputActivityEndDate;

            if (inputActivities.Any() && inputControlFlows.Key.SchedulingKind == ActivitySchedulingKind.NoScheduling)
            {
                inputActivityEndDate = inputActivities.Max(child => GetParentActivityFinishDateRecursive(child));
            }
            else
            {
                inputActivityEndDate = inputControlFlows.Key.EndDate;
            }

            return GetDateWithDelay(inputControlFlows.Value.Max(cf => cf.DelayDuration), inputActivityEndDate);
        }

        #endregion
    }

}
