/*
 * Schedules an activity at tick precision: it finds start and end dates, durations and each
 * resource's planned workload and costs by walking the calendar one day at a time. The
 * workload-driven schedulers use CalculateWorkingTime to measure each day's capacity and subtract
 * it from the remaining workload. On the final day, CalculateDateTimeAndWorkingTime walks minute
 * by minute to place the exact finish or start time. Per-resource day offsets from start or finish
 * grow as days pass, feed each day's planned time, and are written back to the stored working
 * times by RecalculateOffsetsFromFinish. The fixed-duration variants use only the project's
 * default working window, and the shifting methods move a date to the nearest working moment
 * within ten days.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Schedulers;
using Ixtevo.Objectif.Components.CoreComponent.CalendarCommon;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.CalendarCommon;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Calculators
{
    /// <summary>
    /// Resource-aware date calculator. Its day walks read and write the base class's shared state:
    /// the fetched ActivityResources list and the ActivityTotalWorkingTime accumulators. Callers
    /// that accumulate totals fetch resources and initialize those totals first, then call
    /// AssignWorkingTimesToResources after the walk.
    /// </summary>
    internal sealed class TickPrecisionActivityDateCalculator
        : BaseActivityDateCalculator
    {
        /// <summary>
        /// Project default working window as an interval. GetResourceIntraDayTimeintervals uses it
        /// as the basis of the working-time ratio when neither the resource nor the project
        /// calendar supplies any interval for a date.
        /// </summary>
        private readonly IntraDayTimeInterval _defaultProjectIntraDayTimeInterval;

        /// <summary>
        /// Takes only the time-of-day parts of the project's default start and end. For example,
        /// defaults of 08:00 and 17:00 on any date give an interval of 08:00–17:00.
        /// </summary>
        internal TickPrecisionActivityDateCalculator(SchedulingCoreObjectsHandler schedulingCoreObjectHandler, Activity calculationBaseActivity)
            : base(schedulingCoreObjectHandler, calculationBaseActivity)
        {
            _defaultProjectIntraDayTimeInterval = new IntraDayTimeInterval(
                CalculationBaseActivity.Project.DefaultWorkingDayStartTime.TimeOfDay,
                CalculationBaseActivity.Project.DefaultWorkingDayEndTime.TimeOfDay);
        }

        #region Schedule

        /// <summary>
        /// Finds the finish time by consuming the activity's workload forward from startDate. If
        /// there are no resources, it returns startDate unchanged. Manual scheduling uses Workload;
        /// every other kind uses FixedPlannedWorkload. Each whole day's capacity is subtracted from
        /// the workload until the rest fits into one day. That last day is then placed to the
        /// minute. Per-day results are added to ActivityTotalWorkingTime, and the accumulated
        /// offsets are pushed into the stored working times before the working times are assigned
        /// to the resources.
        /// </summary>
        internal override DateTime CalculateEndDateWithoutFixedDuration(DateTime startDate)
        {
            var endDate = startDate;
            // Day index per resource id, counted from the activity start. It is handed to
            // CalculateWorkingTime so each resource's planned time can depend on how far into the
            // activity the walk has moved.
            var offsetsFromStart = new Dictionary<long, long>();

            FetchActivityResources();
            if (!ActivityResources.Any())
            {
                return endDate;
            }

            InitializeTotalWorkingTime();

            var remainingWorkload = CalculationBaseActivity.SchedulingKind == ActivitySchedulingKind.ManualScheduling
                ? CalculationBaseActivity.Workload
                : CalculationBaseActivity.FixedPlannedWorkload;
            foreach (var activityResource in ActivityResources)
            {
                offsetsFromStart.Add(activityResource.Id, 0);
            }

            // Tolerance below which leftover work is treated as done: 10,000 ticks per resource.
            // With three resources the threshold is 30,000 ticks, so a remainder of 25,000 ticks
            // ends the walk instead of opening another day.
            var remainingWorkThreshold = 10000L * ActivityResources.Count;
            while (remainingWorkload > remainingWorkThreshold)
            {
                if (ActivityResources.Any())
                {
                    // The availability check runs only when every resource has a project user. It
                    // throws when none of them has a calendar reaching the current date or later;
                    // a missing calculator counts as no calendar. The message packs a key, the
                    // activity name, the date and the users' full names, separated by pipes.
                    if (ActivityResources.All(res => res.ProjectUser != null))
                    {
                        if (!ActivityResources.Any(res => SchedulingCoreObjectsHandler.GetProjectUserWorkingDayCalculator(res.ProjectUser)?.HasAnyCalendarsInPresentOrFuture(endDate) ?? false))
                        {
                            throw new Exception($"_MESSAGE_|ActivityResourceNotAvailableFromDate|{CalculationBaseActivity.Name}|{endDate.ToShortDateString()}|{$" ({string.Join(", ", ActivityResources.Select(res => res.ProjectUser?.User?.DatabaseUser?.FullName))})"}");
                        }
                    }
                }

                if (ActivityResources.Any())
                {
                    // When every resource has zero PlannedWorkingTime and the day offset has
                    // passed every stored working time's OffsetFromStart, no stored period is left
                    // ahead. The walk then stops with an availability error instead of adding
                    // further days.
                    if (ActivityResources.All(res => res.PlannedWorkingTime == 0))
                    {
                        if (ActivityResources.All(res => SchedulingCoreObjectsHandler.ActivityResourcesFetcher.GetFetchedActivityResourceWorkingTimes(res).All(
                                                             t => t.OffsetFromStart < offsetsFromStart[res.Id])))
                        {
                            throw new Exception($"_MESSAGE_|ActivityResourceNotAvailableFromDate|{CalculationBaseActivity.Name}|{endDate.ToShortDateString()}");
                        }
                    }
                }

                // Uses endDate.TimeOfDay as the lower bound of the day. On the first day this is
                // the requested start time. After the walk moves to a later day, endDate is
                // midnight, so the whole day counts.
                var workingTime = CalculateWorkingTime(endDate, endDate.TimeOfDay, null, offsetsFromStart, null,
                                                       out var effectiveWorkingTimeByResource);
                if (workingTime > 0)
                {
                    long effectiveWorkTimeOnDay;
                    // This decides whether the current day is the last one. Example: with 10 h
                    // left and 8 h of capacity today, the full 8 h is consumed and 2 h carries
                    // over. With 12 h of capacity, the whole remainder is taken today. The minute
                    // walk then fixes the exact finish and replaces the per-resource figures for
                    // that day with its own.
                    if (remainingWorkload > workingTime + remainingWorkThreshold)
                    {
                        effectiveWorkTimeOnDay = workingTime;
                    }
                    else
                    {
                        effectiveWorkTimeOnDay = remainingWorkload;
                        endDate = CalculateDateTimeAndWorkingTime(endDate,
                                                                  remainingWorkload,
                                                                  offsetsFromStart, null,
                                                                  out effectiveWorkingTimeByResource);
                    }

                    remainingWorkload -= effectiveWorkTimeOnDay;
                }

                // Adds the day's per-resource time and costs to the totals. A resource missing
                // from the dictionary for this day is non-working for its user or has no
                // intervals, so it adds nothing and its offset does not advance.
                foreach (var kvp in effectiveWorkingTimeByResource)
                {
                    var workingTimeByResource = kvp.Value ?? new WorkingTime();
                    ActivityResourcePlannedWorkingTime wtpfold = ActivityTotalWorkingTime[kvp.Key];
                    wtpfold.TotalPlannedWorkingTime += workingTimeByResource.PlannedWorkingTime;
                    wtpfold.TotalInternalPersonalPlannedCosts += workingTimeByResource.InternalPersonalPlannedCosts;
                    wtpfold.TotalExternalPersonalPlannedCosts += workingTimeByResource.ExternalPersonalPlannedCosts;
                    // The walk only moves forward, so endDate shares startDate's date on the first
                    // day only. Time recorded here is the first day's share.
                    if (endDate.Date == startDate.Date)
                    {
                        //can only change on first date
                        wtpfold.PlannedWorkingTimeOnFirstDay += workingTimeByResource.PlannedWorkingTime;
                    }

                    // remainingWorkload drops to zero or below only in the iteration that places
                    // the finish, so this records the last day's share.
                    if (remainingWorkload <= 0)
                    {
                        //can only change on last date
                        wtpfold.PlannedWorkingTimeOnLastDay += workingTimeByResource.PlannedWorkingTime;
                    }

                    // Offsets advance only while work remains, so after the loop each offset is
                    // the index of the last day that resource worked.
                    if (remainingWorkload > 0)
                    {
                        offsetsFromStart[kvp.Key]++;
                    }
                }

                // Moves to the next midnight. The MaxValue guard keeps AddDays from throwing
                // ArgumentOutOfRangeException on the final representable date.
                if (remainingWorkload > 0)
                {
                    if (endDate.Date < DateTime.MaxValue.Date)
                    {
                        endDate = endDate.AddDays(1).Date;
                    }
                }
            }
            // The final offsets are each resource's span in days; the stored working times'
            // OffsetFromFinish values are rewritten to match that span before they are assigned.
            RecalculateOffsetsFromFinish(offsetsFromStart);
            AssignWorkingTimesToResources();
            return endDate;
        }

        /// <summary>
        /// Returns the ticks all resources can work on a date, optionally limited to the window
        /// from fixStartTimeOfDay to fixFinishTimeOfDay. It also fills a per-resource WorkingTime
        /// with the scaled time and the internal and external costs. A project non-working day
        /// yields 0 and an empty dictionary. A resource whose user calendar marks the date
        /// non-working gets no entry and contributes nothing.
        /// </summary>
        private long CalculateWorkingTime(DateTime date,
            TimeSpan? fixStartTimeOfDay,
            TimeSpan? fixFinishTimeOfDay,
            Dictionary<long, long> offsetsFromStart,
            Dictionary<long, long> offsetsFromFinish,
            out Dictionary<long, WorkingTime> effectiveWorkingTimeByResource)
        {
            effectiveWorkingTimeByResource = new Dictionary<long, WorkingTime>();
            if (!SchedulingCoreObjectsHandler.ProjectWorkingDayCalculator.CheckIsWorkingDay(date))
            {
                return 0;
            }

            long effectiveWorkTimeOnDay = 0;
            foreach (var activityResource in ActivityResources)
            {
                long effectiveWorkingTimeOnDayResource = 0;
                long workingTimeOnDayResource = 0;
                if (activityResource.ProjectUser == null ||
                    SchedulingCoreObjectsHandler.GetProjectUserWorkingDayCalculator(activityResource.ProjectUser).CheckIsWorkingDay(date))
                {
                    // The planned working time depends on the offsets passed in, from start or
                    // from finish. That lets the same resource carry different planned amounts on
                    // the first, middle and last days.
                    var plannedWorkingTimeResourceInTicks = CalculateActivityResourcePlannedWorkingTime(activityResource, offsetsFromStart, offsetsFromFinish);
                    GetResourceIntraDayTimeintervals(activityResource, date, plannedWorkingTimeResourceInTicks,
                                                     out var intraDayTimeIntervalsForResource, out var resourceWorkingTimeRatioForDate);
                    // Special case for dates that neither the project nor the resource's user
                    // defines as a working day, checked only when the window is unrestricted (no
                    // finish bound, and no start bound or a start at midnight). There, the
                    // resource's full planned time counts as is, bypassing intervals and the
                    // ratio.
                    if (!SchedulingCoreObjectsHandler.ProjectWorkingDayCalculator.GetWorkingDays(date).Any()
                        && (activityResource.ProjectUser == null
                            || !SchedulingCoreObjectsHandler.GetProjectUserWorkingDayCalculator(activityResource.ProjectUser).GetWorkingDays(date).Any()) &&
                        fixFinishTimeOfDay == null && (fixStartTimeOfDay == null || fixStartTimeOfDay.Equals(TimeSpan.Zero)))
                    {
                        workingTimeOnDayResource = plannedWorkingTimeResourceInTicks;
                    }
                    else
                    {
                        // A resource without intervals is skipped completely, so no costs are
                        // computed and no dictionary entry is made for it.
                        if (!intraDayTimeIntervalsForResource.Any())
                        {
                            continue;
                        }

                        // If the earliest interval start and the latest interval end already lie
                        // inside the window, every interval counts whole. For example, 08:00–12:00
                        // plus 13:00–17:00 gives 8 h.
                        var startTimeSpan = intraDayTimeIntervalsForResource.OrderBy(ti => ti.StartTimeOfDay).FirstOrDefault();
                        var endTimeSpan = intraDayTimeIntervalsForResource.OrderByDescending(ti => ti.EndTimeOfDay).FirstOrDefault();
                        if ((fixStartTimeOfDay == null || startTimeSpan.StartTimeOfDay >= fixStartTimeOfDay)
                            && (fixFinishTimeOfDay == null || endTimeSpan.EndTimeOfDay <= fixFinishTimeOfDay))
                        {
                            effectiveWorkingTimeOnDayResource += intraDayTimeIntervalsForResource.Sum(ti => ti.EndTimeOfDay.Ticks - ti.StartTimeOfDay.Ticks);
                        }
                        else
                        {
                            // Clips each interval to the window, in start order. A null
                            // fixStartTimeOfDay makes the lifted comparisons false, so it acts as
                            // no lower bound. Example: with intervals 08–12 and 13–17, a start of
                            // 10:00 and a finish of 14:00, the first interval adds 2 h and the
                            // second adds 1 h, giving 3 h. Any interval starting at or after 14:00
                            // ends the loop.
                            foreach (var intraDayTimeInterval in intraDayTimeIntervalsForResource.OrderBy(ti => ti.StartTimeOfDay))
                            {
                                if (fixStartTimeOfDay >= intraDayTimeInterval.EndTimeOfDay)
                                {
                                    continue;
                                }

                                if (fixFinishTimeOfDay != null && intraDayTimeInterval.StartTimeOfDay >= fixFinishTimeOfDay.Value)
                                {
                                    break;
                                }

                                // The finish falls inside this interval. It counts from the later
                                // of the interval start and the window start up to the finish.
                                // Later intervals start at or after the finish and are cut off by
                                // the break on the next pass.
                                if (fixFinishTimeOfDay != null && fixFinishTimeOfDay.Value <= intraDayTimeInterval.EndTimeOfDay)
                                {
                                    if (fixStartTimeOfDay > intraDayTimeInterval.StartTimeOfDay)
                                    {
                                        effectiveWorkingTimeOnDayResource += fixFinishTimeOfDay.Value.Subtract(fixStartTimeOfDay.Value).Ticks;
                                    }
                                    else
                                    {
                                        effectiveWorkingTimeOnDayResource +=
                                            fixFinishTimeOfDay.Value.Subtract(intraDayTimeInterval.StartTimeOfDay).Ticks;
                                    }

                                    continue;
                                }

                                // The start falls inside this interval, so only the part from the
                                // start to the interval end counts.
                                if (fixStartTimeOfDay > intraDayTimeInterval.StartTimeOfDay)
                                {
                                    effectiveWorkingTimeOnDayResource +=
                                        intraDayTimeInterval.EndTimeOfDay.Subtract(fixStartTimeOfDay.Value).Ticks;
                                    continue;
                                }

                                effectiveWorkingTimeOnDayResource +=
                                    intraDayTimeInterval.EndTimeOfDay.Subtract(intraDayTimeInterval.StartTimeOfDay).Ticks;
                            }
                        }

                        // Scales the clipped clock time by the resource's ratio for the day and
                        // truncates to whole ticks. For example, 8 h of intervals at a ratio of
                        // 0.5 gives 4 h of work.
                        workingTimeOnDayResource = (long)(effectiveWorkingTimeOnDayResource * resourceWorkingTimeRatioForDate);
                    }

                    effectiveWorkTimeOnDay += workingTimeOnDayResource;

                    double internalHourlyRate = 0;
                    double externalHourlyRate = 0;
                    // Costs are the scaled time in hours times the hourly rate that applies on
                    // this date. Four hours at an internal rate of 50 give internal costs of 200.
                    HourlyRateCalculator.GetHourlyRate(activityResource, date, out internalHourlyRate, out externalHourlyRate);

                    var workingCostsIntern = workingTimeOnDayResource / (double)TimeSpan.TicksPerHour * internalHourlyRate;
                    var workingCostsExtern = workingTimeOnDayResource / (double)TimeSpan.TicksPerHour * externalHourlyRate;
                    effectiveWorkingTimeByResource[activityResource.Id] = new WorkingTime
                    {
                        PlannedWorkingTime = workingTimeOnDayResource,
                        InternalPersonalPlannedCosts = workingCostsIntern,
                        ExternalPersonalPlannedCosts = workingCostsExtern
                    };
                }
            }

            return effectiveWorkTimeOnDay;
        }

        /// <summary>
        /// Walks one minute at a time from dateTime and spends one ratio-weighted minute for every
        /// resource working in that minute, until the remaining workload is at or below the
        /// threshold. The walk goes forward when offsetsFromFinish is null and backward otherwise,
        /// and it returns the minute reached. It throws if dateTime is not a project working day.
        /// Intervals and ratios are computed once, for dateTime's date.
        /// </summary>
        private DateTime CalculateDateTimeAndWorkingTime(DateTime dateTime, long remainingWorkloadInResourceTicks, Dictionary<long, long> offsetsFromStart,
            Dictionary<long, long> offsetsFromFinish, out Dictionary<long, WorkingTime> effectiveWorkingTimeByResource)
        {
            var date = dateTime.Date;
            effectiveWorkingTimeByResource = new Dictionary<long, WorkingTime>();
            if (!SchedulingCoreObjectsHandler.ProjectWorkingDayCalculator.CheckIsWorkingDay(dateTime))
            {
                throw new Exception("FinishDate must not be a non working day.");
            }

            var resourceWorkingTimeRatios = new Dictionary<long, double>();

            var activityResourceIntraDayTimeIntervals = new Dictionary<long, IEnumerable<IntraDayTimeInterval>>();
            foreach (var activityResource in ActivityResources)
            {
                // Every resource gets an entry up front, even if it works no minute. Callers can
                // therefore index each resource's totals safely, unlike with CalculateWorkingTime.
                effectiveWorkingTimeByResource[activityResource.Id] = new WorkingTime();
                var plannedWorkingTimeResourceInTicks = CalculateActivityResourcePlannedWorkingTime(activityResource, offsetsFromStart, offsetsFromFinish);
                GetResourceIntraDayTimeintervals(activityResource, dateTime.Date, plannedWorkingTimeResourceInTicks,
                                                 out var intraDayTimeIntervalsForResource, out var resourceWorkingTimeRatioForDate);
                activityResourceIntraDayTimeIntervals[activityResource.ID] = intraDayTimeIntervalsForResource;
                resourceWorkingTimeRatios[activityResource.ID] = resourceWorkingTimeRatioForDate;
            }

            var remainingWorkThreshold = 10000L * ActivityResources.Count;

            // When calculating backwards from midnight, start at the end of that day
            if (offsetsFromFinish != null && remainingWorkloadInResourceTicks > remainingWorkThreshold && dateTime.TimeOfDay.Ticks == 0)
            {
                dateTime = dateTime.AddDays(1);
            }

            while (remainingWorkloadInResourceTicks > remainingWorkThreshold)
            {
                // skip hours outside of working hours
                foreach (var activityResource in ActivityResources)
                {
                    // A minute is skipped for a resource whose user calendar marks the day
                    // non-working. Before skipping, if every resource has a user and none has a
                    // calendar in the direction of the walk (past when going backward, future when
                    // going forward), it throws the availability error.
                    if (activityResource.ProjectUser != null && !SchedulingCoreObjectsHandler.GetProjectUserWorkingDayCalculator(activityResource.ProjectUser).CheckIsWorkingDay(dateTime))
                    {
                        if (ActivityResources.Any())
                        {
                            if (ActivityResources.All(res => res.ProjectUser != null))
                            {
                                Func<ProjectUserWorkingDayCalculator, DateTime, bool> predicateCheckCalendars;
                                if (offsetsFromFinish != null)
                                {
                                    predicateCheckCalendars =
                                        (calculator, time) => calculator.HasAnyCalendarsInPresentOrPast(dateTime.Date);
                                }
                                else
                                {
                                    predicateCheckCalendars =
                                        (calculator, time) => calculator.HasAnyCalendarsInPresentOrFuture(dateTime.Date);
                                }

                                if (!ActivityResources.Any(
                                        res =>
                                        {
                                            var workingDayCalculator = SchedulingCoreObjectsHandler.GetProjectUserWorkingDayCalculator(res.ProjectUser);
                                            return workingDayCalculator != null && predicateCheckCalendars(workingDayCalculator, dateTime.Date);
                                        }))
                                {
                                    throw new Exception($"_MESSAGE_|ActivityResourceNotAvailableFromDate|{CalculationBaseActivity.Name}|{dateTime.Date.ToShortDateString()}|{$" ({string.Join(", ", ActivityResources.Select(res => res.ProjectUser?.User?.DatabaseUser?.FullName))})"}");
                                }
                            }
                        }

                        continue;
                    }

                    if (ActivityResources.Any())
                    {
                        if (ActivityResources.All(res => res.PlannedWorkingTime == 0))
                        {
                            // offsetsFromStart is null on the backward walk, so this
                            // exhausted-periods check applies only when placing a finish.
                            if (offsetsFromStart != null && ActivityResources.All(res => SchedulingCoreObjectsHandler.ActivityResourcesFetcher.GetFetchedActivityResourceWorkingTimes(res).All(
                                                                 t => t.OffsetFromStart < offsetsFromStart[res.Id])))
                            {
                                throw new Exception($"_MESSAGE_|ActivityResourceNotAvailableFromDate|{CalculationBaseActivity.Name}|{dateTime.Date.ToShortDateString()}");
                            }
                        }
                    }

                    // A minute counts only if its start lies inside one of the resource's
                    // intervals, which are half-open. With 08:00–12:00, the minute at 11:59 counts
                    // and the one at 12:00 does not. A resource without intervals falls back to
                    // the project default window.
                    if (activityResourceIntraDayTimeIntervals.TryGetValue(activityResource.Id, out var activityResourceIntraDayTimeIntervalsForResource)
                        && activityResourceIntraDayTimeIntervalsForResource.Any())
                    {
                        if (!activityResourceIntraDayTimeIntervalsForResource.Any(ti => ti.StartTimeOfDay <= dateTime.TimeOfDay && ti.EndTimeOfDay > dateTime.TimeOfDay))
                        {
                            continue;
                        }
                    }
                    else
                    {
                        if (!(CalculationBaseActivity.Project.DefaultWorkingDayStartTime.TimeOfDay <= dateTime.TimeOfDay))
                        {
                            continue;
                        }

                        if (!(CalculationBaseActivity.Project.DefaultWorkingDayEndTime.TimeOfDay > dateTime.TimeOfDay))
                        {
                            continue;
                        }
                    }

                    if (!resourceWorkingTimeRatios.TryGetValue(activityResource.ID, out var workingTimeRatio))
                    {
                        workingTimeRatio = 1.0;
                    }

                    // Each counted minute spends the ratio times one minute of ticks.
                    // TicksPerMinute is 600,000,000, so at a ratio of 0.5 a minute spends
                    // 300,000,000 ticks.
                    var workload = (long)(workingTimeRatio * TimeSpan.TicksPerMinute);

                    double internalHourlyRate = 0;
                    double externalHourlyRate = 0;
                    HourlyRateCalculator.GetHourlyRate(activityResource, date, out internalHourlyRate, out externalHourlyRate);

                    effectiveWorkingTimeByResource[activityResource.Id].PlannedWorkingTime +=
                        workload;
                    effectiveWorkingTimeByResource[activityResource.Id].InternalPersonalPlannedCosts +=
                        workload / (double)TimeSpan.TicksPerHour * internalHourlyRate;
                    effectiveWorkingTimeByResource[activityResource.Id].ExternalPersonalPlannedCosts +=
                        workload / (double)TimeSpan.TicksPerHour * externalHourlyRate;
                    remainingWorkloadInResourceTicks -= workload;
                }

                // The backward walk steps back only while some workload remains, so a minute that
                // brings the workload to zero or below is returned as found. The forward walk
                // always advances, so it returns the minute after the last one counted, which is
                // the exclusive finish.
                if (offsetsFromFinish != null)
                {
                    if (remainingWorkloadInResourceTicks > 0)
                    {
                        dateTime = dateTime.Subtract(TimeSpan.FromMinutes(1));
                    }
                }
                else
                {
                    dateTime = dateTime.AddMinutes(1);
                }
            }

            return dateTime;
        }

        /// <summary>
        /// Places the finish so that Duration ticks fit into the project default window, skipping
        /// project non-working days and ignoring resources. Example with 08:00–16:00: a Monday
        /// 12:00 start and 10 h give 4 h on Monday. Tuesday then starts at midnight and takes the
        /// remaining 6 h from 08:00, so the finish is Tuesday 14:00.
        /// </summary>
        internal override DateTime CalculateEndDateWithFixedDuration(DateTime startDate)
        {
            var endDate = startDate;
            var remainingDuration = CalculationBaseActivity.Duration;
            while (remainingDuration > 0)
            {
                if (SchedulingCoreObjectsHandler.ProjectWorkingDayCalculator.CheckIsNonWorkingDay(endDate))
                {
                    endDate = endDate.AddDays(1).Date;
                    continue;
                }

                // This first-day branch runs only while endDate still equals the exact start. If
                // the start falls on a non-working day, endDate has already moved to a midnight,
                // so the first working day counts as a full day.
                if (startDate == endDate)
                {
                    // A start before the working window is clamped to the window start. A start at
                    // or after the window end leaves nothing for that day, so the walk moves to
                    // the next midnight.
                    var startTimeOfDay = startDate.TimeOfDay < CalculationBaseActivity.Project.DefaultWorkingDayStartTime.TimeOfDay
                                             ? CalculationBaseActivity.Project.DefaultWorkingDayStartTime.TimeOfDay
                                             : startDate.TimeOfDay;
                    var timeRange = CalculationBaseActivity.Project.DefaultWorkingDayEndTime.TimeOfDay - startTimeOfDay;
                    var remainingDurationOnDay = timeRange.Ticks;
                    if (remainingDurationOnDay <= 0)
                    {
                        endDate = endDate.AddDays(1).Date;
                        continue;
                    }

                    remainingDuration -= remainingDurationOnDay;
                    if (remainingDuration <= 0)
                    {
                        // The whole duration fits on the first day, so the finish is the effective
                        // start time plus the full Duration. For example, 09:00 plus 3 h gives
                        // 12:00.
                        endDate = endDate.Date.Add(startTimeOfDay).AddTicks(CalculationBaseActivity.Duration);
                        break;
                    }
                }
                else
                {
                    var timeRange = CalculationBaseActivity.Project.DefaultWorkingDayEndTime.TimeOfDay -
                                    CalculationBaseActivity.Project.DefaultWorkingDayStartTime.TimeOfDay;
                    long remainingDurationOnDay = timeRange.Ticks;
                    // On later days, a full window is consumed while more than a day remains.
                    // Otherwise the finish is the window start plus the rest; a remainder equal to
                    // a whole window ends exactly at the window end.
                    if (remainingDuration > remainingDurationOnDay)
                    {
                        remainingDuration -= remainingDurationOnDay;
                    }
                    else
                    {
                        endDate = endDate.Date.Add(CalculationBaseActivity.Project.DefaultWorkingDayStartTime.TimeOfDay)
                                         .AddTicks(remainingDuration);
                        remainingDuration = 0;
                    }
                }

                if (remainingDuration > 0)
                {
                    endDate = endDate.AddDays(1).Date;
                }
            }

            return endDate;
        }

        /// <summary>
        /// Mirror of the forward scheduler: it consumes the workload backward from endDate and
        /// fixes the first day to the minute. It then post-processes the offsets against the stored
        /// working times, may move the start back by whole days, and may rerun itself from endDate
        /// when the rewritten offsets changed.
        /// </summary>
        internal override DateTime CalculateStartDateWithoutFixedDuration(DateTime endDate)
        {
            var startDate = endDate;
            var offsetsFromFinish = new Dictionary<long, long>();

            FetchActivityResources();
            if (!ActivityResources.Any())
            {
                return startDate;
            }

            InitializeTotalWorkingTime();

            var remainingWorkload = CalculationBaseActivity.SchedulingKind == ActivitySchedulingKind.ManualScheduling
                                        ? CalculationBaseActivity.Workload
                                        : CalculationBaseActivity.FixedPlannedWorkload;
            foreach (var activityResource in ActivityResources)
            {
                offsetsFromFinish.Add(activityResource.Id, 0);
            }

            var remainingWorkThreshold = 10000L * ActivityResources.Count;
            while (remainingWorkload > remainingWorkThreshold)
            {
                if (ActivityResources.Any())
                {
                    if (ActivityResources.All(res => res.ProjectUser != null))
                    {
                        if (!ActivityResources.Any(res => SchedulingCoreObjectsHandler.GetProjectUserWorkingDayCalculator(res.ProjectUser)?.HasAnyCalendarsInPresentOrPast(startDate) ?? false))
                        {
                            throw new Exception($"_MESSAGE_|ActivityResourceNotAvailableTillDate|{CalculationBaseActivity.Name}|{startDate.ToShortDateString()}|{$" ({string.Join(", ", ActivityResources.Select(res => res.ProjectUser?.User?.DatabaseUser?.FullName))})"}");
                        }
                    }
                }

                // The finish bound is endDate's time of day only on the very first iteration, when
                // startDate still equals endDate. Earlier days count in full.
                var workingTime = CalculateWorkingTime(startDate.Date, null, startDate == endDate ? endDate.TimeOfDay : null, null, offsetsFromFinish,
                                                       out var effectiveWorkingTimeByResource);
                if (workingTime > 0)
                {
                    long effectiveWorkTimeOnDay;
                    if (remainingWorkload > workingTime + remainingWorkThreshold)
                    {
                        effectiveWorkTimeOnDay = workingTime;
                    }
                    else
                    {
                        effectiveWorkTimeOnDay = remainingWorkload;
                        // If the final day is still the end date, the minute walk starts at the
                        // exact end time. Otherwise it starts at midnight, which the backward walk
                        // treats as the end of that day.
                        startDate = CalculateDateTimeAndWorkingTime(startDate.Date == endDate.Date ? startDate : startDate.Date,
                                                                    remainingWorkload,
                                                                    null, offsetsFromFinish,
                                                                    out effectiveWorkingTimeByResource);
                    }

                    remainingWorkload -= effectiveWorkTimeOnDay;
                }

                foreach (var kvp in effectiveWorkingTimeByResource)
                {
                    var workingTimeByResource = kvp.Value ?? new WorkingTime();
                    ActivityResourcePlannedWorkingTime wtpfold = ActivityTotalWorkingTime[kvp.Key];
                    wtpfold.TotalPlannedWorkingTime += workingTimeByResource.PlannedWorkingTime;
                    wtpfold.TotalInternalPersonalPlannedCosts += workingTimeByResource.InternalPersonalPlannedCosts;
                    wtpfold.TotalExternalPersonalPlannedCosts += workingTimeByResource.ExternalPersonalPlannedCosts;
                    // Walking backward, the day sharing endDate's date is the activity's last day.
                    // The iteration that exhausts the workload is its first day.
                    if (startDate.Date == endDate.Date)
                    {
                        //can only change on last date
                        wtpfold.PlannedWorkingTimeOnLastDay += workingTimeByResource.PlannedWorkingTime;
                    }

                    if (remainingWorkload <= 0)
                    {
                        //can only change on first date
                        wtpfold.PlannedWorkingTimeOnFirstDay += workingTimeByResource.PlannedWorkingTime;
                    }

                    if (remainingWorkload > 0)
                    {
                        offsetsFromFinish[kvp.Key]++;
                    }
                }

                // Once the workload is spent, the loop condition fails on the next check.
                // startDate therefore keeps the minute just placed instead of stepping back
                // another day.
                if (remainingWorkload <= 0)
                {
                    continue;
                }
                startDate = startDate.Subtract(TimeSpan.FromDays(1)).Date;
            }

            // Looks for stored working times beyond each resource's current offset that carry no
            // planned time. If at least one exists and none has planned time, the resource's
            // offset is stretched to the largest of them, its first-day time is cleared, and the
            // extension in days is tracked. Example: offset 3 with stored offsets 4 and 5 becomes
            // 5, an extension of 2 days.
            long maxOffsetFromFinish = 0;
            foreach (var activityResource in ActivityResources)
            {
                if (!offsetsFromFinish.TryGetValue(activityResource.Id, out var currentOffsetFromFinish))
                {
                    continue;
                }

                // To fix date difference in VDC665
                // Working times of this activity resource lying beyond the current offset from finish
                var workingTimePerFirstOrLastDays = SchedulingCoreObjectsHandler
                                                    .ActivityResourcesFetcher.GetFetchedActivityResourceWorkingTimes(activityResource)
                                                    .Where(t => t.OffsetFromFinish > currentOffsetFromFinish)
                                                    .ToList();

                // For the activity resources with previously calculated working periods without planned working time
                if (!workingTimePerFirstOrLastDays
                    .Any(t => t.PlannedWorkingTime > 0) && workingTimePerFirstOrLastDays.Any())
                {
                    var maxOffsetFromFinish1 =
                        workingTimePerFirstOrLastDays.Select(t => t.OffsetFromFinish).Max();

                    if (maxOffsetFromFinish1 > currentOffsetFromFinish)
                    {
                        offsetsFromFinish[activityResource.Id] = maxOffsetFromFinish1;
                        // Because we will need to shift the start date by the difference
                        ActivityTotalWorkingTime[activityResource.Id].PlannedWorkingTimeOnFirstDay = 0;
                    }

                    maxOffsetFromFinish = Math.Max(maxOffsetFromFinish,
                                                   maxOffsetFromFinish1 - currentOffsetFromFinish);
                }
            }

            // Shift the start date by the largest difference
            if (maxOffsetFromFinish > 0)
            {
                // Moves the start back by the largest extension in whole days, then takes the time
                // of day from the activity's current StartDate rather than from the minute walk.
                startDate = startDate.Subtract(TimeSpan.FromDays(maxOffsetFromFinish));
                startDate = startDate.Date.Add(CalculationBaseActivity.StartDate.TimeOfDay);
            }

            // To fix duration problem in LS200
            var foundAndFixed = false;
            // Flags the case where some resource's new offset exceeds the largest OffsetFromStart
            // plus OffsetFromFinish sum among its stored working times, meaning the computed span
            // is longer than the stored one.
            foreach (var activityResource in ActivityResources)
            {
                // The working periods have been updated
                if (offsetsFromFinish.TryGetValue(activityResource.Id, out var currentOffset))
                {
                    // We need to check the 'ActivityResourcePlannedWorkingTime' objects because working days are transformed to non working days afterwards, but the periods are still there
                    if (SchedulingCoreObjectsHandler.ActivityResourcesFetcher.GetFetchedActivityResourceWorkingTimes(activityResource).Any())
                    {
                        var orLastDays = SchedulingCoreObjectsHandler.ActivityResourcesFetcher.GetFetchedActivityResourceWorkingTimes(activityResource).Max(t => t.OffsetFromStart + t.OffsetFromFinish);
                        if (currentOffset > orLastDays)
                        {
                            foundAndFixed = true;
                            break;
                        }
                    }
                }
            }

            // Recalculate from the end date when the offsets changed
            if (RecalculateOffsetsFromFinish(offsetsFromFinish))
            {
                // Capacity from the midnight after startDate through endDate. If it already covers
                // Workload, the rerun is taken even when an overrun was flagged.
                var possibleWorkloadForOneDaToCalculationBaseActivityEndDate =
                    CalculatePossibleWorkloadInResourceTicks(startDate.Date.AddDays(1), endDate);
                if (!foundAndFixed ||
                    possibleWorkloadForOneDaToCalculationBaseActivityEndDate >= CalculationBaseActivity.Workload)
                {
                    return CalculateStartDateWithoutFixedDuration(endDate);
                }
            }

            AssignWorkingTimesToResources();

            return startDate;
        }

        /// <summary>
        /// Mirror of the forward fixed-duration method, counting back from endDate within the
        /// project default window. Example with 08:00–16:00: a Wednesday 10:00 end and 10 h give 2
        /// h on Wednesday. Tuesday's full 8 h covers the remaining 8 h, so the start is Tuesday
        /// 16:00 minus 8 h, which is 08:00.
        /// </summary>
        internal override DateTime CalculateStartDateWithFixedDuration(DateTime endDate)
        {
            var startDate = endDate;

            long remainingDuration = CalculationBaseActivity.Duration;
            while (remainingDuration > 0)
            {
                if (SchedulingCoreObjectsHandler.ProjectWorkingDayCalculator.CheckIsNonWorkingDay(startDate))
                {
                    startDate = startDate.Subtract(TimeSpan.FromDays(1)).Date;
                    continue;
                }

                if (endDate == startDate)
                {
                    // An end after the window is clamped to the window end. An end at or before
                    // the window start leaves nothing for that day, so the walk steps back to the
                    // previous midnight.
                    var finishTimeOfDay = endDate.TimeOfDay > CalculationBaseActivity.Project.DefaultWorkingDayEndTime.TimeOfDay
                                              ? CalculationBaseActivity.Project.DefaultWorkingDayEndTime.TimeOfDay
                                              : endDate.TimeOfDay;
                    long remainingDurationOnDay = (finishTimeOfDay -
                                                   CalculationBaseActivity.Project.DefaultWorkingDayStartTime.TimeOfDay).Ticks;
                    if (remainingDurationOnDay <= 0)
                    {
                        startDate = startDate.Subtract(TimeSpan.FromDays(1)).Date;
                        continue;
                    }

                    remainingDuration -= remainingDurationOnDay;
                    if (remainingDuration <= 0)
                    {
                        // The whole duration fits on the end day, so the start is the clamped
                        // finish minus the full Duration.
                        startDate = startDate.Date.Add(finishTimeOfDay).Subtract(TimeSpan.FromTicks(CalculationBaseActivity.Duration));
                        break;
                    }
                }
                else
                {
                    long remainingDurationOnDay = (CalculationBaseActivity.Project.DefaultWorkingDayEndTime.TimeOfDay -
                                                   CalculationBaseActivity.Project.DefaultWorkingDayStartTime.TimeOfDay).Ticks;
                    if (remainingDuration > remainingDurationOnDay)
                    {
                        remainingDuration -= remainingDurationOnDay;
                    }
                    else
                    {
                        startDate = startDate.Date.Add(CalculationBaseActivity.Project.DefaultWorkingDayEndTime.TimeOfDay)
                                             .Subtract(TimeSpan.FromTicks(remainingDuration));
                        remainingDuration = 0;
                    }
                }

                if (remainingDuration > 0)
                {
                    startDate = startDate.Subtract(TimeSpan.FromDays(1)).Date;
                }
            }

            return startDate;
        }

        internal override long CalculateDurationInTicks(DateTime startDate, DateTime endDate)
        {
            return CalculateDurationInProjectInTicks(SchedulingCoreObjectsHandler, CalculationBaseActivity.Project, startDate, endDate);
        }

        /// <summary>
        /// Sums the project default working time from startDate to endDate over project working
        /// days. The first day keeps the start's time of day, and later days begin at midnight.
        /// Example with 08:00–16:00: Monday 10:00 to Tuesday 12:00 gives 6 h plus 4 h, 10 h in all.
        /// An end date before the start date gives 0.
        /// </summary>
        public static long CalculateDurationInProjectInTicks(
            SchedulingCoreObjectsHandler schedulingCoreObjectsHandler, Project project, DateTime startDate, DateTime endDate)
        {
            var date = startDate;
            long durationInTicks = 0;
            while (date.Date <= endDate.Date)
            {
                if (schedulingCoreObjectsHandler.ProjectWorkingDayCalculator.CheckIsWorkingDay(date))
                {
                    if (date.Date != endDate.Date)
                    {
                        long tickTimeOnDay;
                        // A start after the window start counts from the start itself; otherwise
                        // the full window counts. Negative spans, from a start after the window
                        // end, are dropped.
                        if (date.TimeOfDay > project.DefaultWorkingDayStartTime.TimeOfDay)
                        {
                            tickTimeOnDay = (project.DefaultWorkingDayEndTime.TimeOfDay - date.TimeOfDay).Ticks;
                        }
                        else
                        {
                            tickTimeOnDay = (project.DefaultWorkingDayEndTime.TimeOfDay - project.DefaultWorkingDayStartTime.TimeOfDay).Ticks;
                        }

                        if (tickTimeOnDay > 0)
                        {
                            durationInTicks += tickTimeOnDay;
                        }
                    }
                    else
                    {
                        // On the last day, an end at or before the window start adds nothing. A
                        // later end is capped at the window end, and the counted span starts from
                        // the later of the window start and the date's time of day.
                        if (endDate.TimeOfDay > project.DefaultWorkingDayStartTime.TimeOfDay)
                        {
                            var endOfDay = endDate.TimeOfDay > project.DefaultWorkingDayEndTime.TimeOfDay
                                               ? project.DefaultWorkingDayEndTime
                                               : endDate;
                            long timeOnDay;
                            if (date.TimeOfDay > project.DefaultWorkingDayStartTime.TimeOfDay)
                            {
                                timeOnDay = (endOfDay.TimeOfDay - date.TimeOfDay).Ticks;
                            }
                            else
                            {
                                timeOnDay = (endOfDay.TimeOfDay - project.DefaultWorkingDayStartTime.TimeOfDay).Ticks;
                            }

                            if (timeOnDay > 0)
                            {
                                durationInTicks += timeOnDay;
                            }
                        }
                    }
                }

                date = date.AddDays(1).Date;
            }

            return durationInTicks;
        }

        /// <summary>
        /// Computes the fixed-duration finish from the activity start first, then measures the
        /// resource workload that fits between the two.
        /// </summary>
        internal override long CalculateWorkloadInResourceTicksWithFixedDuration()
        {
            var finishDateTime = CalculateEndDateWithFixedDuration(CalculationBaseActivity.StartDate);
            return CalculateWorkloadInResourceTicks(CalculationBaseActivity.StartDate, finishDateTime);
        }

        internal override long CalculateWorkloadInResourceTicksWithFixedEndDate()
        {
            return CalculateWorkloadInResourceTicks(CalculationBaseActivity.StartDate, CalculationBaseActivity.EndDate);
        }

        /// <summary>
        /// Sums resource capacity from startDateTime to finishDateTime, with the first day bounded
        /// by the start time and the last by the finish time. It adds each day's time and costs to
        /// ActivityTotalWorkingTime, then reconciles the stored offsets and assigns the totals.
        /// Unlike the scheduling loops, first and last days are identified by date, not by
        /// remaining workload.
        /// </summary>
        internal long CalculateWorkloadInResourceTicks(DateTime startDateTime, DateTime finishDateTime)
        {
            long totalWorkingResourceTimeInTicks = 0;
            var offsets = new Dictionary<long, long>();

            var currentDate = startDateTime;

            FetchCalculationBaseActivityResources();
            InitializeTotalWorkingTime();

            foreach (var activityResource in ActivityResources)
            {
                offsets.Add(activityResource.Id, 0);
            }

            while (currentDate.Date <= finishDateTime.Date)
            {
                Dictionary<long, WorkingTime> effectiveWorkingTimeByResource;
                if (currentDate.Date < finishDateTime.Date)
                {
                    totalWorkingResourceTimeInTicks += CalculateWorkingTime(currentDate.Date, currentDate.TimeOfDay, null, offsets, null,
                                                                            out effectiveWorkingTimeByResource);
                }
                else
                {
                    totalWorkingResourceTimeInTicks += CalculateWorkingTime(currentDate.Date, currentDate.TimeOfDay, finishDateTime.TimeOfDay, offsets,
                                                                            null,
                                                                            out effectiveWorkingTimeByResource);
                }

                foreach (var kvp in effectiveWorkingTimeByResource)
                {
                    var workingTimeByResource = kvp.Value ?? new WorkingTime();
                    ActivityResourcePlannedWorkingTime wtpfold = ActivityTotalWorkingTime[kvp.Key];
                    wtpfold.TotalPlannedWorkingTime += workingTimeByResource.PlannedWorkingTime;
                    wtpfold.TotalInternalPersonalPlannedCosts += workingTimeByResource.InternalPersonalPlannedCosts;
                    wtpfold.TotalExternalPersonalPlannedCosts += workingTimeByResource.ExternalPersonalPlannedCosts;
                    if (currentDate.Date == startDateTime.Date)
                    {
                        //can only change on first date
                        wtpfold.PlannedWorkingTimeOnFirstDay += workingTimeByResource.PlannedWorkingTime;
                    }

                    if (currentDate.Date == finishDateTime.Date)
                    {
                        //can only change on last date
                        wtpfold.PlannedWorkingTimeOnLastDay += workingTimeByResource.PlannedWorkingTime;
                    }

                    // A resource's offset advances only on days where it has an entry and another
                    // day follows. After the loop it equals the number of that resource's working
                    // days minus one, when the last day is among them.
                    if (currentDate.AddDays(1).Date <= finishDateTime.Date)
                    {
                        offsets[kvp.Key]++;
                    }
                }

                currentDate = currentDate.AddDays(1).Date; //Probleme ohne .Date beim strategischen Plan
            }

            RecalculateOffsetsFromFinish(offsets);
            AssignWorkingTimesToResources();

            return totalWorkingResourceTimeInTicks;
        }

        /// <summary>
        /// Recomputes each resource's totals directly on the ActivityResource objects over the
        /// activity's current start and end. With zero workload for the active scheduling kind, it
        /// clears the planned working times instead.
        /// </summary>
        internal override void DistributeWorkloadToAssignedActivityResources()
        {
            FetchCalculationBaseActivityResources();

            if ((CalculationBaseActivity.SchedulingKind ==
                 ActivitySchedulingKind.ManualScheduling
                     ? CalculationBaseActivity.Workload
                     : CalculationBaseActivity.FixedPlannedWorkload) == 0)
            {
                foreach (var activityResource in ActivityResources)
                {
                    activityResource.TotalPlannedWorkingTime = 0;
                    activityResource.PlannedWorkingTimeOnFirstDay = 0;
                    activityResource.PlannedWorkingTimeOnLastDay = 0;
                }
            }
            else
            {
                // Totals are reset before the walk and then built up. Per-day time is added to the
                // totals, while the first-day and last-day values are overwritten by that day's
                // amount rather than added.
                var offsets = new Dictionary<long, long>();
                var resourcesById = new Dictionary<long, ActivityResource>();
                foreach (var activityResource in ActivityResources)
                {
                    resourcesById.Add(activityResource.Id, activityResource);
                    activityResource.TotalPlannedWorkingTime = 0;
                    activityResource.PlannedWorkingTimeOnFirstDay = 0;
                    activityResource.PlannedWorkingTimeOnLastDay = 0;
                    activityResource.TotalInternalPersonalPlannedCosts = 0;
                    activityResource.TotalExternalPersonalPlannedCosts = 0;


                    offsets.Add(activityResource.Id, 0);
                }

                var currentDate = CalculationBaseActivity.StartDate;
                while (currentDate.Date <= CalculationBaseActivity.EndDate.Date)
                {
                    Dictionary<long, WorkingTime> effectiveWorkingTimeByResource;
                    if (currentDate.Date < CalculationBaseActivity.EndDate.Date)
                    {
                        CalculateWorkingTime(currentDate.Date, currentDate.TimeOfDay, null, offsets, null,
                                             out effectiveWorkingTimeByResource);
                    }
                    else
                    {
                        CalculateWorkingTime(currentDate.Date, currentDate.TimeOfDay, CalculationBaseActivity.EndDate.TimeOfDay,
                                             offsets, null,
                                             out effectiveWorkingTimeByResource);
                    }

                    foreach (var kvp in effectiveWorkingTimeByResource)
                    {
                        var workingTimeByResource = kvp.Value ?? new WorkingTime();
                        // Entries for ids not among the fetched resources are ignored. The offset
                        // of such an entry is not advanced.
                        if (resourcesById.TryGetValue(kvp.Key, out var ar))
                        {
                            ar.TotalPlannedWorkingTime += workingTimeByResource.PlannedWorkingTime;
                            ar.TotalInternalPersonalPlannedCosts +=
                                workingTimeByResource.InternalPersonalPlannedCosts;
                            ar.TotalExternalPersonalPlannedCosts +=
                                workingTimeByResource.ExternalPersonalPlannedCosts;
                            if (currentDate.Date == CalculationBaseActivity.StartDate.Date)
                            {
                                ar.PlannedWorkingTimeOnFirstDay = workingTimeByResource.PlannedWorkingTime;
                            }

                            if (currentDate.Date == CalculationBaseActivity.EndDate.Date)
                            {
                                ar.PlannedWorkingTimeOnLastDay = workingTimeByResource.PlannedWorkingTime;
                            }

                            if (currentDate.AddDays(1).Date <= CalculationBaseActivity.EndDate.Date)
                            {
                                offsets[kvp.Key]++;
                            }
                        }
                    }

                    currentDate = currentDate.AddDays(1).Date; //Probleme ohne .Date beim strategischen Plan
                }
            }
        }

        internal override void RecalculateActivityResourcesTotalPlannedWorkingTime()
        {
            DistributeWorkloadToAssignedActivityResources();
        }

        /// <summary>
        /// Returns the capacity between the two times using the same day walk. It touches no totals
        /// and does not initialize them; the offsets still advance so each day's planned time
        /// follows the resource's position in the activity.
        /// </summary>
        internal override long CalculatePossibleWorkloadInResourceTicks(DateTime startDateTime, DateTime finishDateTime)
        {
            long workingResourceTimeInTicks = 0;
            var offsets = new Dictionary<long, long>();

            var currentDate = startDateTime;

            FetchCalculationBaseActivityResources();
            foreach (var activityResource in ActivityResources)
            {
                offsets.Add(activityResource.Id, 0);
            }

            while (currentDate.Date <= finishDateTime.Date)
            {
                Dictionary<long, WorkingTime> effectiveWorkingTimeByResource;
                if (currentDate.Date < finishDateTime.Date)
                {
                    workingResourceTimeInTicks += CalculateWorkingTime(currentDate.Date, currentDate.TimeOfDay, null, offsets, null,
                                                                       out effectiveWorkingTimeByResource);
                }
                else
                {
                    workingResourceTimeInTicks += CalculateWorkingTime(currentDate.Date, currentDate.TimeOfDay, finishDateTime.TimeOfDay, offsets, null,
                                                                       out effectiveWorkingTimeByResource);
                }

                foreach (var kvp in effectiveWorkingTimeByResource)
                {
                    if (currentDate.AddDays(1).Date <= finishDateTime.Date)
                    {
                        offsets[kvp.Key]++;
                    }
                }

                currentDate = currentDate.AddDays(1).Date;
            }

            return workingResourceTimeInTicks;
        }

        /// <summary>
        /// If the activity's start-to-end range offers no capacity, it clears each resource's
        /// planned working times and returns. Otherwise it rebuilds totals, first-day and last-day
        /// values on the resources, in the same way as the distribution walk.
        /// </summary>
        internal override void CalculateActivityResourceWorkingTimes()
        {
            FetchCalculationBaseActivityResources();
            InitializeTotalWorkingTime();

            if (CalculatePossibleWorkloadInResourceTicks(CalculationBaseActivity.StartDate, CalculationBaseActivity.EndDate) <= 0)
            {
                // The activity cannot be scheduled or there is no remaing effort , so there is no effort left for activity resources
                foreach (var activityResource in ActivityResources)
                {
                    activityResource.TotalPlannedWorkingTime = 0;
                    activityResource.PlannedWorkingTimeOnFirstDay = 0;
                    activityResource.PlannedWorkingTimeOnLastDay = 0;
                }

                return;
            }

            var offsetsFromStart = new Dictionary<long, long>();
            var resourcesById = new Dictionary<long, ActivityResource>();
            foreach (var activityResource in ActivityResources)
            {
                resourcesById.Add(activityResource.Id, activityResource);

                activityResource.TotalPlannedWorkingTime = 0;
                activityResource.PlannedWorkingTimeOnFirstDay = 0;
                activityResource.PlannedWorkingTimeOnLastDay = 0;
                activityResource.TotalInternalPersonalPlannedCosts = 0;
                activityResource.TotalExternalPersonalPlannedCosts = 0;


                offsetsFromStart.Add(activityResource.Id, 0);
            }

            var currentDate = CalculationBaseActivity.StartDate;
            while (currentDate.Date <= CalculationBaseActivity.EndDate.Date)
            {
                Dictionary<long, WorkingTime> effectiveWorkingTimeByResource;
                if (currentDate.Date < CalculationBaseActivity.EndDate.Date)
                {
                    CalculateWorkingTime(currentDate.Date, currentDate.TimeOfDay, null, offsetsFromStart, null,
                                         out effectiveWorkingTimeByResource);
                }
                else
                {
                    CalculateWorkingTime(currentDate.Date, currentDate.TimeOfDay, CalculationBaseActivity.EndDate.TimeOfDay, offsetsFromStart, null,
                                         out effectiveWorkingTimeByResource);
                }

                foreach (var kvp in effectiveWorkingTimeByResource)
                {
                    var workingTimeByResource = kvp.Value ?? new WorkingTime();
                    if (resourcesById.TryGetValue(kvp.Key, out var ar))
                    {
                        ar.TotalPlannedWorkingTime += workingTimeByResource.PlannedWorkingTime;
                        ar.TotalInternalPersonalPlannedCosts +=
                            workingTimeByResource.InternalPersonalPlannedCosts;
                        ar.TotalExternalPersonalPlannedCosts +=
                            workingTimeByResource.ExternalPersonalPlannedCosts;
                        if (currentDate.Date == CalculationBaseActivity.StartDate.Date)
                        {
                            ar.PlannedWorkingTimeOnFirstDay = workingTimeByResource.PlannedWorkingTime;
                        }

                        if (currentDate.Date == CalculationBaseActivity.EndDate.Date)
                        {
                            ar.PlannedWorkingTimeOnLastDay = workingTimeByResource.PlannedWorkingTime;
                        }

                        if (currentDate.AddDays(1).Date <= CalculationBaseActivity.EndDate.Date)
                        {
                            offsetsFromStart[kvp.Key]++;
                        }
                    }
                }

                currentDate = currentDate.AddDays(1).Date;
            }
        }

        /// <summary>
        /// For each resource, sets every stored working time's OffsetFromFinish to the resource's
        /// span minus its OffsetFromStart. For example, a span of 4 and an OffsetFromStart of 1
        /// give 3. Returns true when any value changed. The dictionary must hold every fetched
        /// resource's id, or the lookup throws.
        /// </summary>
        private bool RecalculateOffsetsFromFinish(Dictionary<long, long> offsets)
        {
            var changed = false;
            foreach (var activityResource in ActivityResources)
            {
                var maxOffsetFromStart = offsets[activityResource.Id];
                foreach (var workingTime in SchedulingCoreObjectsHandler.ActivityResourcesFetcher.GetFetchedActivityResourceWorkingTimes(activityResource))
                {
                    if (workingTime.OffsetFromFinish + workingTime.OffsetFromStart != maxOffsetFromStart)
                    {
                        workingTime.OffsetFromFinish = maxOffsetFromStart -
                                                       workingTime.OffsetFromStart;
                        changed = true;
                    }
                }
            }

            return changed;
        }

        /// <summary>
        /// Builds a resource's working intervals for a date and a ratio that scales clock time into
        /// planned work. The result is empty when the project and the user both mark the date
        /// non-working, or when the project does and there is no user. The ratio is computed twice,
        /// once from the highest-priority calendar source and once from the final intervals, and
        /// the smaller value is kept.
        /// </summary>
        private void GetResourceIntraDayTimeintervals(ActivityResource activityResource, DateTime date, long resourcePlannedWorkingTime,
                                                      out IEnumerable<IntraDayTimeInterval> intraDayTimeIntervals, out double workingTimeRatio)
        {
            intraDayTimeIntervals =
                new List<IntraDayTimeInterval>();
            workingTimeRatio = 1; // always necessary
            if (SchedulingCoreObjectsHandler.ProjectWorkingDayCalculator.CheckIsNonWorkingDay(date))
            {
                if (activityResource.ProjectUser == null ||
                    SchedulingCoreObjectsHandler.GetProjectUserWorkingDayCalculator(activityResource.ProjectUser).CheckIsNonWorkingDay(date))
                {
                    return;
                }
            }

            ProjectUserWorkingDayCalculator ruserWorkingDayCalculator = null;
            if (activityResource.ProjectUser != null)
            {
                ruserWorkingDayCalculator = SchedulingCoreObjectsHandler.GetProjectUserWorkingDayCalculator(activityResource.ProjectUser);
            }

            // User sources are weekday intervals, working-day working intervals and working-day
            // non-working intervals. Each is empty when the resource has no project user.
            var resourceTIs1 = GetProjectUserWeekDayTimeIntervals(ruserWorkingDayCalculator, date);
            var resourceTIs2 = GetUserWorkingDayWorkingTimeIntervals(ruserWorkingDayCalculator, date);
            var resourceTIs3 = GetUserWorkingDayNonWorkingTimeIntervals(ruserWorkingDayCalculator, date);

            var projectTIsFromWeekday1 = GetProjectWeekDayTimeIntervals(date);
            var projectTIsFromWeekday2 = GetProjectWorkingDayWorkingTimeIntervals(date);
            var projectTIsFromWeekday3 = GetProjectWorkingDayNonWorkingTimeIntervals(date);

            // The ratio base takes the first non-empty source in this order: user weekday, user
            // working day, project weekday, project working day. When all four are empty, the
            // default project window is used.
            var tisGivenInOrderOfImportance = new List<IntraDayTimeInterval>();
            if (resourceTIs1.Count > 0)
            {
                tisGivenInOrderOfImportance.AddRange(resourceTIs1);
            }
            else if (resourceTIs2.Count > 0)
            {
                tisGivenInOrderOfImportance.AddRange(resourceTIs2);
            }
            else if (projectTIsFromWeekday1.Count > 0)
            {
                tisGivenInOrderOfImportance.AddRange(projectTIsFromWeekday1);
            }
            else if (projectTIsFromWeekday2.Count > 0)
            {
                tisGivenInOrderOfImportance.AddRange(projectTIsFromWeekday2);
            }

            // calculation of resource ratio - based on time intervals before exceptions but after weekday definitions
            if (tisGivenInOrderOfImportance.Any())
            {
                tisGivenInOrderOfImportance =
                    IntraDayTimeIntervalCalculator.MergeIntraDayTimeIntervals(tisGivenInOrderOfImportance, new List<IntraDayTimeInterval>()).ToList();
                workingTimeRatio = IntraDayTimeIntervalCalculator.CalculateWorkingTimeRatio(tisGivenInOrderOfImportance, resourcePlannedWorkingTime);
            }
            else
            {
                workingTimeRatio = IntraDayTimeIntervalCalculator.CalculateWorkingTimeRatio(new[] { _defaultProjectIntraDayTimeInterval }, resourcePlannedWorkingTime);
            }

            var fixAddTIs = new List<IntraDayTimeInterval>();
            var fixRemoveTIs = new List<IntraDayTimeInterval>();

            // The intervals that are added come from both user sources if either is non-empty.
            // Otherwise they come from project weekday plus project working-day intervals, or,
            // without project weekday intervals, from the default window plus project working-day
            // intervals. Non-working intervals from the user and the project are always passed as
            // the second list.
            if (resourceTIs1.Count > 0 || resourceTIs2.Count > 0)
            {
                fixAddTIs.AddRange(resourceTIs1);
                fixAddTIs.AddRange(resourceTIs2);
            }
            else if (projectTIsFromWeekday1.Count > 0)
            {
                fixAddTIs.AddRange(projectTIsFromWeekday1);
                fixAddTIs.AddRange(projectTIsFromWeekday2);
            }
            else
            {
                fixAddTIs.Add(new IntraDayTimeInterval(CalculationBaseActivity.Project.DefaultWorkingDayStartTime.TimeOfDay,
                                                       CalculationBaseActivity.Project.DefaultWorkingDayEndTime.TimeOfDay));
                fixAddTIs.AddRange(projectTIsFromWeekday2);
            }

            fixRemoveTIs.AddRange(resourceTIs3);
            fixRemoveTIs.AddRange(projectTIsFromWeekday3);

            intraDayTimeIntervals = IntraDayTimeIntervalCalculator.MergeIntraDayTimeIntervals(fixAddTIs, fixRemoveTIs);

            var fixWorkingTimeRatio = IntraDayTimeIntervalCalculator.CalculateWorkingTimeRatio(intraDayTimeIntervals, resourcePlannedWorkingTime);

            // The smaller ratio wins. Interval changes for this date can therefore lower the ratio
            // taken from the calendar source, but never raise it.
            workingTimeRatio = workingTimeRatio < fixWorkingTimeRatio ? workingTimeRatio : fixWorkingTimeRatio;
        }

        /// <summary>
        /// Maps the user calendar's weekday intervals to times of day, dropping the dates. A null
        /// calculator, meaning a resource without a project user, gives an empty list so the
        /// priority chain moves on.
        /// </summary>
        private List<IntraDayTimeInterval> GetProjectUserWeekDayTimeIntervals(ProjectUserWorkingDayCalculator projectUserWorkingDayCalculator, DateTime date)
        {
            if (projectUserWorkingDayCalculator == null)
            {
                return new List<IntraDayTimeInterval>();
            }

            return projectUserWorkingDayCalculator.GetWorkingWeekDayTimeIntervals(date)
                                                  .Select(
                                                      ti => new IntraDayTimeInterval(
                                                                 ti.StartTime.TimeOfDay,
                                                                 ti.EndTime.TimeOfDay)).ToList();
        }

        /// <summary>
        /// Same mapping for the user's working-day working intervals, with an empty list for a
        /// missing calculator.
        /// </summary>
        private List<IntraDayTimeInterval> GetUserWorkingDayWorkingTimeIntervals(ProjectUserWorkingDayCalculator projectUserWorkingDayCalculator, DateTime date)
        {
            if (projectUserWorkingDayCalculator == null)
            {
                return new List<IntraDayTimeInterval>();
            }

            return projectUserWorkingDayCalculator.GetWorkingDayWorkingTimeIntervals(date)
                                                  .Select(
                                                      ti => new IntraDayTimeInterval(
                                                                 ti.StartTime.TimeOfDay,
                                                                 ti.EndTime.TimeOfDay)).ToList();
        }

        /// <summary>
        /// Same mapping for the user's working-day non-working intervals, which later become the
        /// intervals passed for removal.
        /// </summary>
        private List<IntraDayTimeInterval> GetUserWorkingDayNonWorkingTimeIntervals(ProjectUserWorkingDayCalculator projectUserWorkingDayCalculator, DateTime date)
        {
            if (projectUserWorkingDayCalculator == null)
            {
                return new List<IntraDayTimeInterval>();
            }

            return projectUserWorkingDayCalculator.GetWorkingDayNonWorkingTimeIntervals(date)
                                                  .Select(
                                                      ti => new IntraDayTimeInterval(
                                                                 ti.StartTime.TimeOfDay,
                                                                 ti.EndTime.TimeOfDay)).ToList();
        }

        /// <summary>
        /// The project counterparts use the project calculator, which is always queried, so they
        /// need no null check.
        /// </summary>
        private List<IntraDayTimeInterval> GetProjectWeekDayTimeIntervals(DateTime date)
        {
            return SchedulingCoreObjectsHandler.ProjectWorkingDayCalculator.GetWorkingWeekDayTimeIntervals(date)
                                               .Select(ti => new IntraDayTimeInterval(ti.StartTime.TimeOfDay, ti.EndTime.TimeOfDay)).ToList();
        }

        private List<IntraDayTimeInterval> GetProjectWorkingDayWorkingTimeIntervals(DateTime date)
        {
            return SchedulingCoreObjectsHandler.ProjectWorkingDayCalculator.GetWorkingDayWorkingTimeIntervals(date)
                                               .Select(ti => new IntraDayTimeInterval(
                                                                   ti.StartTime.TimeOfDay,
                                                                   ti.EndTime.TimeOfDay)).ToList();
        }

        private List<IntraDayTimeInterval> GetProjectWorkingDayNonWorkingTimeIntervals(DateTime date)
        {
            return SchedulingCoreObjectsHandler.ProjectWorkingDayCalculator.GetWorkingDayNonWorkingTimeIntervals(date)
                                               .Select(
                                                   ti => new IntraDayTimeInterval(
                                                              ti.StartTime.TimeOfDay,
                                                              ti.EndTime.TimeOfDay)).ToList();
        }

        #region Shifting

        /// <summary>
        /// Moves startDate forward to the earliest moment any resource can work. It scans day by
        /// day while the candidate is no later than ten days after startDate. If no moment is
        /// found, it returns the first midnight past that window. With no resources, or no workload
        /// for the active scheduling kind, startDate is returned unchanged.
        /// </summary>
        internal override DateTime CalculateShiftedStartDate(DateTime startDate)
        {
            var shiftedStartDate = startDate;
            FetchActivityResources();

            if (!ActivityResources.Any())
            {
                return startDate;
            }

            if ((CalculationBaseActivity.SchedulingKind ==
                 ActivitySchedulingKind.ManualScheduling
                     ? CalculationBaseActivity.Workload
                     : CalculationBaseActivity.FixedPlannedWorkload) <= 0)
            {
                return startDate;
            }

            do
            {
                if (ActivityResources.Any())
                {
                    if (ActivityResources.All(res => res.ProjectUser != null))
                    {
                        if (!ActivityResources.Any(res => SchedulingCoreObjectsHandler.GetProjectUserWorkingDayCalculator(res.ProjectUser)?.HasAnyCalendarsInPresentOrFuture(shiftedStartDate) ?? false))
                        {
                            throw new Exception($"_MESSAGE_|ActivityResourceNotAvailableFromDate|{CalculationBaseActivity.Name}|{shiftedStartDate.ToShortDateString()}|{$" ({string.Join(", ", ActivityResources.Select(res => res.ProjectUser?.User?.DatabaseUser?.FullName))})"}");
                        }
                    }
                }

                // On the first day the requested time is the lower bound; later candidates are
                // midnight, so the earliest interval start of that day applies.
                var startDateTime = GetStartDateTime(shiftedStartDate, shiftedStartDate.TimeOfDay);
                if (startDateTime != null)
                {
                    shiftedStartDate = shiftedStartDate.Date.Add(startDateTime.Value);
                    break;
                }

                shiftedStartDate = shiftedStartDate.AddDays(1).Date;
            } while (shiftedStartDate <= startDate.AddDays(10));

            return shiftedStartDate;
        }

        /// <summary>
        /// Mirror of the start shift: it moves endDate back to the latest working moment, scanning
        /// while the candidate is no earlier than ten days before endDate's date. Only the original
        /// day is bounded by its time of day; earlier days pass no bound.
        /// </summary>
        internal override DateTime CalculateShiftedEndDate(DateTime endDate)
        {
            var shiftedEndDate = endDate;
            FetchActivityResources();

            if (!ActivityResources.Any())
            {
                return endDate;
            }

            if ((CalculationBaseActivity.SchedulingKind ==
                 ActivitySchedulingKind.ManualScheduling
                     ? CalculationBaseActivity.Workload
                     : CalculationBaseActivity.FixedPlannedWorkload) <= 0)
            {
                return endDate;
            }

            do
            {
                if (ActivityResources.Any())
                {
                    if (ActivityResources.All(res => res.ProjectUser != null))
                    {
                        if (!ActivityResources.Any(res => SchedulingCoreObjectsHandler.GetProjectUserWorkingDayCalculator(res.ProjectUser)?.HasAnyCalendarsInPresentOrPast(shiftedEndDate) ?? false))
                        {
                            throw new Exception($"_MESSAGE_|ActivityResourceNotAvailableTillDate|{CalculationBaseActivity.Name}|{shiftedEndDate.ToShortDateString()}|{$" ({string.Join(", ", ActivityResources.Select(res => res.ProjectUser?.User?.DatabaseUser?.FullName))})"}");
                        }
                    }
                }

                var timeOfDay = shiftedEndDate == endDate ? shiftedEndDate.TimeOfDay : (TimeSpan?)null;
                var endDateTime = GetEndDateTime(shiftedEndDate, timeOfDay);
                if (endDateTime != null)
                {
                    shiftedEndDate = shiftedEndDate.Date.Add(endDateTime.Value);
                    break;
                }

                shiftedEndDate = shiftedEndDate.Subtract(TimeSpan.FromDays(1)).Date;
            } while (shiftedEndDate >= endDate.Date.Subtract(TimeSpan.FromDays(10)));

            return shiftedEndDate;
        }

        /// <summary>
        /// Returns the earliest interval start, at or after fixStartTimeOfDay, across all
        /// resources, or null when there is none. A resource is considered when it has no user or
        /// its user's weekday or working-day check passes. Example with a 10:00 bound: intervals
        /// 08–12 and 13–17 give 10:00, while 08–09 and 13–17 give 13:00.
        /// </summary>
        private TimeSpan? GetStartDateTime(DateTime date, TimeSpan? fixStartTimeOfDay)
        {
            TimeSpan? minTimeSpanWorkingTI = null;
            if (!SchedulingCoreObjectsHandler.ProjectWorkingDayCalculator.CheckIsWorkingDay(date))
            {
                return null;
            }

            foreach (var activityResource in ActivityResources)
            {
                if (activityResource.ProjectUser == null ||
                    SchedulingCoreObjectsHandler.GetProjectUserWorkingDayCalculator(activityResource.ProjectUser).IsWorkingWeekday(date) ||
                    SchedulingCoreObjectsHandler.GetProjectUserWorkingDayCalculator(activityResource.ProjectUser).CheckIsWorkingDay(date))
                {
                    // Passes a planned time of zero because only the intervals are used here; the
                    // ratio is discarded.
                    GetResourceIntraDayTimeintervals(activityResource, date, 0,
                                                     out var intraDayTimeIntervalsForResource, out var resourceWorkingTimeRatioForDate);

                    if (!intraDayTimeIntervalsForResource.Any())
                    {
                        continue;
                    }

                    var sti = intraDayTimeIntervalsForResource.OrderBy(ti => ti.StartTimeOfDay).FirstOrDefault();
                    if (fixStartTimeOfDay == null || sti.StartTimeOfDay >= fixStartTimeOfDay)
                    {
                        minTimeSpanWorkingTI = Min(minTimeSpanWorkingTI, sti.StartTimeOfDay);
                    }
                    else
                    {
                        foreach (var ti in intraDayTimeIntervalsForResource.OrderBy(ti => ti.StartTimeOfDay))
                        {
                            if (fixStartTimeOfDay >= ti.EndTimeOfDay)
                            {
                                continue;
                            }

                            // Intervals are scanned in start order, so once the best candidate is
                            // no later than the next interval's start, the remaining intervals
                            // cannot yield an earlier time.
                            if (minTimeSpanWorkingTI != null && minTimeSpanWorkingTI <= ti.StartTimeOfDay)
                            {
                                break;
                            }

                            minTimeSpanWorkingTI = fixStartTimeOfDay > ti.StartTimeOfDay
                                                       ? Min(minTimeSpanWorkingTI, fixStartTimeOfDay.Value)
                                                       : Min(minTimeSpanWorkingTI, ti.StartTimeOfDay);
                        }
                    }
                }
            }

            //if still null then no date found
            return minTimeSpanWorkingTI;
        }

        /// <summary>
        /// Returns the latest interval end, at or before fixFinishTimeOfDay, across all resources,
        /// or null when there is none. Example with a 15:00 bound: intervals 08–12 and 13–17 give
        /// 15:00, while a 12:30 bound gives 12:00 because 13–17 starts after it.
        /// </summary>
        private TimeSpan? GetEndDateTime(DateTime date, TimeSpan? fixFinishTimeOfDay)
        {
            TimeSpan? maxTimeSpanWorkingTI = null;
            if (!SchedulingCoreObjectsHandler.ProjectWorkingDayCalculator.CheckIsWorkingDay(date))
            {
                return null;
            }

            foreach (var activityResource in ActivityResources)
            {
                if (activityResource.ProjectUser == null ||
                    SchedulingCoreObjectsHandler.GetProjectUserWorkingDayCalculator(activityResource.ProjectUser).IsWorkingWeekday(date) ||
                    SchedulingCoreObjectsHandler.GetProjectUserWorkingDayCalculator(activityResource.ProjectUser).CheckIsWorkingDay(date))
                {
                    GetResourceIntraDayTimeintervals(activityResource, date, 0,
                                                     out var intraDayTimeIntervalsForResource, out var resourceWorkingTimeRatioForDate);

                    if (!intraDayTimeIntervalsForResource.Any())
                    {
                        continue;
                    }

                    var eti = intraDayTimeIntervalsForResource.OrderByDescending(ti => ti.EndTimeOfDay)
                                                              .FirstOrDefault();
                    if (fixFinishTimeOfDay == null || eti.EndTimeOfDay <= fixFinishTimeOfDay)
                    {
                        maxTimeSpanWorkingTI = Max(maxTimeSpanWorkingTI, eti.EndTimeOfDay);
                    }
                    else
                    {
                        foreach (var ti in intraDayTimeIntervalsForResource.OrderByDescending(ti => ti.EndTimeOfDay)
                        )
                        {
                            if (fixFinishTimeOfDay <= ti.StartTimeOfDay)
                            {
                                continue;
                            }

                            // Intervals are scanned by descending end, so once the best candidate
                            // is no earlier than the next interval's end, the remaining intervals
                            // cannot yield a later time.
                            if (maxTimeSpanWorkingTI != null &&
                                maxTimeSpanWorkingTI >= ti.EndTimeOfDay)
                            {
                                break;
                            }

                            maxTimeSpanWorkingTI = fixFinishTimeOfDay < ti.EndTimeOfDay
                                                       ? Max(maxTimeSpanWorkingTI, fixFinishTimeOfDay.Value)
                                                       : Max(maxTimeSpanWorkingTI, ti.EndTimeOfDay);
                        }
                    }
                }
            }

            //if still null then no date found
            return maxTimeSpanWorkingTI;
        }

        /// <summary>
        /// Treats null as absent, so Min(null, 08:00) is 08:00 and two nulls give null. This lets
        /// the first candidate seed the running minimum.
        /// </summary>
        private static TimeSpan? Min(TimeSpan? t1, TimeSpan? t2)
        {
            return t1 == null ? t2 : t2 == null ? t1 : t1.Value < t2.Value ? t1 : t2;
        }

        /// <summary>
        /// Same null handling as Min, keeping the larger value; it seeds and updates the running
        /// maximum in GetEndDateTime.
        /// </summary>
        private static TimeSpan? Max(TimeSpan? t1, TimeSpan? t2)
        {
            return t1 == null ? t2 : t2 == null ? t1 : t1.Value > t2.Value ? t1 : t2;
        }

        #endregion

        #endregion
    }
}
