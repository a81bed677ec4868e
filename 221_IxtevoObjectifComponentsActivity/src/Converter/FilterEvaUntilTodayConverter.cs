/*
 * Reduces an earned-value series of AgileEarnedValueDataPointModel to the points that are not
 * future placeholders, keeping at least the two earliest points where the source has two.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Converter
{
    public class FilterEvaUntilTodayConverter : IValueConverter
    {
        public static FilterEvaUntilTodayConverter Instance = new FilterEvaUntilTodayConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var valueAsCollection = value as IEnumerable<AgileEarnedValueDataPointModel>;

            // Any other input, null included, is returned as it came, so the binding still
            // receives a value.
            if (valueAsCollection == null)
            {
                return value;
            }

            var list = valueAsCollection
                .Where(cur => !cur.IsFutureDataPlaceHolder)
                .ToList();

            // Example: no real points out of four gives the first two by Date; a single-point
            // source gives one.
            if (list.Count < 2)
            {
                list = valueAsCollection.OrderBy(cur => cur.Date).Take(2).ToList();
            }

            return list;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }
}
