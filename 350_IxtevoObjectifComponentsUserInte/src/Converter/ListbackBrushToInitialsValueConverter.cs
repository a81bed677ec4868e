using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.Converter
{
    /// <summary>
    /// Gives the brush of the initials text from the back brush (or colour) of the list that shows
    /// them: a colour that contrasts with it, chosen by SelectContrastingColorBrushConverter. Any
    /// other value leaves the cell transparent on a light list, so it gives the dark-on-light colour.
    /// </summary>
    public class ListbackBrushToInitialsValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var listBack = value is SolidColorBrush || value is Color ? value : null;

            return SelectContrastingColorBrushConverter.Instance.Convert(listBack, targetType, parameter, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
