/*
 * Formats a signed byte count as a readable size in powers of 1024, using the UI's current culture
 * for the number; converting back passes the value through unchanged.
 */
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
    public class BytesToStringConverter : IValueConverter
    {
        public static BytesToStringConverter Instance = new BytesToStringConverter();

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be a boxed long; any other type fails at this unboxing cast.
            var bytes = ((long)value);
            string[] suf = { "Bytes", "KB", "MB", "GB", "TB", "PB", "EB" }; //Longs run out around EB
            if (bytes == 0)
                return $"0 {suf[0]}";
            var bytesAsLong = Math.Abs(bytes);
            // place is the largest power of 1024 not above the size: 1536 gives a log of about
            // 1.06, so place 1 and num 1.5, shown as "1.5 KB".
            var place = System.Convert.ToInt32(Math.Floor(Math.Log(bytesAsLong, 1024)));
            var num = Math.Round(bytesAsLong / Math.Pow(1024, place), 1);
            // The sign is reapplied after rounding the magnitude, so -1536 renders as "-1.5 KB".
            return $"{(Math.Sign(bytes) * num).ToString(LocalizationManager.Instance.CurrentCulture)} {suf[place]}";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
