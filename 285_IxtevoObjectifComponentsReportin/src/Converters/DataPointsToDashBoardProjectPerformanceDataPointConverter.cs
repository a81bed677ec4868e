/*
 * Turns dashboard chart data points into resource-workload chart points, sorted by date, for a
 * project chart. Each of the six working-time series is read with the nullable helper. A missing
 * key therefore leaves a gap in that series instead of a zero. Future placeholder points get no
 * special handling here.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.ChartDataPoints;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingXaml.Converters
{
    internal class DataPointsToDashBoardProjectPerformanceDataPointConverter : IValueConverter
    {
        public static DataPointsToDashBoardProjectPerformanceDataPointConverter Instance = new DataPointsToDashBoardProjectPerformanceDataPointConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The cast uses "as", so any other source is treated as an empty sequence.
            var dashboardDataPoints = value as IEnumerable<DashBoardItemChartDataPointViewModel>;
            
            var workloadChartDataPoints = new List<DashBoardProjectResourceWorkloadChartDataPoint>();

            foreach (var curData in (dashboardDataPoints ?? Enumerable.Empty<DashBoardItemChartDataPointViewModel>()).OrderBy(cur => cur.XValue))
            {
                // Each property reads its own short key from YValues. For example, a point holding
                // only "AWTU" = 8 gets AvailableWorkingTimeUsers 8 and null for the other five.
                var workloadChartData = new DashBoardProjectResourceWorkloadChartDataPoint
                {
                    ReportDateTime = curData.XValue,
                    AvailableWorkingTimeResourceRequests = GetValueFromDictionaryWithNull(curData, "AWTRR"),
                    AvailableWorkingTimeUsers = GetValueFromDictionaryWithNull(curData, "AWTU"),
                    PlannedWorkingTimeGroups = GetValueFromDictionaryWithNull(curData, "PWTG"),
                    PlannedWorkingTimePlannedWork = GetValueFromDictionaryWithNull(curData, "PWTPW"),
                    PlannedWorkingTimeResourceRequests = GetValueFromDictionaryWithNull(curData, "PWTRR"),
                    PlannedWorkingTimeUsers = GetValueFromDictionaryWithNull(curData, "PWTU")
                };


                workloadChartDataPoints.Add(workloadChartData);
            }

            // ReportDateTime comes from XValue, so this keeps the loop's sorted order; the list is
            // returned as an IQueryable.
            return workloadChartDataPoints.OrderBy(cur => cur.ReportDateTime).AsQueryable();
        }

        /// <summary>
        /// Returns the stored value when the key is present, otherwise null.
        /// </summary>
        public static double? GetValueFromDictionaryWithNull(DashBoardItemChartDataPointViewModel curData, string NeededKey)
        {
            if (curData.YValues.ContainsKey(NeededKey))
            {
                return curData.YValues[NeededKey];
            }

            return null;
        }

        /// <summary>
        /// Same lookup as above, but a missing key gives 0 instead of null.
        /// </summary>
        public static double GetValueFromDictionary(DashBoardItemChartDataPointViewModel curData, string NeededKey)
        {
            if (curData.YValues.ContainsKey(NeededKey))
            {
                return curData.YValues[NeededKey];
            }
            else return 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
