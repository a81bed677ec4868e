/*
 * Turns dashboard chart data points into earned-value chart points for the performance chart,
 * ordered by date. Each source point's YValues dictionary is read through two helpers. The
 * nullable helper blanks the index, earned-value and actual-cost series for future placeholder
 * points. The other helper defaults missing planned, estimate and story values to 0.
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
    internal class DashBoardChartPerformanceChartConverter : IValueConverter
    {
        public static DashBoardChartPerformanceChartConverter Instance = new DashBoardChartPerformanceChartConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
           
            var dashboardDataPoints = value as IEnumerable<DashBoardItemChartDataPointViewModel>;

            var earnedValueChartsDataPoint = new List<DashBoardEarnedValueChartsDataPoint>();

            // The cast uses "as", so any other source is treated as an empty sequence.
            foreach (var curData in (dashboardDataPoints ?? Enumerable.Empty<DashBoardItemChartDataPointViewModel>()).OrderBy(cur => cur.XValue))
            {
                // SPI, CPI, EV and AC become null on future placeholders, so those series stop at
                // the last real date. PV, EC, EAC, SCW, SPW and IDEAL keep their values, or 0 when
                // the key is missing, so they continue into the future.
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
                    StoriesCompletedIdealValue = GetValueFromDictionary(curData,"IDEAL")
                };


                earnedValueChartsDataPoint.Add(earnedValueData);
            }


            // The list is already in XValue order, and ReportDateTime is copied from XValue, so
            // this sort keeps that order. LINQ's OrderBy is stable, so equal dates keep their
            // input order.
            return earnedValueChartsDataPoint.OrderBy(cur => cur.ReportDateTime).AsQueryable();
        }

        /// <summary>
        /// Gives null for placeholder points regardless of their data, and null for a missing key.
        /// A value of 0 and a missing value stay distinguishable for the chart.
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
            else return null;
        }

        /// <summary>
        /// A missing key yields 0, so the point is drawn at zero instead of being left out of the
        /// series.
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
