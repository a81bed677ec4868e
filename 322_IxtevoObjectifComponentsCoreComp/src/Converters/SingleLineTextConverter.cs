/*
 * Collapses multi-line text onto one line by replacing each Environment.NewLine sequence with a
 * space. Null or empty text leaves the target unchanged through Binding.DoNothing.
 */
using System;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
    public class SingleLineTextConverter : IValueConverter
    {
        public static SingleLineTextConverter Instance = new SingleLineTextConverter();

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // This direct cast throws InvalidCastException for a bound value that is not a string.
            var text = (string)value;
            if (string.IsNullOrEmpty(text))
            {
                return Binding.DoNothing;
            }
            text = text.Replace(Environment.NewLine, " ");
            return text;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
