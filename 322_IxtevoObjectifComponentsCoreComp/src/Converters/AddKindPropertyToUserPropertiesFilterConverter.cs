/*
 * Builds the filter list for a user-properties view. It takes the element's user properties, its
 * stereotype id, the available stereotypes and an array of existing filter strings. It asks
 * SelectKindPropertyConverter for the matching kind property and, when there is one, appends that
 * property's type name to the filters.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
    public class AddKindPropertyToUserPropertiesFilterConverter : IMultiValueConverter
    {
        public static AddKindPropertyToUserPropertiesFilterConverter Instance = new AddKindPropertyToUserPropertiesFilterConverter();

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Missing inputs or a non-array fourth value give an empty array rather than null, so
            // every return path hands the binding a string array.
            if (values == null || values.Length < 4)
                return new string[0];
            if (!(values[3] is string[]))
                return new string[0];
            // Only the first three values are forwarded, in the order SelectKindPropertyConverter
            // expects: user properties, stereotype id, stereotypes.
            var kindProperty =
                SelectKindPropertyConverter.Instance.Convert(new[] { values[0], values[1], values[2] }, targetType,
                    null, culture) as UserPropertyViewModel;
            if (kindProperty == null)
                return values[3];
            // A new array is built so the bound input is left untouched; filters {"a"} with kind
            // property type "RiskKind" become {"a", "^RiskKind$"}.
            return new List<string>((string[])values[3]) { $"^{kindProperty.PropertyTypeName}$" }.ToArray();
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
