namespace Ixtevo.Objectif.Components.ProductComponent.ProductXaml.Converter
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;

    using Ixtevo.Objectif.Components.ProductComponent.ProductCommon;

    /// <summary>
    /// Converts a file name to its corresponding file extension description.
    /// </summary>
    public class FileNameToFileExtensionDescriptionConverter : IValueConverter
    {
        /// <summary>
        /// Shared instance, so the cache below is shared by every binding that uses it.
        /// </summary>
        public static FileNameToFileExtensionDescriptionConverter Instance = new FileNameToFileExtensionDescriptionConverter();

        /// <summary>
        /// contains all added 'file type / extension description' mappings (valid ones)
        /// </summary>
        private readonly IDictionary<string, string> _cachedFileTypeDescriptions = new Dictionary<string, string>();

        #region Implementation of IValueConverter

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string description = null;
            // Non-string, null and unset values give null, which the binding treats as a valid
            // null value.
            if (value != null && value != DependencyProperty.UnsetValue && value is string)
            {
                string fileName = (string) value;
                if (!this._cachedFileTypeDescriptions.TryGetValue(fileName, out description))
                {
                    description = ShellFileExtensionDescription.GetFileExtensionDescription(fileName);
                    // The result is cached even when it is null, so a failed lookup is not
                    // repeated for the same name.
                    this._cachedFileTypeDescriptions.Add(new KeyValuePair<string, string> (fileName, description));
                }
            }

            return description;
        }

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
