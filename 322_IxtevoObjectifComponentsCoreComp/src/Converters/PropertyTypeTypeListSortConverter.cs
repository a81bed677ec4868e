/*
 * Prepares the list of property kinds offered for selection. It drops PTT_STRINGPROPERTY and
 * orders the rest by their display text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
    public class PropertyTypeTypeListSortConverter : IValueConverter
    {
        public static PropertyTypeTypeListSortConverter Instance = new PropertyTypeTypeListSortConverter();
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any value that is not an IEnumerable<PropertyTypeType>, including null, passes
            // through unchanged.
            if (value != null && value is IEnumerable<PropertyTypeType> )
            {
                // The filtered result is a new list, so sorting it leaves the bound source in its
                // original order.
                List<PropertyTypeType> propertyTypeTypes = ((IEnumerable<PropertyTypeType>)value).Where(val => val != PropertyTypeType.PTT_STRINGPROPERTY).ToList();
                propertyTypeTypes.Sort(ComparePropertyTypeTypes);
                return propertyTypeTypes;
            }

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        private static int ComparePropertyTypeTypes(PropertyTypeType p1, PropertyTypeType p2)
        {
            // The order follows the text from PropertyTypeTypeToTextConverter, not the enum's
            // numeric values. string.CompareTo compares using the current culture.
            return PropertyTypeTypeToTextConverter.GetPropertyTypeTypeText(p1).CompareTo(PropertyTypeTypeToTextConverter.GetPropertyTypeTypeText(p2));
        }
    }
}
