/*
 * Gives the names of the context filter properties registered under one navigation path, sorted by
 * name. It expects a ListCollectionView of path-to-property pairs and then a sequence of XML nodes
 * holding the path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using System.Xml;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewModels;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryXaml.Resources.Converter
{
    public class ContextPropertiesFromNavigationPathConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if ((values.Count() == 2) && (values[1] is IEnumerable<XmlNode>) && (values[0] is ListCollectionView))
            {
                // Only the first node counts; an empty sequence gives null, and the Where clause
                // then matches nothing and yields an empty result.
                var navigationPath = (values[1] as IEnumerable<XmlNode>).FirstOrDefault();
                var properties = (values[0] as ListCollectionView).SourceCollection
                                                    .Cast<KeyValuePair<string, ContextFilterPropertyViewModel>>()
                                                    .Where(p => navigationPath != null && p.Key == navigationPath.Value)
                                                    .OrderBy(p => p.Value.PropertyName);
                // The query is lazy, so the source collection is read only when the binding target
                // enumerates it.
                return properties.Select(p => p.Value.PropertyName);
            }
            return null;
        }
        
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
