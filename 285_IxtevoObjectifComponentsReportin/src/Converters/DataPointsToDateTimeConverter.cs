/*
 * Turns a sequence of dashboard chart data points into the Y values under the key named by the
 * binding parameter. The result holds those values, not the X dates. A null, wrongly typed or
 * empty source gives null.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingXaml.Converters
{
    internal class DataPointsToDateTimeConverter : IValueConverter
    {
        public static DataPointsToDateTimeConverter Instance = new DataPointsToDateTimeConverter();

        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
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

            // Lazy projection: every point must contain the key when the result is enumerated, and
            // the parameter must be non-null.
            return val.Select(p => p.YValues[parameter.ToString()]);
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
    }
}
