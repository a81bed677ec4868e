using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewModels;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryXaml.Resources.Converter
{
    /// <summary>
    /// Converter that looks for a translation in a dictionary of navigation paths using a given actual member and its navigation path.
    /// </summary>
    public class NavigationPropertyConverter : Freezable, IMultiValueConverter
    {
        #region IMultiValueConverter members

        /// <summary>
        /// Looks for a translation in a dictionary of navigation paths using a given actual member and its navigation path.
        /// </summary>
        /// <param name="values">values[0] is the navigation path, values[1] is the property name.</param>
        /// <param name="targetType">Not used.</param>
        /// <param name="parameter">Not used.</param>
        /// <param name="culture">Not used.</param>
        /// <returns>Empty string or the localized display name of the matching QueryPropertyViewModel.</returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Exactly three values are required, although only the first two are read; a binding
            // with two or four values yields an empty string.
            if ((values == null) || (values.Length != 3))
                return string.Empty;
            if (!(values[0] is string) || !(values[1] is string))
                return string.Empty;
            // The names list can be unbound, so a null check is needed before querying it.
            if (NavigationPropertyNames == null)
                return string.Empty;

            string navigationPath = values[0] as string;
            string propertyName = values[1] as string;

            // Several entries can share one navigation path, one per property, so the key alone is
            // not enough; the first entry that also matches the property name wins.
            foreach (KeyValuePair<string, QueryPropertyViewModel> kvp in NavigationPropertyNames.Where<KeyValuePair<string, QueryPropertyViewModel>>
                (kvp => kvp.Key == navigationPath))
            {
					if (kvp.Value != null && kvp.Value.PropertyName == propertyName)
					{
						return kvp.Value.LocalizedDisplayName;
					}
            }

            return string.Empty;
        }

        /// <summary>
        /// Convert back it not implemented.
        /// </summary>
        /// <exception cref="NotImplementedException"></exception>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Provides a new instance that is not frozen if called.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            // Freezable requires this override so WPF can clone the converter when the resource is
            // copied.
            return new NavigationPropertyConverter();
        }

        #endregion

        #region DependencyProperty

        /// <summary>
        /// Dependency Property and Public Accessor for the List of navigation path - property view model pairs.
        /// That are used for determining the translation of a property.
        /// </summary>
        public IEnumerable<KeyValuePair<string, QueryPropertyViewModel>> NavigationPropertyNames
        {
            get { return (IEnumerable<KeyValuePair<string, QueryPropertyViewModel>>)GetValue(NavigationPropertyNamesProperty); }
            set { SetValue(NavigationPropertyNamesProperty, value); }
        }

        /// <summary>
        /// Bound list of navigation path and property view model pairs; a plain enumerable of pairs
        /// is used, so duplicate paths are allowed.
        /// </summary>
        public static readonly DependencyProperty NavigationPropertyNamesProperty =
            DependencyProperty.Register("NavigationPropertyNames",
            typeof(IEnumerable<KeyValuePair<string, QueryPropertyViewModel>>),
            typeof(NavigationPropertyConverter),
            new UIPropertyMetadata(null));

        #endregion
    }
}
