/*
 * Builds a display string for a multi-binding from a text value and an optional stereotype view
 * model, appending the stereotype's name in parentheses when it holds a real value. The shared
 * static Instance lets bindings reuse one converter object.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiXaml.Converters
{
    public class ArtifactMappingToDisplayNameConverter : IMultiValueConverter
    {
        public static ArtifactMappingToDisplayNameConverter Instance = new ArtifactMappingToDisplayNameConverter();

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Any count other than exactly two bound values leaves the target unchanged through
            // Binding.DoNothing, as does a non-string first value below.
            if (values.Count() != 2)
            {
                return Binding.DoNothing;
            }

            string displayValue = values[0] as string;

            if (displayValue == null)
            {
                return Binding.DoNothing;
            }

            var availableStereoTypeViewModel = values[1] as AvailableStereoTypeViewModel;

            // Example: "Order" with a non-empty stereotype named "Entity" gives "Order (Entity)";
            // a null or empty-value stereotype leaves "Order" unchanged.
            if (availableStereoTypeViewModel != null && !availableStereoTypeViewModel.IsEmptyValue)
            {
                displayValue += " (" + availableStereoTypeViewModel.Name + ")";
            }

            return displayValue;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
