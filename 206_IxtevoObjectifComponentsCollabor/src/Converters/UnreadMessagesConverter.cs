using System;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationXaml.Converters
{
    /// <summary>
    /// Badge text for an unread count. Null, DoNothing or non-int input yields an empty string, so
    /// no badge text is shown.
    /// </summary>
    public class UnreadMessagesConverter : IValueConverter
    {
        public static UnreadMessagesConverter Instance = new UnreadMessagesConverter();

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null || value == Binding.DoNothing || !(value is int))
            {
                return string.Empty;
            }

            int numberOfUnreadMessages = (int)value;
            int maxMessages = 99;
            // For example, 150 unread messages display as 99. Counts of 99 and below pass through
            // as the number itself.
            if (numberOfUnreadMessages > maxMessages)
            {
                return maxMessages.ToString();
            }
            else
            {
                return numberOfUnreadMessages;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
