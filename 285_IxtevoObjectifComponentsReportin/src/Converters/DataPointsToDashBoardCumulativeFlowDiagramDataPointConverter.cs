/*
 * Converts chart data points into cumulative flow diagram points, one per input point, sorted by X
 * value. Each workflow state's figure is read from the point's YValues dictionary under a fixed
 * key. A missing state key becomes null rather than zero, and a DISPLAYCOUNT entry equal to 1 sets
 * DisplayCount. The result is an in-memory IQueryable over a list ordered by date.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.ChartDataPoints;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingXaml.Converters
{
    class DataPointsToDashBoardCumulativeFlowDiagramDataPointConverter : IValueConverter
    {
        public static DataPointsToDashBoardCumulativeFlowDiagramDataPointConverter Instance = new DataPointsToDashBoardCumulativeFlowDiagramDataPointConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            IEnumerable<DashBoardItemChartDataPointViewModel> inputList = value as IEnumerable<DashBoardItemChartDataPointViewModel>;
            List<DashBoardCumulativeFlowDiagramChartDataPoint> resultList = new List<DashBoardCumulativeFlowDiagramChartDataPoint>();

            // A null or mismatched value is treated as an empty sequence.
            foreach(var dataPoint in (inputList ?? Enumerable.Empty<DashBoardItemChartDataPointViewModel>()).OrderBy(cur => cur.XValue))
            {
                // Date is copied from XValue, and every point is marked with a day time unit
                // whatever the spacing of the input.
                DashBoardCumulativeFlowDiagramChartDataPoint newItem = new DashBoardCumulativeFlowDiagramChartDataPoint
                {
                    Date = dataPoint.XValue,
                    Unit = TimeUnit.Day,
                    DisplayCount = GetDisplayCountFromDictionary(dataPoint),
                    DefinedStoriesWorkloadOrCount = GetValueFromDictionaryWithNull(dataPoint, "DEFINED"),
                    DevelopmentStoriesWorkloadOrCount = GetValueFromDictionaryWithNull(dataPoint, "DEVELOPMENT"),
                    TestingStoriesWorkloadOrCount = GetValueFromDictionaryWithNull(dataPoint, "TESTING"),
                    RealizedStoriesWorkloadOrCount = GetValueFromDictionaryWithNull(dataPoint, "REALIZED"),
                };
                resultList.Add(newItem);
            }

            // AsQueryable wraps the in-memory list, so consumers query objects that already exist
            // rather than a data source.
            return resultList.OrderBy(cur => cur.Date).AsQueryable();
        }

        /// <summary>
        /// Returns the stored value, or null when the key is absent. This keeps a missing state
        /// apart from a real zero: a point without "TESTING" gives a null
        /// TestingStoriesWorkloadOrCount, not 0.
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
        /// True only when the DISPLAYCOUNT key exists and its value equals exactly 1. A value of 0
        /// or 2, or a missing key, gives false.
        /// </summary>
        public static bool  GetDisplayCountFromDictionary(DashBoardItemChartDataPointViewModel curData)
        {
            return (curData.YValues.ContainsKey("DISPLAYCOUNT") && curData.YValues["DISPLAYCOUNT"] == 1)?true:false;

        }

        /// <summary>
        /// Same lookup as GetValueFromDictionaryWithNull, but a missing key yields 0 instead of
        /// null.
        /// </summary>
        public static double GetValueFromDictionary(DashBoardItemChartDataPointViewModel curData, string NeededKey)
        {
            if (curData.YValues.ContainsKey(NeededKey))
            {
                return curData.YValues[NeededKey];
            }
            return 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
