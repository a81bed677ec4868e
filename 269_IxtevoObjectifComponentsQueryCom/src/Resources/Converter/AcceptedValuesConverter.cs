/*
 * Looks up the accepted values of one query property for a WPF multi-binding. The first value is a
 * collection view whose source holds pairs of navigation path and property view model. The second
 * and third values are XML node lists whose first nodes give the path and the property name. A
 * pair matching both returns its AcceptedValues; a mismatch or wrong input returns a new empty
 * string list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Xml;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewModels;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryXaml.Resources.Converter
{
    public class AcceptedValuesConverter : IMultiValueConverter
    {
        public static AcceptedValuesConverter Instance = new AcceptedValuesConverter();

        private AcceptedValuesConverter()
        {
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Count() == 3 && values[0] is ListCollectionView collections && values[1] is IEnumerable<XmlNode> navPaths && values[2] is IEnumerable<XmlNode> properties)
            {
                var propertiesDictionary = collections.SourceCollection.Cast<KeyValuePair<string, QueryPropertyViewModel>>();
                // An empty node list gives null here, and then no property matches.
                var navPath = navPaths.FirstOrDefault();
                var propertyName = properties.FirstOrDefault();

                var result = propertiesDictionary.FirstOrDefault(p => navPath != null && propertyName != null && p.Key == navPath.Value && p.Value.PropertyName == propertyName.Value);
                // A missing match shows up as the default pair, with null key and value, because
                // FirstOrDefault on a struct sequence cannot return null.
                if (!result.Equals(default(KeyValuePair<string, QueryPropertyViewModel>)))
                {
                    return result.Value.AcceptedValues;
                }
            }

            return new List<string>();
        }

        public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
    }
}
