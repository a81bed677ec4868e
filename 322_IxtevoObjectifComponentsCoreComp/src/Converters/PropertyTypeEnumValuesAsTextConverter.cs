/*
 * Turns a collection of enum value view models into one comma-separated line for display, in
 * Position order. An input that is not enumerable, or that yields no text, gives UnsetValue, so
 * the binding falls back to its default.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
    public class PropertyTypeEnumValuesAsTextConverter : IValueConverter
    {
        public static PropertyTypeEnumValuesAsTextConverter Instance = new PropertyTypeEnumValuesAsTextConverter();

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null || !(value is IEnumerable))
            {
                return (DependencyProperty.UnsetValue);
            }

            string text = "";

            // OfType skips items of other types rather than failing on them.
            foreach (string enumValue in ((IEnumerable)value).OfType<EnumPropertyTypeValueViewModel>()
                                                             .OrderBy(v => v.Position)
                                                             .Select(enumValue => enumValue.Name))
            {
                // A separator comes before a value only when text already exists and the value is
                // not blank. Names "A", "" and "B" give "A, B". A whitespace-only name is still
                // appended, with no separator before it.
                if (!string.IsNullOrEmpty(text) && !string.IsNullOrEmpty(enumValue) && !string.IsNullOrEmpty(enumValue.Trim()))
                {
                    text += ", ";
                }
                text += enumValue;
            }

            if (string.IsNullOrEmpty(text))
            {
                return (DependencyProperty.UnsetValue);
            }

            return (text);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
