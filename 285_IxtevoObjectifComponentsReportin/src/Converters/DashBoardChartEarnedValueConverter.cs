/*
 * Turns a sequence of dashboard chart data points into the Y values stored under the key named by
 * the binding parameter. Unlike the plain projection, it gives null when any point lacks that key,
 * so the chart never gets a partial series.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingXaml.Converters
{
    internal class DashBoardChartEarnedValueConverter : IValueConverter
    {
        public static DashBoardChartEarnedValueConverter Instance = new DashBoardChartEarnedValueConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var val = value as IEnumerable<DashBoardItemChartDataPointViewModel>;


            if (val == null)
            {
                return null;
            }

            if (!val.Any())
            {
                return null;
            }

            // This is true when at least one point lacks the key, despite the variable's name. For
            // example, three points where one has no "EV" entry give null for parameter "EV".
            var containsParameter = val.Any(cur => !cur.YValues.ContainsKey(parameter.ToString()));

            if (containsParameter)
            {
                return null;
            }

            return val.Select(p => p.YValues[parameter.ToString()]);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
