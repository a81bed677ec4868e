/*
 * Chooses a CalendarDimensions value for an Infragistics calendar from an available height. The
 * bound value is parsed as a double and mapped to one of three fixed layouts, and null or unset
 * input keeps the default (3, 1).
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Infragistics.Controls.Editors.Primitives;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Resources.Converters {
    public class HeightToCalendarDimensionsConverter : IValueConverter {
        public static HeightToCalendarDimensionsConverter Instance = new HeightToCalendarDimensionsConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            var result = new CalendarDimensions(3, 1);
            if (value == null || value == DependencyProperty.UnsetValue) {
                return result;
            }

            double height;
            // A failed parse leaves height at 0, which falls into the smallest layout rather than
            // the default.
            double.TryParse(value.ToString(), out height);

            // Example: 400 gives (2, 1), 300 gives (1, 1), and anything above 480 keeps (3, 1).
            if (height > 350 && height <= 480) {
                result = new CalendarDimensions(2, 1);
            }
            else if (height <= 350) {
                result = new CalendarDimensions(1, 1);
            }

            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }
    }
}
