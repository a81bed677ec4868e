/*
 * Cuts a burnup chart series down to the points that are not future placeholders. When fewer than
 * two such points remain, it falls back to the two earliest points by Date.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Converter
{
    public class FilterBurnupUntilTodayConverter : IValueConverter
    {
        public static FilterBurnupUntilTodayConverter Instance = new FilterBurnupUntilTodayConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var valueAsCollection = value as IEnumerable<BurnupChartInstanceDataPointViewModel>;

            // Input that is not a sequence of burnup data points, null included, passes through
            // unchanged.
            if (valueAsCollection == null)
            {
                return value;
            }

            var list = valueAsCollection
                .Where(cur => !cur.IsFutureDataPlaceHolder)
                .ToList();

            // Example: five points of which only one is real give the two earliest points by Date,
            // even if one of them is a placeholder. A source with zero or one points yields that
            // many.
            if (list.Count < 2)
            {
                list = valueAsCollection.OrderBy(cur => cur.Date).Take(2).ToList();
            }

            return list;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }
}
