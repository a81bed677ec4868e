namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Converter
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Windows.Controls;
    using System.Windows.Data;

    /// <summary>
    /// Bridges a ComboBox whose items are KeyValuePair of Enum and display object to a bound enum
    /// value.
    /// </summary>
    class ComboBoxItemsToEnumValueConverter : IValueConverter
    {
        private static ComboBoxItemsToEnumValueConverter _instance = new ComboBoxItemsToEnumValueConverter();

        public static ComboBoxItemsToEnumValueConverter Instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// Converts a ComboBox.SelectedValue to the ComboBox.SelectedItem
        /// so that the Key-Value relation is preserved.
        /// </summary>
        /// <param name="value">The object provided from the ComboBox.SelectedValue property</param>
        /// <param name="parameter">The item collection to search for the proper item.</param>
        /// <returns>The key-value pair of the key-value combo box.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ItemCollection itemSources = parameter as ItemCollection;
            if (itemSources != null)
            {
                // Items are cast to KeyValuePair of Enum and object; any other item type throws
                // InvalidCastException.
                foreach (KeyValuePair<Enum, object> current in itemSources.SourceCollection)
                {
                    // Equals compares the boxed enum, so both type and numeric value must match.
                    if (current.Key.Equals(value))
                    {
                        return current;
                    }
                }
            }
            // With no item collection or no matching key, the raw value passes through unchanged.
            return value;
        }

        /// <summary>
        /// Converts the key-value pair to the key.
        /// </summary>
        /// <param name="value">The object provided from the ComboBox.SelectedItem property.</param>
        /// <returns>The internal key type in the key-value pair.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Boxed KeyValuePair unboxes to the nullable, other values give null and fall through.
            KeyValuePair<Enum, object>? pair = value as KeyValuePair<Enum, object>?;
            if (pair != null)
            {
                return pair.Value.Key;
            }
            return value;
        }
    }
}
