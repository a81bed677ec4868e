using System;
using System.Globalization;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.Converter
{
    /// <summary>
    /// Toggles between two values: Source gives Target, anything else gives Source (so Normal gives
    /// Bold and Bold gives Normal; with no Target, Source is removed or applied).
    /// </summary>
    public class SimpleValueConverter : IValueConverter
    {
        public object Source { get; set; }

        public object Target { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Equals(value, Source) ? Target : Source;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Convert(value, targetType, parameter, culture);
        }
    }
}
