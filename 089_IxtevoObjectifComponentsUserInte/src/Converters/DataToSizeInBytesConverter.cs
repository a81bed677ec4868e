using System;
using System.Globalization;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters
{
    /// <summary>
    /// The size of binary data as text in bytes.
    /// </summary>
    public class DataToSizeInBytesConverter : IValueConverter
    {
        public static DataToSizeInBytesConverter Instance = new DataToSizeInBytesConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The length of the stored data, e.g. "1,024 Bytes"; no data gives nothing.
            if (!(value is byte[] data))
            {
                return null;
            }
            return string.Format(culture, "{0:N0} Bytes", data.Length);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
