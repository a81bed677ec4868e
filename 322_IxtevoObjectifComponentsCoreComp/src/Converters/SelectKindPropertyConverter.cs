/*
 * Finds an element's kind user property from three inputs: the element's user properties, its
 * stereotype id and the available element or element-state stereotypes. It takes the matching
 * stereotype's name, appends "Kind" and returns the user property with that type name, compared
 * case-insensitively, provided it is an enum property. Any unexpected input yields null.
 * AddKindPropertyToUserPropertiesFilterConverter calls it directly with the first three of its own
 * values.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
    public class SelectKindPropertyConverter : IMultiValueConverter
    {
        public static SelectKindPropertyConverter Instance = new SelectKindPropertyConverter();

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values == null || values.Length < 3)
                return null;
            // The is checks need these exact generic types; a read-only collection of a derived
            // view model type would not match.
            if (!(values[0] is ReadOnlyObservableCollection<ViewModel>))
                return null;
            if (!(values[1] is EntityId))
                return null;
            if (!(values[2] is ReadOnlyObservableCollection<ElementStereoTypeViewModel>) &&
                !(values[2] is ReadOnlyObservableCollection<ElementStateStereoTypeViewModel>))
                return null;

            ReadOnlyObservableCollection<ViewModel> userPropertiesOfElement = (ReadOnlyObservableCollection<ViewModel>)values[0];
            string typeName = null;
            if (values[2] is ReadOnlyObservableCollection<ElementStereoTypeViewModel>)
            {
                // The first stereotype whose EntityId equals the given id supplies the name; with
                // none, typeName stays null and the result is null.
                typeName = ((ReadOnlyObservableCollection<ElementStereoTypeViewModel>)values[2]).FirstOrDefault(s => s.EntityId == (EntityId)values[1])?.Name;
            }
            else if (values[2] is ReadOnlyObservableCollection<ElementStateStereoTypeViewModel>)
            {
                typeName = ((ReadOnlyObservableCollection<ElementStateStereoTypeViewModel>)values[2]).FirstOrDefault(s => s.EntityId == (EntityId)values[1])?.Name;
            }

            if (typeName == null)
                return null;

            // For example, stereotype "Risk" gives "riskkind", which matches a property type named
            // "RiskKind" or "RISKKIND".
            string propertyTypeName = (typeName + "Kind").ToLowerInvariant();

            var result = userPropertiesOfElement.OfType<UserPropertyViewModel>().FirstOrDefault(u => u.PropertyTypeName.ToLowerInvariant() == propertyTypeName);
            // A same-named property that is not an enum is rejected, so callers get either an enum
            // property or null.
            if (result != null && result.PropertyTypetype != PropertyTypeType.PTT_ENUMPROPERTY)
                return null;
            return result;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
