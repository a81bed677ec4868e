/*
 * Maps a navigation path string to a display name taken from a dictionary. Deriving from Freezable
 * lets the NavigationPathNames dependency property take part in bindings when the converter is
 * declared in XAML.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryXaml.Resources.Converter
{
    internal class NavigationPathConverter : Freezable, IValueConverter
    {
        public static readonly DependencyProperty NavigationPathNamesProperty =
            DependencyProperty.Register("NavigationPathNames", typeof(Dictionary<string, string>), typeof(NavigationPathConverter), new UIPropertyMetadata(null, null));

        public Dictionary<string, string> NavigationPathNames
        {
            get { return (Dictionary<string, string>)GetValue(NavigationPathNamesProperty); }
            set { SetValue(NavigationPathNamesProperty, value); }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A non-string value, a dictionary that is not set yet, or a path missing from the
            // dictionary all fall through and return the input unchanged.
            if ((value is string) && NavigationPathNames != null)
            {
                var key = (string)value;
                if (NavigationPathNames.ContainsKey(key))
                {
                    return NavigationPathNames[key];
                }
            }

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Freezable requires this override so that WPF can create new instances of the converter
        /// when it clones it.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new NavigationPathConverter();
        }
    }
}
