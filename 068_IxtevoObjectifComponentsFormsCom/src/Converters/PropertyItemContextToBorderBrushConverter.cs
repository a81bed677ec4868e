/*
 * Gives each kind of designer property-pane item its own border colour. Property items, unknown
 * types and null get a transparent brush. Binding, localization and condition view models each get
 * a fixed ARGB colour. The checks run in order and the first matching type wins.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
    public class PropertyItemContextToBorderBrushConverter : IValueConverter
    {
        public static readonly PropertyItemContextToBorderBrushConverter Instance = new PropertyItemContextToBorderBrushConverter();

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is FormDesignerPropertiesItemViewModel)
            {
                return Brushes.Transparent;
            }
            if (value is BindingViewModel)
            {
                // BrushConverter parses the "#AARRGGBB" string into a new SolidColorBrush on every
                // call. The leading "ff" alpha makes the brush fully opaque.
                return (Brush)new BrushConverter().ConvertFrom("#ffbbd169");
            }
            if (value is LocalizationViewModel)
            {
                return (Brush)new BrushConverter().ConvertFrom("#ff5796b6");
            }
            if (value is ConditionViewModel)
            {
                return (Brush)new BrushConverter().ConvertFrom("#ff99b6b4");
            }

            return Brushes.Transparent;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
