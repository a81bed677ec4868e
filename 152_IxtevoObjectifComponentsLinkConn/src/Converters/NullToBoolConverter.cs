/*
 * One-way converter that turns any bound value into a bool. It returns true only when the value is
 * null, and the parameter and culture are ignored.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnector.Converters
{
    public class NullToBoolConverter : IValueConverter
    {
        public static NullToBoolConverter Instance = new NullToBoolConverter();


		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value == null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
