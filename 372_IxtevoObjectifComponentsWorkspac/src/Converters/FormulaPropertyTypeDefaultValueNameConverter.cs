/*
 * Turns a bound default-value name into display text through the shared LocalizationManager. When
 * no name is set, it shows the localized "Dialog_Label_PleaseSelect" prompt instead. The
 * conversion is one-way; converting back throws.
 */
using System;
using System.Windows.Data;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceXaml.Converters
{
    /// <summary>
    /// Converts the given Default Value (name) of a FormulaPropertyType into text to show.
    /// </summary>
    public class FormulaPropertyTypeDefaultValueNameConverter : IValueConverter
    {
        /// <summary>
        /// Singleton instance.
        /// </summary>
        public static FormulaPropertyTypeDefaultValueNameConverter Instance = new FormulaPropertyTypeDefaultValueNameConverter();

        /// <inheritdoc />
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any non-string value, null included, becomes an empty name and so takes the prompt
            // branch.
            string name = value is string ? (string)value : string.Empty;
            // Names that are empty or whitespace-only also count as unset. Any other name, for
            // example "Sum", is passed unchanged to LocalizeString.
            return !string.IsNullOrWhiteSpace(name) ?
                LocalizationManager.Instance.LocalizeString(name, true, false, false) :
                LocalizationManager.Instance.LocalizeString("Dialog_Label_PleaseSelect", true, false, false);
        }

        /// <inheritdoc />
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
