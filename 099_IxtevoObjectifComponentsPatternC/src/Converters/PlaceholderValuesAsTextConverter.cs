/*
 * Joins the non-blank Value texts of the PatternDialogPlaceholderValueViewModel items in values[0]
 * with ", "; for example, "A", " " and "B" give "A, B". When nothing is left, the bool in
 * values[1] decides the result: an empty string, or DependencyProperty.UnsetValue, which makes the
 * binding use its fallback value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewModels;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternXaml.Converters
{
    public class PlaceholderValuesAsTextConverter : IMultiValueConverter
    {
        public static PlaceholderValuesAsTextConverter Instance = new PlaceholderValuesAsTextConverter();

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Any other number of inputs also yields UnsetValue.
            if (values.Length != 2)
            {
                return DependencyProperty.UnsetValue;
            }

            var placeholderValues          = values[0] as IEnumerable;
            var isGeneratePNFPatternUnused = false;

            try
            {
                // A values[1] that is not a bool, such as an unset binding value, throws here and
                // leaves the flag false.
                isGeneratePNFPatternUnused = (bool)values[1];
            }
            catch
            {
                // Do nothing since casting is only used to prevent empty list if combobox is not shown at all.
            }

            var placeholderValueList = placeholderValues == null
                ? new List<PatternDialogPlaceholderValueViewModel>()
                : placeholderValues.OfType<PatternDialogPlaceholderValueViewModel>().Where(i => !string.IsNullOrEmpty(i.Value) && !string.IsNullOrEmpty(i.Value.Trim()))
                                   .ToList();

            string resultText = placeholderValueList.Any()
                ? placeholderValueList.Select(i => i.Value).Aggregate((p, n) => p + ", " + n)
                : null;

            if (string.IsNullOrEmpty(resultText))
            {
                return isGeneratePNFPatternUnused ? string.Empty : DependencyProperty.UnsetValue;
            }

            return resultText;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
