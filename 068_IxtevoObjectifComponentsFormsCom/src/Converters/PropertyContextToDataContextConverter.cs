/*
 * Finds, or creates, the localization entry of a designer property item that matches the selected
 * culture, and returns it as a data context. values[0] must be the property item view model and
 * values[1] the selected CultureInfo. Entries are matched by comparing their Culture string with
 * the culture's name, such as "de-DE".
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
    public class PropertyContextToDataContextConverter : IMultiValueConverter
    {
        public static PropertyContextToDataContextConverter Instance = new PropertyContextToDataContextConverter();

        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Fewer or more than two inputs leave the target unchanged.
            if (values.Count() != 2)
            {
                return Binding.DoNothing;
            }

            var propertiesItemViewModel = values[0] as FormDesignerPropertiesItemViewModel;
            if (propertiesItemViewModel == null)
            {
                return Binding.DoNothing;
            }

            var selectedCulture = values[1] as CultureInfo;
            if (selectedCulture == null)
            {
                // A missing culture returns null rather than DoNothing, so the target's context is
                // cleared instead of kept.
                return null;
            }

            var locViewModel = propertiesItemViewModel.Localizations.FirstOrDefault(
                    loc => loc.Culture == selectedCulture.ToString());
            if (locViewModel == null)
            {
                // When no entry exists for the culture, the view model is asked to create one. The
                // new entry is given the culture name and no value, and it is marked as an enum
                // value when the property has an EnumType.
                locViewModel = propertiesItemViewModel.CreateItemInLocalizations(true);
                locViewModel.Culture = selectedCulture.ToString();
                locViewModel.Value = null;
                locViewModel.IsEnumValue = propertiesItemViewModel.EnumType != null;
            }
            
            return locViewModel;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
