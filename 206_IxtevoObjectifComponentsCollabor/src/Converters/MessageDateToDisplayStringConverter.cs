/*
 * Value converter that turns a nullable DateTime into history date text from
 * DateTimeFormatService, with the time included when the converter parameter is the string
 * "AlwaysWithTime". Any other input gives an empty string. It is one-way and shared through the
 * static Instance.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using System;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationXaml.Converters
{
    public class MessageDateToDisplayStringConverter : IValueConverter
    {
        public static MessageDateToDisplayStringConverter Instance = new MessageDateToDisplayStringConverter();

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A boxed DateTime? that has a value boxes as a plain DateTime, so this check accepts
            // plain DateTime values too. Null, DoNothing and other types give empty text.
            if (value == null || value == Binding.DoNothing || !(value is DateTime?))
            {
                return string.Empty;
            }

            DateTime? time = (DateTime?)value;
            if (!time.HasValue)
            {
                return string.Empty;
            }

            if (parameter != null && parameter is string && (string)parameter == "AlwaysWithTime")
            {
                return DateTimeFormatService.GetFormattedHistoryDateWithTime(time);
            }

            return DateTimeFormatService.GetFormattedHistoryDate(time);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
