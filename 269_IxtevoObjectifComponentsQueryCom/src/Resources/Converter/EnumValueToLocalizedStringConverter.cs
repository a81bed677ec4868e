using System;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryXaml.Resources.Converter
{
    /// <summary>
    /// Converter to translate a string containing an Enumerator value
    /// to a string containing the translation of that enumerator value.
    /// </summary>
    public class EnumValueToLocalizedStringConverter : IValueConverter
    {
        public static EnumValueToLocalizedStringConverter Instance =
            new EnumValueToLocalizedStringConverter();

        /// <summary>
        /// Converts an enumerator value to the translation of that value if available.
        /// </summary>
        /// <param name="value">The enumerator value that needs to be translated.</param>
        /// <param name="targetType">Not used.</param>
        /// <param name="parameter">The enumerator type name that is needed for the localization fetch.</param>
        /// <param name="culture">Not used.</param>
        /// <returns>The translated enumerator value if available, otherwise the enumerator value.</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Empty or whitespace values and a missing type name skip the lookup, so the value is
            // returned unchanged.
            if ((value != null) && (!String.IsNullOrWhiteSpace(value.ToString())) && (parameter is string))
            {
                // Key format is "TypeName_Value"; the parameter "ExecutionKind" with value
                // "Executable" gives "ExecutionKind_Executable".
                var key = string.Format("{0}_{1}", parameter, value);
                return LocalizationManager.Instance.Localize(key, true) as string;
            }
            return value;
        }

        /// <summary>
        /// Converts a value that is produced by the binding target back to the binding source.
        /// </summary>
        /// <exception cref="NotImplementedException"></exception>
        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
