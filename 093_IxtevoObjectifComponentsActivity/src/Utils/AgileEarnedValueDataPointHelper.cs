/*
 * Picks earned-value data points relative to a report date or to today. The next and previous
 * lookups split the points at the report date using only each point's calendar day. They then
 * return the first point in the input whose full timestamp equals the earliest or latest
 * candidate, so equal timestamps resolve to input order. The input is enumerated several times.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Utils
{
    internal static class AgileEarnedValueDataPointHelper
    {
        internal static AgileEarnedValueDataPointData GetNextDataPoint(DateTime reportDate,
                                                                       IEnumerable<AgileEarnedValueDataPointData> dataPoints)
        {
            // Only the day is compared: when reportDate is midnight, a point at 15:00 on that same
            // day counts as next.
            var futureDataPoints = dataPoints.Where(cur => GetReportDate(cur.Date) >= reportDate);
            if (!futureDataPoints.Any())
            {
                return null;
            }
            var targetDate = futureDataPoints.TryMin(cur => cur.Date);
            return dataPoints.FirstOrDefault(cur => cur.Date == targetDate);
        }

        internal static AgileEarnedValueDataPointData GetPreviousDataPoint(DateTime reportDate,
                                                                           IEnumerable<AgileEarnedValueDataPointData> dataPoints)
        {
            // Strictly earlier days only, so a point on the report day is never previous. With a
            // midnight reportDate, the two lookups split the points without overlap.
            var previousDataPoints = dataPoints.Where(cur => GetReportDate(cur.Date) < reportDate);
            if (!previousDataPoints.Any())
            {
                return null;
            }
            var targetDate = previousDataPoints.TryMax(cur => cur.Date);
            return dataPoints.FirstOrDefault(cur => cur.Date == targetDate);
        }

        /// <summary>
        /// Needs at least one point: on an empty sequence every All test is true and Last throws
        /// InvalidOperationException. The comparisons use the full timestamp against today's
        /// midnight, so a point later today counts as after today.
        /// </summary>
        internal static AgileEarnedValueDataPointData GetNearestDataPointToToday(IEnumerable<AgileEarnedValueDataPointData> dataPoints)
        {
            var dataPointsOrderByDate = dataPoints.OrderBy(cur => cur.Date);
            AgileEarnedValueDataPointData nearestDataPoint;
            if (dataPointsOrderByDate.All(cur => cur.Date < DateTime.Today))
            {
                nearestDataPoint = dataPointsOrderByDate.Last();
            }
            else if (dataPointsOrderByDate.All(cur => cur.Date > DateTime.Today))
            {
                nearestDataPoint = dataPointsOrderByDate.First();
            }
            else if (dataPointsOrderByDate.All(cur => cur.Date == DateTime.Today))
            {
                nearestDataPoint = dataPointsOrderByDate.Last();
            }
            else
            {
                // Mixed case: picks the latest point at or before today's midnight; for example,
                // points from two days ago, yesterday and tomorrow give yesterday's point.
                nearestDataPoint = dataPointsOrderByDate.LastOrDefault(cur => cur.Date <= DateTime.Today);
            }
            return nearestDataPoint;
        }

        internal static DateTime GetReportDate(DateTime dateTime)
        {
            return dateTime.Date;
        }
    }
}
