/*
 * Merges a day's working intervals into non-overlapping spans, cuts the non-working intervals out
 * of them, and divides a planned working time by the total length of a set of intervals. Working
 * intervals are sorted by start and taken from a queue, and any run that overlaps or touches is
 * combined into one span. Each non-working interval then removes or splits the merged spans it
 * overlaps. The result is returned in start order.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CalendarCommon;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.CalendarCommon
{
    public static class IntraDayTimeIntervalCalculator
    {
        public static IEnumerable<IntraDayTimeInterval> MergeIntraDayTimeIntervals
            (IEnumerable<IntraDayTimeInterval> workingIntervals,  IEnumerable<IntraDayTimeInterval> nonWorkingIntervals)
        {
            var mergedIntervals = new List<IntraDayTimeInterval>();
            var sortedIntervals = new Queue<IntraDayTimeInterval>(workingIntervals.OrderBy(i => i.StartTimeOfDay));

            while (sortedIntervals.Count > 0)
            {
                var current = sortedIntervals.Dequeue();
                var newIntervalStart = current.StartTimeOfDay;
                var newIntervalEnd = current.EndTimeOfDay;

                // Uses <= so touching intervals join; for example, 08:00-10:00 and 10:00-12:00
                // become 08:00-12:00.
                while (sortedIntervals.Count > 0 && sortedIntervals.Peek().StartTimeOfDay <= newIntervalEnd)
                {
                    var candidate = sortedIntervals.Dequeue();
                    // Keeps the larger end, so a contained interval such as 09:00-10:00 inside
                    // 08:00-12:00 cannot shorten the span.
                    newIntervalEnd = candidate.EndTimeOfDay > newIntervalEnd ? candidate.EndTimeOfDay : newIntervalEnd;
                }
                mergedIntervals.Add(new IntraDayTimeInterval(newIntervalStart, newIntervalEnd));
            }

            foreach (var nonWorkingInterval in nonWorkingIntervals)
            {
                // Strict comparisons mean a non-working interval that only touches a span leaves
                // it whole. ToList takes a snapshot because the body removes from and adds to the
                // same list.
                foreach(var overlappingInterval in mergedIntervals.Where(i=>i.StartTimeOfDay < nonWorkingInterval.EndTimeOfDay && i.EndTimeOfDay > nonWorkingInterval.StartTimeOfDay).ToList())
                {
                    mergedIntervals.Remove(overlappingInterval);
                    // Working 08:00-12:00 minus non-working 10:00-11:00 leaves 08:00-10:00 and
                    // 11:00-12:00.
                    if(overlappingInterval.StartTimeOfDay < nonWorkingInterval.StartTimeOfDay)
                    {
                        mergedIntervals.Add(new IntraDayTimeInterval(overlappingInterval.StartTimeOfDay, nonWorkingInterval.StartTimeOfDay));
                    }
                    if (overlappingInterval.EndTimeOfDay > nonWorkingInterval.EndTimeOfDay)
                    {
                        mergedIntervals.Add(new IntraDayTimeInterval(nonWorkingInterval.EndTimeOfDay, overlappingInterval.EndTimeOfDay));
                    }
                }
            }

            // The pieces were appended at the end of the list, so the result has to be sorted
            // again.
            return mergedIntervals.OrderBy(i => i.StartTimeOfDay);
        }
        public static double CalculateWorkingTimeRatio(IEnumerable<IntraDayTimeInterval> intervals, long plannedWorkingTime)
        {
            // Adds up each interval's length in ticks, so plannedWorkingTime is divided by a tick
            // count.
            var daySpan = intervals.Sum(intraDayTimeInterval => (intraDayTimeInterval.EndTimeOfDay - intraDayTimeInterval.StartTimeOfDay).Ticks);

            // With no intervals, or a total of zero, this returns 0 instead of Infinity or NaN.
            if (daySpan != 0)
            {
                return (double)plannedWorkingTime / daySpan;
            }

            return 0;
        }
    }
}
