using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.Converter
{
    /// <summary>
    /// The first value shows the element; each further value culls it. Visible only when the first
    /// value is true (or Visible) and none of the others is.
    /// </summary>
    public class CullingConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            return values.Length > 0 && IsSet(values[0]) && !values.Skip(1).Any(IsSet) ? Visibility.Visible : Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        private static bool IsSet(object value)
        {
            return value is bool flag ? flag : value is Visibility visibility && visibility == Visibility.Visible;
        }
    }
}
