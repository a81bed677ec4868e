using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.Converter
{
    /// <summary>
    /// Gives the background of an initials cell from the back brush (or colour) of the list that
    /// shows it, so the cell takes the list's colour; anything else gives a transparent cell.
    /// </summary>
    public class ListbackBrushToInitialsBackgroundValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is Brush brush)
            {
                return brush;
            }
            if (value is Color color)
            {
                return new SolidColorBrush(color);
            }
            return Brushes.Transparent;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
