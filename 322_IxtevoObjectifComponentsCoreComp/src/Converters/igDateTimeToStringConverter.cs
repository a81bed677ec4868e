/*
 * Shows a DateTime as a short time string and any other value as a localized placeholder;
 * converting back parses text into a DateTime or yields null.
 */
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
    public class igDateTimeToStringConverter : IValueConverter
    {
        public static igDateTimeToStringConverter Instance = new igDateTimeToStringConverter();

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // ToShortTimeString formats with the current thread culture, not the
            // LocalizationManager culture that BytesToStringConverter uses.
            if (value is DateTime) return ((DateTime) value).ToShortTimeString();

            //return localized text "Time"
            return LocalizationManager.Instance.Localize("GenericDialog_Time", true, false, false);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            DateTime time;
            // A null value becomes the empty string, which fails to parse, so null comes back;
            // parsing also uses the current thread culture.
            if (DateTime.TryParse(value?.ToString() ?? string.Empty, out time)) return time;

            return null;
        }
    }
}
