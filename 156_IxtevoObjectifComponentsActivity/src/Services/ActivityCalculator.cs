/*
 * Converts between an activity's dates, duration and workload for the activity dialog by walking
 * the calendar one day at a time, and writes each resource's planned working times back into the
 * dialog's resource view models. Workload calculations, run forward from a start or backward from
 * an end, ask CalculateWorkingTime how much all resources can work on each day. On the day the
 * workload runs out, they call CalculateDateTimeAndWorkingTime to find the exact minute. Duration
 * calculations ignore resources and count only ticks inside the model's default start and end time
 * of day. Per-resource day offsets, kept in dictionaries local to each call, choose which
 * working-time entry gives a resource's planned time for a day.
 * CalculateOverPlannedActivityResources reads the first-day and last-day values that the workload
 * calculations leave behind.
 */
using Ixtevo.Objectif.Components.CoreComponent.CalendarCommon;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Services
{
    /// <summary>
    /// Keeps no state besides the dialog model, but most methods write into that model's resource
    /// view models, so one call's results can feed the next call.
    /// </summary>
    internal class ActivityCalculator
    {
        /// <summary>
        /// Supplies the resources, the per-day time intervals with ratios and the default day
        /// window; results are stored on its resource view models.
        /// </summary>
        private readonly ActivityDialogModel _activityDialogModel;

        internal ActivityCalculator(ActivityDialogModel activityDialogModel)
        {
            _activityDialogModel = activityDialogModel;
        }


        /// <summary>
        /// Finds when a workload ends if it starts at startDate, subtracting each day's combined
        /// resource availability until the remainder fits into one day. On that day,
        /// CalculateDateTimeAndWorkingTime finds the finishing minute. With no resources, startDate
        /// is returned unchanged.
        /// </summary>
        internal DateTime CalculateEndDateWithoutFixedDuration(DateTime startDate, long workload)
        {
            DateTime currentDate = startDate;

            // Counts, per resource, the days so far on which it had time intervals; the count
            // selects the working-time entry with the matching OffsetFromStart.
            var resourceOffsetsFromStart = new Dictionary<ActivityDialogActivityResourceViewModel, long>();
            var workloadToDistribute = workload;

            foreach (var item in _activityDialogModel.ActivityDialogActivityResourcesView.ActivityResources)
            {
                resourceOffsetsFromStart.Add(item, 0);
            }

            var lastEndDate = startDate;

            if (!_activityDialogModel.ActivityDialogActivityResourcesView.ActivityResources.Any())
                return currentDate;

            while (workloadToDistribute > 0)
            {
                // If no working time has turned up for more than 500 days after the last
                // productive day, an error is reported and that day is returned instead of
                // searching on.
                if ((currentDate - lastEndDate).TotalDays > 500)
                {
                    currentDate = lastEndDate;
                    OutputProvider.Instance.AddMessage(MessageType.Error, $"Ressources are not available from {lastEndDate.Date}");
                    break;
                }

                // Only the first day is limited by a start time; later days begin at midnight,
                // which CalculateWorkingTime treats as no limit.
                var totalWorkingTimeAvailable = CalculateWorkingTime(currentDate, currentDate.TimeOfDay, null, resourceOffsetsFromStart, null, out var workingTimeByResource);

                if (totalWorkingTimeAvailable > 0)
                {
                    lastEndDate = currentDate;

                    long delta;

                    // Example: with 20 hours remaining and 16 available today, 4 hours carry over;
                    // with 4 hours remaining, the else branch finishes on this day at the minute
                    // those hours are used up.
                    if (workloadToDistribute > totalWorkingTimeAvailable)
                    {
                        delta = totalWorkingTimeAvailable;
                    }
                    else
                    {
                        delta = workloadToDistribute;
                        // Replaces workingTimeByResource with the amounts actually used before the
                        // finishing minute, so the last-day values below hold the partial day.
                        currentDate = CalculateDateTimeAndWorkingTime(currentDate, delta, resourceOffsetsFromStart, null, out workingTimeByResource);
                    }

                    workloadToDistribute -= delta;
                }

                // Only resources with time intervals today appear here, so each resource's offset
                // advances only on its own working days; calendar non-working days give an empty
                // dictionary.
                foreach (var activityResource in workingTimeByResource)
                {
                    resourceOffsetsFromStart[activityResource.Key]++;

                    // When the finish falls on the start day, the first-day and last-day values
                    // both come from the same partial amount.
                    if (currentDate.Date == startDate.Date)
                    {
                        activityResource.Key.PlannedWorkingTimeOnFirstDay = activityResource.Value;
                    }

                    if (workloadToDistribute <= 0)
                    {
                        activityResource.Key.PlannedWorkingTimeOnLastDay = activityResource.Value;
                    }
                }

                if (workloadToDistribute > 0)
                {
                    currentDate = currentDate.AddDays(1).Date;
                }
            }

            return currentDate;
        }


        /// <summary>
        /// Returns the working time all resources can give on date and each contributing resource's
        /// share. A share is the resource's planned time for that day, chosen by offset, times the
        /// day's ratio. It shrinks in proportion when fixStartTimeOfDay or fixFinishTimeOfDay cuts
        /// into the resource's intervals. A start limit of zero counts as no limit. A non-working
        /// day returns 0, and resources without intervals are left out of the dictionary.
        /// </summary>
        private long CalculateWorkingTime(DateTime date, TimeSpan? fixStartTimeOfDay, TimeSpan? fixFinishTimeOfDay, Dictionary<ActivityDialogActivityResourceViewModel, long> offsetsFromStart, Dictionary<ActivityDialogActivityResourceViewModel, long> offsetsFromFinish, out Dictionary<ActivityDialogActivityResourceViewModel, long> effectiveWorkingTimeByResource)
        {
            effectiveWorkingTimeByResource = new Dictionary<ActivityDialogActivityResourceViewModel, long>();
            
            // A null result for the date alone marks the whole day as non-working for every
            // resource.
            var projectUserTimeIntervalsWithRatioViewModel = _activityDialogModel.GetTimeIntervalsWithRatio(date);

            if (projectUserTimeIntervalsWithRatioViewModel == null)
                return 0;

            var totalEffectiveWorkingTime = (long)0;

            foreach (var activityResource in _activityDialogModel.ActivityDialogActivityResourcesView.ActivityResources)
            {
                var effectiveWorkingTime = (long)0;

                var timeIntervalWithRatioViewModel = _activityDialogModel.GetTimeIntervalsWithRatio(date, activityResource);

                if (timeIntervalWithRatioViewModel != null)
                {
                    if (timeIntervalWithRatioViewModel.Intervals.Any())
                    {
                        var resourcePlannedWorkingTime = CalculateActivityResourcePlannedWorkingTime(activityResource, offsetsFromStart, offsetsFromFinish);

                        var timeIntervals = timeIntervalWithRatioViewModel.Intervals;

                        if (timeIntervals != null)
                        {
                            if (fixFinishTimeOfDay == null && (fixStartTimeOfDay == null || fixStartTimeOfDay == TimeSpan.Zero))
                            {
                                effectiveWorkingTime = (long)(resourcePlannedWorkingTime * timeIntervalWithRatioViewModel.Ratio);
                            }
                            else
                            {
                                var minStartTime = timeIntervals.OrderBy(ti => ti.StartTimeOfDay).FirstOrDefault();
                                var maxEndTime = timeIntervals.OrderByDescending(ti => ti.EndTimeOfDay).FirstOrDefault();

                                // The window covers every interval, so nothing is cut off and the
                                // full scaled time applies.
                                if ((fixStartTimeOfDay == null || minStartTime.StartTimeOfDay >= fixStartTimeOfDay) &&
                                    (fixFinishTimeOfDay == null || maxEndTime.EndTimeOfDay <= fixFinishTimeOfDay))
                                {
                                    effectiveWorkingTime = (long)(resourcePlannedWorkingTime * timeIntervalWithRatioViewModel.Ratio);
                                }
                                else
                                {
                                    var totalTimeAvailable = (long)0;

                                    // Adds the part of each interval that lies inside the window.
                                    // Example: intervals 08:00-12:00 and 13:00-17:00 with a 10:00
                                    // start limit and no finish limit give 2 hours plus 4 hours.
                                    foreach (var timeInterval in timeIntervals.OrderBy(ti => ti.StartTimeOfDay))
                                    {
                                        if ((fixStartTimeOfDay != null && fixStartTimeOfDay >= timeInterval.EndTimeOfDay) ||
                                            (fixFinishTimeOfDay != null && timeInterval.StartTimeOfDay >= fixFinishTimeOfDay))
                                        {
                                            continue;
                                        }
                                        else if (fixFinishTimeOfDay == null || fixFinishTimeOfDay > timeInterval.EndTimeOfDay)
                                        {
                                            if (fixStartTimeOfDay != null && fixStartTimeOfDay > timeInterval.StartTimeOfDay)
                                                totalTimeAvailable += timeInterval.EndTimeOfDay.Subtract(fixStartTimeOfDay.Value).Ticks;
                                            else
                                                totalTimeAvailable += timeInterval.EndTimeOfDay.Subtract(timeInterval.StartTimeOfDay).Ticks;
                                        }
                                        else
                                        {
                                            if (fixStartTimeOfDay != null && fixStartTimeOfDay > timeInterval.StartTimeOfDay)
                                                totalTimeAvailable += fixFinishTimeOfDay.Value.Subtract(fixStartTimeOfDay.Value).Ticks;
                                            else
                                                totalTimeAvailable += fixFinishTimeOfDay.Value.Subtract(timeInterval.StartTimeOfDay).Ticks;
                                        }
                                    }

                                    // The fraction of the resource's interval time inside the
                                    // window: in the example, 6 of 8 hours is 0.75, so a planned 8
                                    // hours at ratio 1 gives 6 hours.
                                    var totalTimeAvailableRatio = (double)totalTimeAvailable / timeIntervals.Sum(ti => ti.EndTimeOfDay.Ticks - ti.StartTimeOfDay.Ticks);

                                    effectiveWorkingTime = (long)(resourcePlannedWorkingTime * totalTimeAvailableRatio * timeIntervalWithRatioViewModel.Ratio);
                                }
                            }

                            totalEffectiveWorkingTime += effectiveWorkingTime;

                            effectiveWorkingTimeByResource[activityResource] = effectiveWorkingTime;
                        }
                    }
                }

            }

            return totalEffectiveWorkingTime;
        }

        /// <summary>
        /// Finds the time on dateTime's day at which the remaining workload is used up by stepping
        /// one minute at a time, and reports each resource's contribution. With offsetsFromFinish
        /// null it moves later from dateTime; otherwise it moves earlier. It throws on a day
        /// without intervals, but both callers reach it only on days where CalculateWorkingTime
        /// found time.
        /// </summary>
        private DateTime CalculateDateTimeAndWorkingTime(DateTime dateTime, long remainingWorkloadInResourceTicks, Dictionary<ActivityDialogActivityResourceViewModel, long> offsetsFromStart, Dictionary<ActivityDialogActivityResourceViewModel, long> offsetsFromFinish, out Dictionary<ActivityDialogActivityResourceViewModel, long> effectiveWorkingTimeByResource)
        {
            var date = dateTime.Date;

            effectiveWorkingTimeByResource = new Dictionary<ActivityDialogActivityResourceViewModel, long>();
            
            if (_activityDialogModel.GetTimeIntervalsWithRatio(date) == null)
                throw new Exception("FinishDate must not be a non working day.");


            var workingTimeByResource = new Dictionary<ActivityDialogActivityResourceViewModel, double>();
            var timeIntervalsByResource = new Dictionary<ActivityDialogActivityResourceViewModel, IEnumerable<IntraDayTimeInterval>>();


            foreach (var activityResource in _activityDialogModel.ActivityDialogActivityResourcesView.ActivityResources)
            {
                effectiveWorkingTimeByResource[activityResource] = 0;

                var resourcePlannedWorkingTime = CalculateActivityResourcePlannedWorkingTime(activityResource, offsetsFromStart, offsetsFromFinish);

                var projectUserTimeIntervalsWithRatio = _activityDialogModel.GetTimeIntervalsWithRatio(date, activityResource);

                if (projectUserTimeIntervalsWithRatio != null)
                {

                    timeIntervalsByResource[activityResource] = projectUserTimeIntervalsWithRatio.Intervals;

                    // Work done per tick of interval time, found as ratio times planned time
                    // divided by total interval length. Example: planned 8 hours, ratio 1 and 8
                    // hours of intervals give 1.0; at ratio 0.5 the rate is 0.5.
                    workingTimeByResource[activityResource] = (projectUserTimeIntervalsWithRatio.Ratio * resourcePlannedWorkingTime) / projectUserTimeIntervalsWithRatio.Intervals.Sum(ti => ti.EndTimeOfDay.Ticks - ti.StartTimeOfDay.Ticks);
                }
            }

            // Going backward, a midnight start stands for the end of that day, so the time moves
            // to the next midnight; the first step back then reaches 23:59 of the intended day.
            if (offsetsFromFinish != null)
            {
                if (dateTime.TimeOfDay.Ticks == 0)
                {
                    dateTime = dateTime.AddDays(1d);
                }
            }

            // The loop stops once the remainder is within 10,000 ticks (one millisecond) per
            // resource, which absorbs the rounding down to whole ticks each minute.
            var errorTolerance = 10000L * _activityDialogModel.ActivityDialogActivityResourcesView.ActivityResources.Count;
            
            while (remainingWorkloadInResourceTicks > errorTolerance)
            {
                foreach (var activityResource in _activityDialogModel.ActivityDialogActivityResourcesView.ActivityResources)
                {
                    if (timeIntervalsByResource.TryGetValue(activityResource, out var timeIntervals) 
                        && timeIntervals.Any())
                    {
                        // Interval starts count and ends do not, so a minute starting exactly at
                        // an interval's end adds nothing.
                        if (timeIntervals.Any(ti => ti.StartTimeOfDay <= dateTime.TimeOfDay && ti.EndTimeOfDay > dateTime.TimeOfDay))
                        {
                            if (!workingTimeByResource.TryGetValue(activityResource, out double effectivePlannedTime))
                                effectivePlannedTime = 1.0d;

                            // One minute is 600,000,000 ticks (60 seconds of 10,000,000 ticks
                            // each), so a rate of 0.5 uses 300,000,000 ticks per minute.
                            effectivePlannedTime = (effectivePlannedTime * 600000000L);

                            var effectiveTimeTicks =  (long)(effectivePlannedTime);

                            effectiveWorkingTimeByResource[activityResource] += effectiveTimeTicks;

                            remainingWorkloadInResourceTicks -= effectiveTimeTicks;
                        }
                    }
                    
                }
                
                // Going backward, time stops moving once the workload is used up and the start of
                // the final minute is returned; going forward, it always advances, giving the end
                // of the last counted minute.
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
        /// Counts working ticks between the two dates using only the model's default day window,
        /// skipping days without time intervals. Example with a 08:00-17:00 window: Monday 10:00 to
        /// Tuesday 12:00 gives 7 plus 4, or 11 hours.
        /// </summary>
        internal long CalculateDurationInTicks(DateTime startDate, DateTime endDate)
        {
            var date = startDate;
            var durationInTicks = (long)0;

            while (date.Date <= endDate.Date)
            {
                if (_activityDialogModel.GetTimeIntervalsWithRatio(date.Date) == null)
                {
                    date = date.AddDays(1).Date;
                    continue;
                }

                if (date.Date != endDate.Date)
                {
                    var deltaTicks = 0L;

                    // Only the first day can start after midnight; later days are moved to
                    // midnight and so count from the default start.
                    if (date.TimeOfDay > _activityDialogModel.ActivityResourcesTimeIntervalsViewModel.DefaultStartTimeOfDay)
                    {
                        deltaTicks = (_activityDialogModel.ActivityResourcesTimeIntervalsViewModel.DefaultEndTimeOfDay - date.TimeOfDay).Ticks;
                    }
                    else
                    {
                        deltaTicks = (_activityDialogModel.ActivityResourcesTimeIntervalsViewModel.DefaultEndTimeOfDay - _activityDialogModel.ActivityResourcesTimeIntervalsViewModel.DefaultStartTimeOfDay).Ticks;
                    }

                    // A start after the default end gives a negative span, which is dropped.
                    if (deltaTicks > 0)
                    {
                        durationInTicks += deltaTicks;
                    }
                }
                else
                {
                    if (endDate.TimeOfDay <= _activityDialogModel.ActivityResourcesTimeIntervalsViewModel.DefaultStartTimeOfDay)
                        break;

                    var endTimeOfDay = endDate.TimeOfDay > _activityDialogModel.ActivityResourcesTimeIntervalsViewModel.DefaultEndTimeOfDay ?
                        _activityDialogModel.ActivityResourcesTimeIntervalsViewModel.DefaultEndTimeOfDay : endDate.TimeOfDay;

                    var deltaTicks = 0L;

                    if (date.TimeOfDay > _activityDialogModel.ActivityResourcesTimeIntervalsViewModel.DefaultStartTimeOfDay)
                    {
                        deltaTicks = (endTimeOfDay - date.TimeOfDay).Ticks;
                    }
                    else
                    {
                        deltaTicks = (endTimeOfDay - _activityDialogModel.ActivityResourcesTimeIntervalsViewModel.DefaultStartTimeOfDay).Ticks;
                    }

                    if (deltaTicks <= 0)
                    {
                        break;
                    }

                    durationInTicks += deltaTicks;
                    break;
                }

                date = date.AddDays(1).Date;
            }

            return durationInTicks;
        }


        /// <summary>
        /// Inverse of CalculateDurationInTicks: uses up duration inside the default window of each
        /// working day and returns where it runs out. Example with a 08:00-17:00 window: starting
        /// Monday 15:00 with 4 hours uses 2 hours on Monday and ends Tuesday 10:00.
        /// </summary>
        internal DateTime CalculateEndDateWithFixedDuration(DateTime startDate, long duration)
        {
            var finishDate = startDate;
            var durationToCalculate = duration;
            
            while (durationToCalculate > 0)
            {
                if (_activityDialogModel.GetTimeIntervalsWithRatio(finishDate) == null)
                {
                    finishDate = finishDate.AddDays(1).Date;
                    continue;
                }

                // Holds only while finishDate still equals startDate exactly, so the partial first
                // day applies only when the start day itself is a working day.
                if (startDate == finishDate)
                {
                    var dayFinishTimeOfDay = startDate.TimeOfDay < _activityDialogModel.ActivityResourcesTimeIntervalsViewModel.DefaultStartTimeOfDay ?
                        _activityDialogModel.ActivityResourcesTimeIntervalsViewModel.DefaultStartTimeOfDay :
                        startDate.TimeOfDay;

                    var deltaTicks = (_activityDialogModel.ActivityResourcesTimeIntervalsViewModel.DefaultEndTimeOfDay - dayFinishTimeOfDay).Ticks;

                    if (deltaTicks <= 0)
                    {
                        finishDate = finishDate.AddDays(1).Date;
                        continue;
                    }

                    durationToCalculate -= deltaTicks;

                    if (durationToCalculate <= 0)
                    {
                        // Everything fit on the first day, so the finish is the effective start
                        // plus the whole original duration.
                        finishDate = (finishDate.Date + dayFinishTimeOfDay).AddTicks(duration);
                        break;
                    }
                }
                else
                {
                    var deltaTicks = (_activityDialogModel.ActivityResourcesTimeIntervalsViewModel.DefaultEndTimeOfDay - _activityDialogModel.ActivityResourcesTimeIntervalsViewModel.DefaultStartTimeOfDay).Ticks;

                    if (durationToCalculate > deltaTicks)
                    {
                        durationToCalculate -= deltaTicks;

                    }
                    else
                    {
                        // Full days count from the default start, so the finish is that start plus
                        // the remainder.
                        finishDate = (finishDate.Date + _activityDialogModel.ActivityResourcesTimeIntervalsViewModel.DefaultStartTimeOfDay).AddTicks(durationToCalculate);

                        durationToCalculate = 0;
                    }
                }

                if (durationToCalculate > 0)
                {
                    finishDate = finishDate.AddDays(1).Date;
                }
            }

            return finishDate;
        }


        /// <summary>
        /// Mirror of CalculateEndDateWithoutFixedDuration, walking backward from endDate; only the
        /// end day is limited, by endDate's time. Offsets count from the finish. After a pass,
        /// RecalculateOffsetsFromFinish aligns each working-time entry's OffsetFromFinish with the
        /// number of days found, and if anything changed the whole calculation runs again so
        /// entries are chosen by the new offsets.
        /// </summary>
        internal DateTime CalculateStartDateWithoutFixedDuration(DateTime endDate, long workload)
        {
            var finishDate = endDate;

            var resourceOffsetsFromFinish = new Dictionary<ActivityDialogActivityResourceViewModel, long>();

            var workloadToDistribute = workload;

            foreach (var item in _activityDialogModel.ActivityDialogActivityResourcesView.ActivityResources)
            {
                resourceOffsetsFromFinish.Add(item, 0);
            }

            var lastFinishDate = endDate;

            if (!_activityDialogModel.ActivityDialogActivityResourcesView.ActivityResources.Any())
                return finishDate;

            while (workloadToDistribute > 0)
            {
                if ((lastFinishDate - finishDate).TotalDays > 500)
                {
                    finishDate = lastFinishDate;
                    OutputProvider.Instance.AddMessage(MessageType.Error, $"Ressources are not available from {lastFinishDate.Date}");
                    break;
                }

                // The finish limit applies only while finishDate is still exactly endDate; earlier
                // days sit at midnight and get no limit.
                var totalWorkingTimeavailable = CalculateWorkingTime(finishDate.Date,
                                                                        null,
                                                                        finishDate == endDate ? endDate.TimeOfDay : null,
                                                                        null,
                                                                        resourceOffsetsFromFinish,
                                                                        out var workingTimeByResource);

                if (totalWorkingTimeavailable > 0)
                {
                    lastFinishDate = finishDate;

                    long delta;

                    if (workloadToDistribute > totalWorkingTimeavailable)
                    {
                        delta = totalWorkingTimeavailable;
                    }
                    else
                    {
                        delta = workloadToDistribute;

                        // On the end day the minute search starts from endDate itself; on earlier
                        // days it starts from midnight, which CalculateDateTimeAndWorkingTime
                        // treats as the end of that day.
                        finishDate = CalculateDateTimeAndWorkingTime(finishDate.Date == endDate.Date ? finishDate : finishDate.Date, workloadToDistribute, null, resourceOffsetsFromFinish, out workingTimeByResource);
                    }

                    workloadToDistribute -= delta;
                }


                // Going backward, the end day gives the last-day values and the day the workload
                // runs out gives the first-day values.
                foreach (var activityResource in workingTimeByResource)
                {
                    resourceOffsetsFromFinish[activityResource.Key] ++;

                    if (finishDate.Date == endDate.Date)
                    {
                        activityResource.Key.PlannedWorkingTimeOnLastDay = activityResource.Value;
                    }

                    if (workloadToDistribute <= 0)
                    {
                        activityResource.Key.PlannedWorkingTimeOnFirstDay = activityResource.Value;
                    }
                }

                if (workloadToDistribute > 0)
                {
                    finishDate = finishDate.Subtract(TimeSpan.FromDays(1)).Date;
                }
            }

            // The recursion repeats the full pass until one leaves every OffsetFromFinish
            // unchanged.
            if (RecalculateOffsetsFromFinish(resourceOffsetsFromFinish))
            {
                return CalculateStartDateWithoutFixedDuration(endDate, workload);
            }

            return finishDate;
        }

        /// <summary>
        /// Backward counterpart of CalculateEndDateWithFixedDuration. Example with a 08:00-17:00
        /// window: ending Tuesday 10:00 with 4 hours uses 2 hours on Tuesday and starts Monday
        /// 15:00.
        /// </summary>
        internal DateTime CalculateStartDateWithFixedDuration(DateTime endDate, long duration)
        {
            var startDate = endDate;
            var durationToCalculate = duration;

            while (durationToCalculate > 0)
            {
                if (_activityDialogModel.GetTimeIntervalsWithRatio(startDate) == null)
                {
                    startDate = startDate.Subtract(TimeSpan.FromDays(1)).Date;
                    continue;
                }

                if (endDate == startDate)
                {
                    // On the end day the effective end is the earlier of endDate's time and the
                    // default end.
                    var dayStartTimeOfDay = endDate.TimeOfDay > _activityDialogModel.ActivityResourcesTimeIntervalsViewModel.DefaultEndTimeOfDay ?
                        _activityDialogModel.ActivityResourcesTimeIntervalsViewModel.DefaultEndTimeOfDay :
                        endDate.TimeOfDay;

                    var deltaTicks = (dayStartTimeOfDay - _activityDialogModel.ActivityResourcesTimeIntervalsViewModel.DefaultStartTimeOfDay).Ticks;

                    if (deltaTicks <= 0)
                    {
                        startDate = startDate.Subtract(TimeSpan.FromDays(1)).Date;
                        continue;
                    }

                    durationToCalculate -= deltaTicks;

                    if (durationToCalculate <= 0)
                    {
                        // Everything fit on the end day, so the start is the effective end minus
                        // the whole original duration.
                        startDate = (startDate.Date + dayStartTimeOfDay).Subtract(TimeSpan.FromTicks(duration));
                        break;
                    }
                }
                else
                {
                    var deltaTicks = (_activityDialogModel.ActivityResourcesTimeIntervalsViewModel.DefaultEndTimeOfDay - _activityDialogModel.ActivityResourcesTimeIntervalsViewModel.DefaultStartTimeOfDay).Ticks;

                    if (durationToCalculate > deltaTicks)
                    {
                        durationToCalculate -= deltaTicks;
                    }
                    else
                    {
                        startDate = (startDate.Date + _activityDialogModel.ActivityResourcesTimeIntervalsViewModel.DefaultEndTimeOfDay).Subtract(TimeSpan.FromTicks(durationToCalculate));

                        durationToCalculate = 0;
                    }
                }

                if (durationToCalculate > 0)
                {
                    startDate = startDate.Subtract(TimeSpan.FromDays(1)).Date;
                }

            }

            return startDate;
        }

        /// <summary>
        /// Derives the end from the default day window, then sums resource availability up to that
        /// end.
        /// </summary>
        internal long CalculateWorkloadInResourceTicksWithFixedDuration(DateTime startDate, long duration)
        {
            var endDateTime = CalculateEndDateWithFixedDuration(startDate, duration);

            return CalculateWorkloadInResourceTicks(startDate, endDateTime);
        }


        internal long CalculateWorkloadInResourceTicksWithFixedEndDate(DateTime startDateTime, DateTime endDateTime)
        {
            return CalculateWorkloadInResourceTicks(startDateTime, endDateTime);
        }


        /// <summary>
        /// Sums CalculateWorkingTime day by day, limiting the first day by the start time and the
        /// last by the finish time, and records each resource's first-day and last-day amounts. For
        /// a span within one day both limits apply and both values get the same amount.
        /// </summary>
        private long CalculateWorkloadInResourceTicks(DateTime startDateTime, DateTime finishDateTime)
        {
            var workloadInResourceTicks = (long)0;

            var resourceOffsetsFromStart = new Dictionary<ActivityDialogActivityResourceViewModel, long>();

            var date = startDateTime;

            foreach (var item in _activityDialogModel.ActivityDialogActivityResourcesView.ActivityResources)
            {
                resourceOffsetsFromStart.Add(item, 0);
            }

            while (date.Date <= finishDateTime.Date)
            {
                var result = 0L;
                Dictionary<ActivityDialogActivityResourceViewModel, long> workingTimeByResource;

                if (date.Date < finishDateTime.Date)
                {
                    result = CalculateWorkingTime(date.Date, date.TimeOfDay, null, resourceOffsetsFromStart, null, out workingTimeByResource);
                }
                else
                {
                    result = CalculateWorkingTime(date.Date, date.TimeOfDay, finishDateTime.TimeOfDay, resourceOffsetsFromStart, null, out workingTimeByResource);
                }

                workloadInResourceTicks += result;


                foreach (var activityResource in workingTimeByResource)
                {
                    resourceOffsetsFromStart[activityResource.Key]++;

                    if (date.Date == startDateTime.Date)
                    {
                        activityResource.Key.PlannedWorkingTimeOnFirstDay = activityResource.Value;
                    }

                    if (date.Date == finishDateTime.Date)
                    {
                        activityResource.Key.PlannedWorkingTimeOnLastDay = activityResource.Value;
                    }
                }

                date = date.AddDays(1D).Date;
            }

            return workloadInResourceTicks;
        }


        /// <summary>
        /// Scales every resource's PlannedWorkingTime and working-time entries by newWorkload /
        /// oldWorkload. Example: old 40 hours and new 20 hours give 0.5, so an 8-hour entry becomes
        /// 4 hours. A zero oldWorkload gives an infinite or NaN ratio, which fails the check below
        /// just as a negative ratio does, so nothing changes.
        /// </summary>
        internal void DistributeWorkloadToAssignedActivityResources(long oldWorkload, long newWorkload)
        {
            var ratio = (double)newWorkload / oldWorkload;

            foreach (var activityResource in _activityDialogModel.ActivityDialogActivityResourcesView.ActivityResources)
            {
                if (ratio >= 0 && !double.IsInfinity(ratio))
                {
                    activityResource.PlannedWorkingTime = (long)(activityResource.PlannedWorkingTime * ratio);

                    foreach (var item in activityResource.ActivityResourceWorkingTimes)
                    {
                        item.PlannedWorkingTime = (long)(item.PlannedWorkingTime * ratio);
                    }
                }
            }
        }


        /// <summary>
        /// Same day-by-day sum and first-day and last-day recording as
        /// CalculateWorkloadInResourceTicks; it measures the work the current planned times allow.
        /// </summary>
        private long CalculatePossibleWorkloadInResourceTicks(DateTime startDateTime, DateTime finishDateTime)
        {
            var workloadInResourceTicks = (long)0;

            var resourceOffsetsFromStart = new Dictionary<ActivityDialogActivityResourceViewModel, long>();

            var date = startDateTime;

            foreach (var item in _activityDialogModel.ActivityDialogActivityResourcesView.ActivityResources)
            {
                resourceOffsetsFromStart.Add(item, 0);
            }

            while (date.Date <= finishDateTime.Date)
            {
                var result = 0L;
                Dictionary<ActivityDialogActivityResourceViewModel, long> workingTimeByResource;

                if (date.Date < finishDateTime.Date)
                {
                    result = CalculateWorkingTime(date.Date, date.TimeOfDay, null, resourceOffsetsFromStart, null, out workingTimeByResource);
                }
                else
                {
                    result = CalculateWorkingTime(date.Date, date.TimeOfDay, finishDateTime.TimeOfDay, resourceOffsetsFromStart, null, out workingTimeByResource);
                }

                workloadInResourceTicks += result;


                foreach (var activityResource in workingTimeByResource)
                {
                    resourceOffsetsFromStart[activityResource.Key]++;

                    if (date.Date == startDateTime.Date)
                    {
                        activityResource.Key.PlannedWorkingTimeOnFirstDay = activityResource.Value;
                    }

                    if (date.Date == finishDateTime.Date)
                    {
                        activityResource.Key.PlannedWorkingTimeOnLastDay = activityResource.Value;
                    }
                }

                date = date.AddDays(1D).Date;
            }

            return workloadInResourceTicks;
        }

        /// <summary>
        /// Rescales planned times so that, between the two dates, they add up to workload. It
        /// multiplies every planned value by workload divided by the work the current values allow;
        /// for example, 80 hours possible and a 40-hour workload give 0.5. Equal start and finish
        /// set every planned time to zero.
        /// </summary>
        internal void CalculateActivityResourceWorkingTimes(DateTime startDateTime, DateTime finishDateTime, long workload)
        {
            if (startDateTime == finishDateTime)
            {
                foreach (var activityResource in _activityDialogModel.ActivityDialogActivityResourcesView.ActivityResources)
                {
                    activityResource.PlannedWorkingTime = 0;
                }

                return;
            }

            var workloadInResourceTicks = CalculatePossibleWorkloadInResourceTicks(startDateTime, finishDateTime);

            // If the current planned times allow nothing, each resource's PlannedWorkingTime is
            // set to one hour (3600 seconds of 10,000,000 ticks) and the measurement repeats; if
            // it still allows nothing, planned times are zeroed.
            if (workloadInResourceTicks <= 0)
            {
                foreach (var activityResource in _activityDialogModel.ActivityDialogActivityResourcesView.ActivityResources)
                {
                    activityResource.PlannedWorkingTime = (long)1 * 3600 * 1000 * 1000 * 10;
                }

                workloadInResourceTicks = CalculatePossibleWorkloadInResourceTicks(startDateTime, finishDateTime);

                if (workloadInResourceTicks <= 0)
                {
                    foreach (var activityResource in _activityDialogModel.ActivityDialogActivityResourcesView.ActivityResources)
                    {
                        activityResource.PlannedWorkingTime = 0;
                    }

                    return;
                }
            }

            var ratio = (double)workload / workloadInResourceTicks;

            foreach (var activityResource in _activityDialogModel.ActivityDialogActivityResourcesView.ActivityResources)
            {
                if (ratio >= 0)
                {
                    activityResource.PlannedWorkingTime = (long)(activityResource.PlannedWorkingTime * ratio);
                    // These first-day and last-day values were just set by
                    // CalculatePossibleWorkloadInResourceTicks and are scaled by the same factor.
                    activityResource.PlannedWorkingTimeOnFirstDay = (long)(activityResource.PlannedWorkingTimeOnFirstDay * ratio);
                    activityResource.PlannedWorkingTimeOnLastDay = (long)(activityResource.PlannedWorkingTimeOnLastDay * ratio);

                    foreach (var item in activityResource.ActivityResourceWorkingTimes)
                    {
                        item.PlannedWorkingTime = (long)(item.PlannedWorkingTime * ratio);
                    }
                }
            }
        }



        /// <summary>
        /// Sets each working-time entry's OffsetFromFinish so that OffsetFromStart +
        /// OffsetFromFinish equals one less than the day count found for its resource. Returns true if any entry
        /// changed.
        /// </summary>
        private bool RecalculateOffsetsFromFinish(Dictionary<ActivityDialogActivityResourceViewModel, long> offsets)
        {
            var hasChanged = false;

            foreach (var activityResource in _activityDialogModel.ActivityDialogActivityResourcesView.ActivityResources)
            {
                if(offsets.TryGetValue(activityResource, out var resourceOffset))
                {
                    foreach (var item in activityResource.ActivityResourceWorkingTimes)
                    {
                        // Example: a resource counted on 5 days has offset 5, so an entry with
                        // OffsetFromStart 1 gets OffsetFromFinish 3; counted from either end the
                        // days run 0 to 4 and name the same day.
                        if (item.OffsetFromFinish + item.OffsetFromStart != resourceOffset - 1)
                        {
                            item.OffsetFromFinish = resourceOffset - 1 - item.OffsetFromStart;
                            hasChanged = true;
                        }
                    }
                }
            }

            return hasChanged;
        }


        /// <summary>
        /// Returns the planned time of the first working-time entry whose OffsetFromStart, or
        /// OffsetFromFinish when only finish offsets are given, equals the resource's current
        /// offset. If the resource is missing from the dictionary or no entry matches, the
        /// resource's own PlannedWorkingTime is used.
        /// </summary>
        protected long CalculateActivityResourcePlannedWorkingTime(ActivityDialogActivityResourceViewModel activityResource, Dictionary<ActivityDialogActivityResourceViewModel, long> offsetsFromStart, Dictionary<ActivityDialogActivityResourceViewModel, long> offsetsFromFinish)
        {
            ActivityResourceWorkingTimeViewModel workingTimeViewModel = null;

            if (offsetsFromStart != null)
            {
                if (offsetsFromStart.TryGetValue(activityResource, out var offsetFromStart))
                {
                    workingTimeViewModel = activityResource.ActivityResourceWorkingTimes.FirstOrDefault(t => t.OffsetFromStart == offsetFromStart);
                }
            }
            else if (offsetsFromFinish != null)
            {
                if (offsetsFromFinish.TryGetValue(activityResource, out var offsetFromFinish))
                {
                    workingTimeViewModel = activityResource.ActivityResourceWorkingTimes.FirstOrDefault(t => t.OffsetFromFinish == offsetFromFinish);
                }
            }

            if (workingTimeViewModel != null)
                return workingTimeViewModel.PlannedWorkingTime;

            return activityResource.PlannedWorkingTime;
        }


        /// <summary>
        /// Flags a resource as over-planned when, on some day between the model's start and end
        /// dates, its planned time exceeds its project user's available time. The first and last
        /// dates use the first-day and last-day values; days in between use PlannedWorkingTime.
        /// </summary>
        internal void CalculateOverPlannedActivityResources()
        {
            // ToDictionary throws if two entries share a ProjectUserId.
            var projectUserIdToTimeIntervalsWithRatio = _activityDialogModel.ActivityResourcesTimeIntervalsViewModel.ProjectUserTimeIntervalsWithRatio.ToDictionary(data => data.ProjectUserId);

            foreach (var item in this._activityDialogModel.ActivityDialogActivityResourcesView.ActivityResources)
            {
                var startDate = this._activityDialogModel.StartDate.Date;
                var endDate = this._activityDialogModel.EndDate.Date;
                
                if (item.ProjectUserId != null && projectUserIdToTimeIntervalsWithRatio.TryGetValue(item.ProjectUserId, out var projectUserTimeIntervalsWithRatio))
                {
                    // Each date may appear only once per user, or ToDictionary throws.
                    var timeIntervalsWithRatioByDate = projectUserTimeIntervalsWithRatio.TimeIntervalsWithRatio.ToDictionary(data => data.Date);

                    for (var date = startDate; date <= endDate; date = date.AddDays(1))
                    {
                        if (timeIntervalsWithRatioByDate.TryGetValue(date.Date, out var timeIntervalsWithRatio))
                        {
                            // A date marked invalid for project availability counts as zero
                            // available time, so any positive planned time there is over-planned.
                            var availableWorkTimeInTicks = timeIntervalsWithRatio.IsInvalidDateForProjectAvailability ? 0 : Convert.ToInt64(timeIntervalsWithRatio.AvailableWorkTimeInTicks);

                            // The start date is checked first, so a one-day activity uses its
                            // first-day value.
                            var plannedWorkingTime = date == startDate ? item.PlannedWorkingTimeOnFirstDay : date == endDate ? item.PlannedWorkingTimeOnLastDay : item.PlannedWorkingTime;

                            // The flag is overwritten each day; the loop stops at the first
                            // over-planned day so true sticks, otherwise the last date with data
                            // decides. Resources without a ProjectUserId or data keep their
                            // earlier flag.
                            item.IsOverPlanned = plannedWorkingTime > availableWorkTimeInTicks;

                            if (item.IsOverPlanned)
                            {
                                break;
                            }
                        }
                    }
                }
            }
        }
    }
}
