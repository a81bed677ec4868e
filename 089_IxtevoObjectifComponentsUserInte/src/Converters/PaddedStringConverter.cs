/*
 * Appends one trailing space for display and strips trailing spaces when converting back.
 */
using System.Windows.Data;
using System;
using System.Globalization;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters
{
    /// <summary>
    /// Converter to add a space after any string
    /// </summary>
    [ValueConversion(typeof(string), typeof(string))]
    public class PaddedStringConverter : IValueConverter
    {
        public static PaddedStringConverter Instance = new PaddedStringConverter();

        #region IValueConverter Members
        
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // string.Format renders null as empty, so a null value gives a single space; "Name"
            // becomes "Name ".
            return string.Format("{0} ", value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // TrimEnd removes every trailing space, not just the added one, so "Name  " returns
            // "Name". A null value throws here.
            return value.ToString().TrimEnd(' ');
        }

        #endregion
    }
}
