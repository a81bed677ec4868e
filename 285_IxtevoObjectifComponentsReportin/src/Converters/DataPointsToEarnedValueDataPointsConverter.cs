/*
 * Turns dashboard chart data points into earned-value chart points, sorted by date. Each point
 * also carries the Y-axis unit text of its parent chart view model and a velocity value. Index,
 * earned-value and actual-cost series are null on future placeholders. Planned, estimate, story
 * and velocity series default to 0 when a key is missing.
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
    internal class DataPointsToEarnedValueDataPointsConverter : IValueConverter
    {
        public static DataPointsToEarnedValueDataPointsConverter Instance = new DataPointsToEarnedValueDataPointsConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The cast uses "as", so any other source is treated as an empty sequence.
            var dashboardDataPoints = value as IEnumerable<DashBoardItemChartDataPointViewModel>;
            
            var earnedValueChartsDataPoint = new List<DashBoardEarnedValueChartsDataPoint>();
            
            foreach (var curData in (dashboardDataPoints ?? Enumerable.Empty<DashBoardItemChartDataPointViewModel>()).OrderBy(cur => cur.XValue))
            {
                // The unit stays empty when the parent is not a DashBoardItemChartViewModel,
                // including a null parent.
                string currencyString = string.Empty;

                if (curData.ParentViewModel is DashBoardItemChartViewModel)
                {
                    currencyString = (curData.ParentViewModel as DashBoardItemChartViewModel).LocalizedYAxisValueUnit;
                }
                
                // For example, a future placeholder holding "PV" = 100 and "EV" = 80 gets
                // PlannedValue 100 and EarnedValue null. A missing "VC" gives Velocity 0.
                var earnedValueData = new DashBoardEarnedValueChartsDataPoint
                {
                    ReportDateTime = curData.XValue,
                    SchedulePerformanceIndex = GetValueFromDictionaryWithNull(curData, "SPI", curData.IsFutureDataPlaceHolder),
                    CostPerformanceIndex = GetValueFromDictionaryWithNull(curData, "CPI", curData.IsFutureDataPlaceHolder),
                    EarnedValue = GetValueFromDictionaryWithNull(curData, "EV", curData.IsFutureDataPlaceHolder), 
                    ActualCost = GetValueFromDictionaryWithNull(curData, "AC", curData.IsFutureDataPlaceHolder),
                    PlannedValue = GetValueFromDictionary(curData, "PV"),
                    
                    IsFutureDataPlaceHolder = curData.IsFutureDataPlaceHolder,
                    EstimatedCompletion =  GetValueFromDictionary(curData, "EC"),
                    EstimateAtComplete = GetValueFromDictionary(curData,"EAC"),

                    StoriesCompletedWorkload = GetValueFromDictionary(curData,"SCW"),
                    StoriesPlannedWorkload = GetValueFromDictionary(curData,"SPW"),
                    StoriesCompletedIdealValue = GetValueFromDictionary(curData,"IDEAL"),
                    
                    Velocity = GetValueFromDictionary(curData,"VC"),
                    EarnedValueUnit = currencyString
                };


                earnedValueChartsDataPoint.Add(earnedValueData);
            }


            // ReportDateTime equals XValue, so this keeps the order from the loop; the list is
            // returned as an IQueryable.
            return earnedValueChartsDataPoint.OrderBy(cur => cur.ReportDateTime).AsQueryable();
        }

        /// <summary>
        /// The placeholder flag takes precedence: a future point yields null even if its dictionary
        /// holds the key.
        /// </summary>
        public static double? GetValueFromDictionaryWithNull(DashBoardItemChartDataPointViewModel curData,
            string NeededKey, bool isFutureDataPlaceHolder)
        {
            if (isFutureDataPlaceHolder)
            {
                return null;
            }
            if (curData.YValues.ContainsKey(NeededKey))
            {
                return curData.YValues[NeededKey];
            }
            return null;
        }

        /// <summary>
        /// A missing key yields 0, so the series keeps a point at zero instead of a gap.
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
