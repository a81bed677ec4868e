using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceXaml.Converters
{
    /// <summary>
    /// Converter for setting the visibility of the ItilConfigurationView.
    /// It is visible only when one of the first two values is true and all remaining values are true.
    /// </summary>
    public class ActiveProjectOrganizationToVisibilityConverter : IMultiValueConverter
    {
        /// <summary>
        /// Singleton instance.
        /// </summary>
        public static ActiveProjectOrganizationToVisibilityConverter Instance = new ActiveProjectOrganizationToVisibilityConverter();

        /// <summary>
        /// <inheritdoc />
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var isTemplateProject = false;

            // The first two values are user template flags, either of which may be true; every
            // value after them must be true. With fewer than two values the result is always
            // hidden.
            if (values.Length >= 2)
            {
                const int templateStateOffset = 2;
                // Non-bool values, such as unset binding values, count as false.
                var isUserTemplateProject = values[0] is bool && (bool) values[0] ||
                                            values[1] is bool && (bool) values[1];
                // Skipping both flags leaves only the further conditions; if there are none, All
                // returns true, so one true flag alone makes the view visible.
                values = values.Skip(templateStateOffset).ToArray();
                isTemplateProject = isUserTemplateProject && values.All(value => value is bool && (bool)value);
            }
            // The parameter "Hidden" keeps layout space when not visible; any other parameter
            // collapses the element.
            if (parameter != null && (string)parameter == "Hidden")
            {
                return !isTemplateProject ? Visibility.Hidden : Visibility.Visible;
            }
            else
            {
                return (!isTemplateProject ? Visibility.Collapsed : Visibility.Visible);
            }
        }

        /// <summary>
        /// <inheritdoc />
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
