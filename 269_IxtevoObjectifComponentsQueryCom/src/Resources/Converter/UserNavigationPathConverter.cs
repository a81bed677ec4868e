using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewModels;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryXaml.Resources.Converter
{
    /// <summary>
    /// Converter that converts a path with alias to a path for better readability.
    /// </summary>
    internal class UserNavigationPathConverter : Freezable, IValueConverter
    {
        #region IConverter members

        /// <summary>
        /// Replaces the navigation path with its user visible name if one is registered.
        /// </summary>
        /// <param name="value">The navigation path.</param>
        /// <param name="targetType">Not used.</param>
        /// <param name="parameter">Not used.</param>
        /// <param name="culture">Not used.</param>
        /// <returns>The user visible navigation path, or the value itself.</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A path with no registered name is returned as is, so unknown aliases still show up,
            // just untranslated.
            if (value is string && NavigationPathNames != null && NavigationPathNames.ContainsKey((string)value))
            {
                return NavigationPathNames[(string)value];
            }
            return value;
        }

        /// <summary>
        /// Convert back it not implemented.
        /// </summary>
        /// <exception cref="NotImplementedException"></exception>
        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Provides a new instance that is not frozen.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new UserNavigationPathConverter();
        }

        #endregion

        #region DependencyProperty

        public Dictionary<string, string> NavigationPathNames
        {
            get { return (Dictionary<string, string>)GetValue(NavigationPathNamesProperty); }
            set { SetValue(NavigationPathNamesProperty, value); }
        }

        /// <summary>
        /// Holds the alias-to-display-name map; it stays null until bound, and Convert then passes
        /// every value through.
        /// </summary>
        public static readonly DependencyProperty NavigationPathNamesProperty =
            DependencyProperty.Register("NavigationPathNames",
            typeof(Dictionary<string, string>),
            typeof(UserNavigationPathConverter),
            new UIPropertyMetadata(null));
        #endregion

    }
}
