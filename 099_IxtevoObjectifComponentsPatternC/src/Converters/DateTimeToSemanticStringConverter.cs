/*
 * Formats a date as "dd.MM.yyyy HH:mm" in the local time zone, either on its own or, on the
 * multi-value path, replacing the newest date of a recent-history list with a localized "most
 * recent" label. Both paths take a DateTime or a string and return an empty string for null,
 * unparseable text or DateTime.MinValue. Binding back throws.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewModels;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternXaml.Converters
{
    public class DateTimeToSemanticStringConverter : IValueConverter, IMultiValueConverter
    {
        /// <summary>
        /// The converter holds no state, so one shared instance serves every binding.
        /// </summary>
        public static DateTimeToSemanticStringConverter Instance = new DateTimeToSemanticStringConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            DateTime time;

            // A value that is not a DateTime is cast to string. Null or unparseable text leaves
            // time at DateTime.MinValue, and an object of any other type makes the cast throw.
            if (!(value is DateTime))
            {
                DateTime.TryParse((string)value, out time);
            }
            else
            {
                time = (DateTime)value;
            }

            // The value is treated as UTC unless its Kind is Local, and converted to the local zone,
            // e.g. 10:00 UTC shows as 12:00 in a UTC+2 zone.
            return time != DateTime.MinValue
                ? string.Format("{0:dd.MM.yyyy HH:mm}", TimeZoneInfo.ConvertTime(time, time.Kind == DateTimeKind.Local ? TimeZoneInfo.Local : TimeZoneInfo.Utc, TimeZoneInfo.Local))
                : string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Expects the date in values[0] and the history collection in values[1]; until both
            // are set, the target keeps its current value.
            if (values == null || values.Length != 2 || values.Any(v => v == DependencyProperty.UnsetValue))
            {
                return Binding.DoNothing;
            }

            var historyItems = values[1] as ReadOnlyObservableCollection<PatternRecentHistoryViewModel>;
            if (historyItems == null)
            {
                return Binding.DoNothing;
            }

            DateTime time;
            if (!(values[0] is DateTime))
            {
                DateTime.TryParse((string)values[0], out time);
            }
            else
            {
                time = (DateTime)values[0];
            }

            // This is the latest SettingTime in the history. DateTime equality compares ticks and
            // ignores Kind, and every item whose date equals that latest time gets the label.
            var maxTime = historyItems?.Max(r => r.SettingTime);

            return time == DateTime.MinValue
                ? string.Empty
                : time == maxTime
                    ? LocalizationService.Localize("SemanticDateTime_MostRecent")
                    : string.Format("{0:dd.MM.yyyy HH:mm}", TimeZoneInfo.ConvertTime(time, time.Kind == DateTimeKind.Local ? TimeZoneInfo.Local : TimeZoneInfo.Utc, TimeZoneInfo.Local));
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
