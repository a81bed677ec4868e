/*
 * Reports whether an element or element state has an enum user property, named by the converter
 * parameter, whose value differs from that property type's default. Elements find the property
 * type through the stereotype matching their StereoTypeId among AvailableStereoTypes. Element
 * states take the property types of their selected stereotype. Each missing piece along the way,
 * and any other kind of value, yields false.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
    public class IsNotDefaultEnumUserPropertySelectedToBoolConverter : IValueConverter
    {
        public static IsNotDefaultEnumUserPropertySelectedToBoolConverter Instance = new IsNotDefaultEnumUserPropertySelectedToBoolConverter();

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string propertyTypeName = parameter as string;
            // The parameter carries the property type name; without it, or without a value, the
            // answer is false.
            if (value == null || string.IsNullOrEmpty(propertyTypeName))
                return false;

            if (value is ElementViewModel)
            {
                var elementViewModel = value as ElementViewModel;
                // Only the first user property with that exact, case-sensitive type name is
                // checked, and it must hold an enum value id.
                var userProperty = elementViewModel.AllUserProperties.OfType<UserPropertyViewModel>().FirstOrDefault(cur => cur.PropertyTypeName == propertyTypeName);
                if (userProperty == null ||
                    userProperty.ValueAsEnumValueId == null)
                    return false;
                var stereotype =
                    elementViewModel.AvailableStereoTypes.FirstOrDefault(s => s.EntityId.Id == elementViewModel.StereoTypeId.Id);
                if (stereotype == null)
                    return false;
                var propertyType = stereotype.PropertyTypes.FirstOrDefault(p => p.Name == propertyTypeName);
                // Non-enum property types give false, so true can only come from enum properties.
                if (propertyType == null ||
                    propertyType.EnumPropertyType == null)
                    return false;
                // Compared ignoring version against the default value's EntityId, whereas the
                // state branch compares against the default's ValueAsEnumValueId.
                return !userProperty.ValueAsEnumValueId.EqualsIgnoreVersion(propertyType.DefaultValue.EntityId);
            }
            if (value is ElementStateViewModel)
            {
                var elementViewModel = value as ElementStateViewModel;
                var userProperty = elementViewModel.AllUserProperties.OfType<UserPropertyViewModel>().FirstOrDefault(cur => cur.PropertyTypeName == propertyTypeName);
                if (userProperty == null ||
                    userProperty.ValueAsEnumValueId == null)
                    return false;
                // States take property types from their selected stereotype rather than searching
                // a stereotype list as elements do.
                var propertyType =
                    elementViewModel.GetPropertyTypesOfSelectedStereoType().FirstOrDefault(p => p.Name == propertyTypeName);
                if (propertyType == null ||
                    propertyType.DefaultValue == null ||
                    propertyType.DefaultValue.ValueAsEnumValueId == null)
                    return false;
                return !userProperty.ValueAsEnumValueId.EqualsIgnoreVersion(propertyType.DefaultValue.ValueAsEnumValueId);
            }
            // Any value that is neither an element nor an element state counts as not selected.
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
