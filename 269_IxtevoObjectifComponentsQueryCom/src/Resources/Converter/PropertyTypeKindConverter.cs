/*
 * Finds the PropertyTypeKind of one query property for a multi-binding. It is given a collection
 * view of pairs of navigation path and property view model, a path string and a property name
 * string. Null is returned when the inputs have other types or another count, or when no pair
 * matches both path and name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewModels;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryXaml.Resources.Converter
{
    public class PropertyTypeKindConverter : IMultiValueConverter
    {
        public static PropertyTypeKindConverter Instance = new PropertyTypeKindConverter();

        private PropertyTypeKindConverter()
        {
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Count() == 3 && values[0] is ListCollectionView collections && values[1] is string navPath && values[2] is string propertyName)
            {
                var propertiesDictionary = collections.SourceCollection.Cast<KeyValuePair<string, QueryPropertyViewModel>>();

                var result = propertiesDictionary.FirstOrDefault(p => p.Key == navPath && p.Value.PropertyName == propertyName);
                // A missing match shows up as the default pair, because FirstOrDefault on a struct
                // sequence cannot return null.
                if (!result.Equals(default(KeyValuePair<string, QueryPropertyViewModel>)))
                {
                    return result.Value.PropertyTypeKind;
                }
            }

            return null;
        }

        public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
    }
}
