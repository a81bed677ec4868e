/*
 * Shows the calculated-properties toggle only when the bound element state or element view model
 * has at least one user property whose property type is a formula type. Any other value, including
 * null, gives Collapsed.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Extensions;

    using System;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Data;

    public class ToggleCalculatedPropertiesVisibilityConverter : IValueConverter
    {
        public static ToggleCalculatedPropertiesVisibilityConverter Instance =
            new ToggleCalculatedPropertiesVisibilityConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is CoreViewModels.ElementStateViewModel stateViewModel)
            {
                // OfType drops entries that are not UserPropertyViewModel. An empty property list,
                // or one with no formula type, falls through to Collapsed.
                if (stateViewModel.AllUserProperties.OfType<CoreViewModels.UserPropertyViewModel>()
                    .Any(p => p.PropertyTypetype.IsFormulaPropertyTypeType()))
                {
                    return Visibility.Visible;
                }
            }
            else if (value is CoreViewModels.ElementViewModel elementViewModel)
            {
                if (elementViewModel.AllUserProperties.OfType<CoreViewModels.UserPropertyViewModel>()
                    .Any(p => p.PropertyTypetype.IsFormulaPropertyTypeType()))
                {
                    return Visibility.Visible;
                }
            }

            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
