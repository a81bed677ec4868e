using System;
using System.Globalization;
using System.Windows.Media;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters
{
    /// <summary>
    /// True gives Stretch.Uniform, anything else Stretch.None.
    /// </summary>
    public class ScaleImageToStretchConverter : IValueConverter
    {
        public static ScaleImageToStretchConverter Instance = new ScaleImageToStretchConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A scaled image fills its place keeping its proportions; otherwise it keeps its own size.
            return value is bool flag && flag ? Stretch.Uniform : Stretch.None;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
