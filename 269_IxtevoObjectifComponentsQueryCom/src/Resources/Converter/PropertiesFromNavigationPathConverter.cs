/*
 * Lists the query properties that belong to one navigation path, for a multi-binding. The first
 * value is a collection view over pairs of path and property view model. The second is an XML node
 * list whose first node gives the path. Matching pairs come back ordered by property name, and
 * wrong input gives null.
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
    public class PropertiesFromNavigationPathConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Count() == 2 && values[1] is IEnumerable<XmlNode> navPaths && values[0] is ListCollectionView collections)
            {
                // An empty node list yields null here, and then no property matches.
                var navigationPath = navPaths.FirstOrDefault();
                // The query is lazy, so it is evaluated each time the binding target enumerates
                // it.
                return collections
                    .SourceCollection.Cast<KeyValuePair<string, QueryPropertyViewModel>>()
                    .Where(p => navigationPath != null && p.Key == navigationPath.Value)
                    .OrderBy(p => p.Value.PropertyName);
            }

            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
