/*
 * Maps a bound bool to the opposite Visibility for XAML bindings, and maps a Visibility back to
 * the opposite bool.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.Converter
{
    /// <summary>
    /// True gives Collapsed, anything else Visible. Used as a markup extension.
    /// </summary>
    public class InvertBooleanToVisibilityConverter : MarkupExtension, IValueConverter
    {
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Returning itself lets XAML use it inline as a markup extension, with no resource
            // entry.
            return this;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null and non-bool values give Visible.
            return value is bool flag && flag ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Hidden and Collapsed give true; Visible, or a value that is not a Visibility, gives
            // false.
            return value is Visibility visibility && visibility != Visibility.Visible;
        }
    }
}
