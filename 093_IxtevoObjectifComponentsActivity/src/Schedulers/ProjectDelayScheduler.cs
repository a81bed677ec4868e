/*
 * Computes how many working days each activity of a project is behind schedule. It pushes that
 * delay forward through control-flow successors and up to automatically scheduled parents, and can
 * then fire a "CheckDelay" state change on each activity not in a pattern. GetDelayedActivities
 * fills the shared _delayByActivityId map in three passes: it picks the late activities,
 * propagates each one's delay along its output control flows, then rolls recorded delays up the
 * parent chain. When two paths give one activity different delays, the larger is kept. The map is
 * also stored in the session's extended data under "ProjectDelayScheduler.DelayByActivityId".
 */
using log4net;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Calculators;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Utils;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaServiceInterface;
using System;
using System.Linq;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Schedulers
{
    internal class ProjectDelayScheduler
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(ProjectDelayScheduler));
        private readonly RiaSession _session;
        private readonly Project _project;
        private readonly ProjectWorkingDayCalculator _projectWorkingDayCalculator;
        /// <summary>
        /// Delay in days keyed by activity Id. Every update keeps the maximum and nothing clears
        /// it, so a second call on the same instance merges into the earlier results.
        /// </summary>
        private readonly Dictionary<long, int> _delayByActivityId = new Dictionary<long, int>();

        internal ProjectDelayScheduler(RiaSession session, Project project)
        {
            _session = session;
            _project = project;
            // The working-day calculator is built once here and shared by the day and tick
            // duration methods below.
            _projectWorkingDayCalculator = new ProjectWorkingDayCalculator(_project, _session.GetNHibernateSession());
        }

        
        internal void NotifyDelayedActivities()
        {
            // With no project, nothing is computed, stored or notified.
            if (_project == null) return;
            GetDelayedActivities();
            // The map is put into the session before any state change is triggered, so it is
            // already present when the "CheckDelay" transitions run.
            _session.SetExtendedSessionData("ProjectDelayScheduler.DelayByActivityId", _delayByActivityId);
            foreach(var activity in _project.GetActivities(_session).Where(activity => !activity.IsInPattern()))
            {
                StateHandler.ChangeState(_session, activity, "CheckDelay");
            }
        }

        
        internal Dictionary<long, int> GetDelayedActivities()
        {
            // A null project yields a fresh empty map, not the field, and nothing is written to
            // the session.
            if (_project == null) return new Dictionary<long, int>();
            _logger.InfoFormat("GetDelayedActivities for project <{0}>.", _project.Name);
            // ToDictionary throws ArgumentException if two activities share an Id.
            var potentialActivities = _project.GetActivities(_session).Where(activity => !activity.IsInPattern())
                .ToDictionary(activity => activity.Id, activity => activity);
            // This is evaluated lazily: ActivityIsDelayed runs only while
            // CalculateDelayedActivities enumerates the sequence.
            var delayedAcitivities = potentialActivities.Values.Where(ActivityIsDelayed);
            CalculateDelayedActivities(delayedAcitivities);
            // The keys are copied first because CalculateParentActivityDelays adds parent entries,
            // which would break a live enumeration of the map. Ids reached only through
            // propagation that are not among the project's non-pattern activities get no parent
            // rollup.
            foreach (var delayedActivityId in _delayByActivityId.Keys.ToList())
            {
                Activity delayedActivity;
                if (potentialActivities.TryGetValue(delayedActivityId, out delayedActivity))
                {
                    CalculateParentActivityDelays(delayedActivity);
                }
            }
            _session.SetExtendedSessionData("ProjectDelayScheduler.DelayByActivityId", _delayByActivityId);
            return _delayByActivityId;
        }

        /// <summary>
        /// Walks up the parent chain, raising each automatically scheduled parent to at least its
        /// child's delay, and stops at the first parent that is missing or scheduled another way.
        /// Example: child delay 3, parent already 1, grandparent manual; the parent becomes 3 and
        /// the walk ends at the grandparent.
        /// </summary>
        private void CalculateParentActivityDelays(Activity activity)
        {
            if (activity.Parent == null || activity.Parent.SchedulingKind != ActivitySchedulingKind.AutomaticScheduling)
            {
                return;
            }
            int duration;
            // After the first step this always succeeds, because the current activity's entry was
            // just written.
            if(!_delayByActivityId.TryGetValue(activity.Id, out duration))
            {
                return;
            }
            int durationTest;
            if (_delayByActivityId.TryGetValue(activity.Parent.Id, out durationTest))
            {
                _delayByActivityId[activity.Parent.Id] = Math.Max(durationTest, duration);
            }
            else
            {
                _delayByActivityId.Add(activity.Parent.Id, duration);
            }
            CalculateParentActivityDelays(activity.Parent);
        }

        private void CalculateDelayedActivities(IEnumerable<Activity> delayedActivities)
        {
            foreach (var activity in delayedActivities)
            {
                CalculateDelayedActivities(activity);
            }
        }

        private void CalculateDelayedActivities(Activity delayedActivity)
        {
            // Delays are measured from today's date at midnight, so the time of day of the call
            // does not matter.
            var currentTime = DateTime.Now.Date;
            var currentDuration = 0;
            // Past its end and never started: the delay counts from the planned start, not the
            // end.
            if ((delayedActivity.EndDate < currentTime) && (!delayedActivity.IsStarted))
            {
                currentDuration = CalculateDurationInDays(delayedActivity.StartDate.Date, currentTime);
            }
            else if ((delayedActivity.EndDate < currentTime) && (!delayedActivity.IsFinished))
            {
                currentDuration = CalculateDurationInDays(delayedActivity.EndDate.Date, currentTime);
            }
            else if ((delayedActivity.StartDate < currentTime) && (!delayedActivity.IsStarted))
            {
                currentDuration = CalculateDurationInDays(delayedActivity.StartDate.Date, currentTime);
            }
            // A zero count records nothing and starts no propagation.
            if (currentDuration == 0)
            {
                return;
            }
            CalculateDelayedActivities(delayedActivity, currentDuration, new List<Activity>());
        }

        /// <summary>
        /// Records the delay, keeping the larger of old and new, and hands the remainder to
        /// successors. The visited list guards against cycles along one path only: each branch gets
        /// its own copy, so an activity reached by two routes is processed twice and the map keeps
        /// the maximum.
        /// </summary>
        private void CalculateDelayedActivities(Activity delayedActivity, int delay, IList<Activity> alreadyNotifiedActivities)
        {
            if (delay == 0)
            {
                return;
            }
            if (alreadyNotifiedActivities.Contains(delayedActivity))
            {
                return;
            }
            alreadyNotifiedActivities.Add(delayedActivity);
            // A negative delay is not recorded, but successors are still walked.
            if (delay > 0)
            {
                int oldDelay;
                if (_delayByActivityId.TryGetValue(delayedActivity.Id, out oldDelay))
                {
                    _delayByActivityId[delayedActivity.Id] = Math.Max(delay, oldDelay);
                }
                else
                {
                    _delayByActivityId.Add(delayedActivity.Id, delay);
                }
            }
            foreach (var outputControlFlow in delayedActivity.OutputControlFlows)
            {
                // The target and whatever WithChildren yields through ChildActivities are each
                // treated as successors of this flow.
                foreach (var activity in outputControlFlow.TargetActivity.WithChildren(target => target.ChildActivities))
                {
                    // The buffer is the slack in days before this successor is affected. Example:
                    // delay 5 with buffer 2 passes 3 on; buffer 5 passes 0, which returns at once;
                    // buffer 6 passes nothing.
                    var bufferDuration = GetBufferForControlFlow(outputControlFlow, activity);
                    if(bufferDuration <= delay)
                    {
                        CalculateDelayedActivities(activity, delay - bufferDuration, alreadyNotifiedActivities.ToList());
                    }
                }
            }
            
        }

        /// <summary>
        /// True when the planned start has passed without a start, or the planned end has passed
        /// without a finish. Each such case lands in one of the three branches of
        /// CalculateDelayedActivities.
        /// </summary>
        private bool ActivityIsDelayed(Activity activity)
        {
            var currentTime = DateTime.Now.Date;
            return (activity.StartDate < currentTime && !activity.IsStarted) || (activity.EndDate < currentTime && !activity.IsFinished);
        }

        /// <summary>
        /// Slack in working days for one control flow: the gap between the dates its relationship
        /// type links, minus the flow's lag rounded up to whole days. Any relationship type without
        /// its own case is measured start to start.
        /// </summary>
        private int GetBufferForControlFlow(ControlFlow controlFlow, Activity targetActivity)
        {
            int durationInDays;
            switch (controlFlow.RelationshipType)
            {
                case ControlFlowRelationshipType.StartToStart:
                    durationInDays = CalculateDurationInDays(controlFlow.SourceActivity.StartDate, targetActivity.StartDate);
                    break;
                case ControlFlowRelationshipType.FinishToStart:
                    durationInDays = CalculateDurationInDays(controlFlow.SourceActivity.EndDate, targetActivity.StartDate);
                    break;
                case ControlFlowRelationshipType.StartToFinish:
                    durationInDays = CalculateDurationInDays(controlFlow.SourceActivity.StartDate, targetActivity.EndDate);
                    break;
                default:
                    durationInDays = CalculateDurationInDays(controlFlow.SourceActivity.StartDate, targetActivity.StartDate);
                    break;
            }
            // This is the ceiling of DelayDuration over DefaultWorkingTimePerDay. With 12 and 8 in
            // the same unit, 12 / 8 gives 1 and the remainder 4 adds 1, so the lag is 2 days.
            var bufferDuration = (int)(controlFlow.DelayDuration / _project.DefaultWorkingTimePerDay) + (controlFlow.DelayDuration % _project.DefaultWorkingTimePerDay > 0 ? 1 : 0);
            // A negative result, where the target sits closer than the lag, makes the delay passed
            // on larger than the incoming one.
            return durationInDays - bufferDuration;
        }

        internal int CalculateDurationInDays(DateTime firstDateTime, DateTime secondDateTime)
        {
            // Counts working days with this project and this instance's working-day calculator.
            return ProjectDurationScheduler.CalculateDurationInDays(_project, _projectWorkingDayCalculator, firstDateTime, secondDateTime);
        }

        /// <summary>
        /// Sums working time in ticks from startDate to endDate, one calendar day at a time. Only
        /// the first day can start part-way, and the last day stops at endDate, clamped to the
        /// working-day end. Example with 08:00–17:00: Monday 10:00 to Tuesday 12:00 gives 7 h plus
        /// 4 h, 11 hours in ticks.
        /// </summary>
        internal long CalculateDurationInTicks(DateTime startDate, DateTime endDate)
        {
            DateTime tmpStartDate = startDate;
            long duration = 0;
            while (tmpStartDate.Date <= endDate.Date)
            {
                // A non-working day adds nothing; a non-working end day just lets the loop run
                // past endDate and exit.
                if (_projectWorkingDayCalculator.CheckIsWorkingDay(tmpStartDate))
                {
                    if (tmpStartDate.Date != endDate.Date)
                    {
                        long durationInDay;
                        // A start before the working-day start counts the full working day.
                        if (tmpStartDate.TimeOfDay > _project.DefaultWorkingDayStartTime.TimeOfDay)
                        {
                            durationInDay = (_project.DefaultWorkingDayEndTime.TimeOfDay - tmpStartDate.TimeOfDay).Ticks;
                        }
                        else
                        {
                            durationInDay = (_project.DefaultWorkingDayEndTime.TimeOfDay - _project.DefaultWorkingDayStartTime.TimeOfDay).Ticks;
                        }
                        // A start after the working-day end gives a negative span, which adds
                        // nothing.
                        if (durationInDay > 0)
                        {
                            duration += durationInDay;
                        }
                    }
                    else
                    {
                        // An end at or before the working-day start adds nothing for the last day.
                        if (endDate.TimeOfDay <= _project.DefaultWorkingDayStartTime.TimeOfDay)
                        {
                            break;
                        }
                        var tmpEndDate = endDate.TimeOfDay > _project.DefaultWorkingDayEndTime.TimeOfDay ? _project.DefaultWorkingDayEndTime : endDate;
                        long durationInDay;
                        if (tmpStartDate.TimeOfDay > _project.DefaultWorkingDayStartTime.TimeOfDay)
                        {
                            durationInDay = (tmpEndDate.TimeOfDay - tmpStartDate.TimeOfDay).Ticks;
                        }
                        else
                        {
                            durationInDay = (tmpEndDate.TimeOfDay - _project.DefaultWorkingDayStartTime.TimeOfDay).Ticks;
                        }
                        // Every path in this branch leaves the loop, since the end date has been
                        // reached.
                        if (durationInDay <= 0)
                        {
                            break;
                        }
                        duration += durationInDay;
                        break;
                    }
                }
                // Stepping to the next day at midnight is what makes each later day count from the
                // working-day start.
                tmpStartDate = tmpStartDate.AddDays(1).Date;
            }
            return duration;
        }
    }
}
