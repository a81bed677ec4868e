/*
 * Turns a sequence of dashboard chart data points into the Y values stored under the key named by
 * the binding parameter. A null, wrongly typed or empty source gives null instead of an empty
 * series.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingXaml.Converters
{
    internal class DashBoardChartAddtionalChartDataConverter : IValueConverter
    {
        public static DashBoardChartAddtionalChartDataConverter Instance = new DashBoardChartAddtionalChartDataConverter();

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

            // Select is lazy, so each key lookup runs only when the chart enumerates the result.
            // Every point must hold the key, and the parameter must be non-null, or ToString
            // throws here.
            return val.Select(p => p.YValues[parameter.ToString()]);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
