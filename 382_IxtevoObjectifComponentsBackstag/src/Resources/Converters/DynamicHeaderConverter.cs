/*
 * Builds a header string from a multi-binding by delegating to the shared
 * StringsToFormattedStringConverter. Before that, it blanks the third value whenever the second
 * and third values are both set, so only one of them reaches the formatter.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Resources.Converters {
    class DynamicHeaderConverter : IMultiValueConverter {
        public static DynamicHeaderConverter Instance = new DynamicHeaderConverter();

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
            // Example: values {x, "A", "B"} become {x, "A", ""}, while {x, "", "B"} pass
            // unchanged. The array is changed in place and must hold at least three values.
            if (!IsUnsetValue(values[1]) && !IsUnsetValue(values[2])) {
                values[2] = string.Empty;
            }
            return StringsToFormattedStringConverter.Instance.Convert(values, targetType, parameter, culture);
        }

        /// <summary>
        /// Null, DependencyProperty.UnsetValue and any value whose ToString() is empty all count as
        /// unset.
        /// </summary>
        private bool IsUnsetValue(object value) {
            return value == null || String.IsNullOrEmpty(value.ToString()) || value == DependencyProperty.UnsetValue;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) {
            return StringsToFormattedStringConverter.Instance.ConvertBack(value, targetTypes, parameter, culture);
        }

    }
}
